/*
 * Implements the black-hole wear item. Pressing the use key puts the item on cooldown and spawns
 * an item box, and at that box's position it spawns a black-hole effect that stuns enemies and
 * pulls them toward its centre. InitialPlayerWearItem must run before the key is used, because it
 * copies the cooldown from the item data and binds the key-down handler. The effect runs outside
 * the owner's time scale and plays a looping sound. Its collider is switched on at event key 10
 * and off at key 220, so enemies are caught only between those two points.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具-黑洞
/// </summary>
[Serializable]
public class WearItem_BlackHoleController : PlayerWearItemController
{
    /// <summary>
    /// Stores the data, takes the cooldown from PlayerWearItemData.ItemCDTime and binds the
    /// key-down delegate. A null argument fails at the ItemCDTime read.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        this.PlayerWearItemData = playerWearItemData;
        this.UseWearItemCDTime = this.PlayerWearItemData.ItemCDTime;
        this.UseWearItemGetKeyDown = new UnityAction<ToolExpand.IPlayerWearItemController>(this.UseWearItemGetKeyDownAction);
        return this;
    }

    /// <summary>
    /// 使用道具佩戴道按键按下动作
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // A null caller means the item is used for itself. A copying controller passes itself
        // here, so the cooldown lands on that controller instead.
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController playerWearItemBase = playerWearItemController as PlayerWearItemController;

        // While AllowUse is false, such as during cooldown, the press does nothing.
        if (!playerWearItemBase.AllowUse) return;

        playerWearItemBase.EnterCDState(playerWearItemBase.UseWearItemCDTime);

        // The black-hole effect is created only once the item box exists, because its spawn
        // position is read from the box's transform.
        this.CreateItemBox((effectController_ItemBox) =>
        {
            //创建黑洞魔法阵特效
            ToolExpand.CreateEffect(this.LoadResourcesPrefabsPath + "BlackHole/Effect_BlackHole", this.ownerPlayerController, effectController_ItemBox.transform.position, Quaternion.identity, (effectController) =>
            {
                //不受拥有者的时间缩放影响
                effectController.SetObjectTimeScaleController(null);
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                                 effectController.gameObject,
                                 this.SoundResourcesPrefabsPath + "BlackHole/BlackHole",
                                 (audioSource) =>
                                 {
                                     // The sound callback can get a destroyed or missing source,
                                     // so it checks before calling Play.
                                     if (!audioSource) return;

                                     audioSource.Play();

                                 }, true);

                //特效触发OnTriggerStay回调
                effectController.SetOnTriggerStayCallBack((other) =>
                {
                    //如果碰到的是敌人
                    if (other.transform.CompareTag("Enemy"))
                    {
                        // Each trigger-stay call on a live, movable enemy may stun it and moves it
                        // 0.3 units toward the effect's centre while it is at least 1 unit away.
                        // For example, an enemy 3 units away is at 2.7 after one call, and the
                        // pull stops once it is within 1 unit.
                        EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                        if (!enemyController || enemyController.IsDeath || enemyController.IsNotMovePosition) return;

                        // The 0.5 stun is added only when the enemy is not already stunned, so it
                        // is renewed after it runs out for as long as the enemy stays inside.
                        if (!enemyController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                            //给敌人添加晕眩状态
                            enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, 0.5f);

                        //拉近敌人与特效的距离
                        if (Vector3.Distance(other.transform.position, effectController.transform.position) >= 1f) other.transform.position += (effectController.transform.position - other.transform.position).normalized * 0.3f;
                    }
                });

                //开启并定时关掉黑洞魔法阵特效的碰撞器   有利于清场
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {10,()=>effectController.OpenClosedCollider(true)},
                    //关掉黑洞魔法阵特效的碰撞器
                    {220,()=>effectController.OpenClosedCollider(false)}
                });
            },
            isAsync: true);

        });
    }
}
