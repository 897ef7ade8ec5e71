/*
 * Equippable item that, on a key press while ready, enters cooldown, plays a sound and spawns a
 * damaging effect attached to the owner that pulls nearby enemies toward it. InitialPlayerWearItem
 * stores the data, copies the cooldown time and binds only the key-down delegate. The key-down
 * action works out damage from the item data and the owner's bonuses, rolls a crit, and keeps the
 * effect's collider open between animation events 0 and 15. During that window, each trigger-stay
 * callback moves enemies toward the effect's centre.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 磁娃娃道具脚本
///
/// *继承至PlayerWearItemController
///
/// 角色携带道具后, 人物周边会产生一个近距离的引力.
/// </summary>

public class WearItem_AdsorptionController : PlayerWearItemController
{
    /// <summary>
    /// **重写** 初始化装备 - 实现了道具效果数据的初始化
    /// </summary>
    /// <param name="playerWearItemData">玩家装备栏数据类</param>
    /// <returns>返回一个脚本组件引用(仅脚本本身)，防止使用[baseClass.AddComponent]时, 访问时为该组件对应的基类引用</returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // The data must be non-null, because ItemCDTime is read from it at once and becomes the
        // cooldown passed to EnterCDState.
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;

        // Only key-down is bound; the held, release and IK delegates stay null.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    /// <summary>
    /// **重写** 变量池代理变量(action) - 获得键盘输入后的响应, 供被继承脚本重写 - 实现了每次键盘输入后执行一次行为.
    /// </summary>
    /// <param name="playerWearItemController">由变量池传入当前的动作状态机</param>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // A null argument means this component acts on itself.
        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        if (playerWearItemController is not PlayerWearItemController) return;

        PlayerWearItemController wearItemController = (playerWearItemController as PlayerWearItemController);
        
        // The ready flag gates use, so pressing again during cooldown does nothing.
        if (!wearItemController.AllowUse) return;
        
        wearItemController.AllowUse = false;
        
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        // The sound path resolves to "Player/WearItem/Adsorption/Adsorption".
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position,
            SoundResourcesPrefabsPath + "Adsorption/Adsorption", ownerPlayerController,
            (audioSource) =>
            {
                audioSource.Play();
            });
            
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Adsorption/Effect_Adsorption", ownerPlayerController,
            Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
            {
                // Damage is the base value raised by the owner's percentage, e.g. 20 with 0.5
                // gives 30; crit chance is the item's chance plus the owner's.
                float hurtValue = PlayerWearItemData.ItemHurtValue;
                float strengthenPercentage = 0;
                float critProbability = PlayerWearItemData.ItemCritProbability;
                
                if (ownerPlayerController)
                {
                    strengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    critProbability += ownerPlayerController.TotalCritProbability;
                }

                hurtValue += hurtValue * strengthenPercentage;
                
                effectController.SetHurtValue(hurtValue);
                
                //随机数随机暴击
                effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                
                effectController.SetIsNeedHitGoundWallEffect(false);
                
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Adsorption/Effect_Hit");
            
                // Parenting to the owner makes the effect follow the player; the Vector2 cast
                // places it at the owner's x and y with z set to 0.
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.position = (Vector2)ownerPlayerController.transform.position;

                // The collider is opened at event 0 and closed at event 15, which limits when
                // enemies can be pulled.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    { 0, () =>
                        {
                            effectController.OpenClosedCollider(true);
                        }
                    },
                    { 15, () =>
                        {
                            effectController.OpenClosedCollider(false);
                        }
                    }
                });
            
                effectController.AddOnTriggerStayCallBack("TriggerStay_Enemy",(Collider other) =>
                {
                    //回调函数代码段
                    if (other.transform.CompareTag("Enemy"))
                    {
                        // The enemy component is looked for on the hit collider first, then on its
                        // parents.
                        EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                        if (enemyController == null)
                        {
                            enemyController = other.GetComponentInParent<EnemyController>();
                        }

                        // Dead enemies and those flagged as not movable are left alone.
                        if (enemyController == null || enemyController.IsDeath || enemyController.IsNotMovePosition) return;
                        
                        // Enemies already within 1 unit of the centre are not moved further.
                        if (Vector3.Distance(other.transform.position, effectController.transform.position) < 1f)
                        {
                            return;
                        }

                        // Each stay callback moves the enemy 0.3 units toward the centre; e.g.
                        // from 5 units away it takes 14 callbacks to get within 1.
                        other.transform.position += (effectController.transform.position - other.transform.position).normalized * 0.3f;
                    }
                });
            });
    }
}
