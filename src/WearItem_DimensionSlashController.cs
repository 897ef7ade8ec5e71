/*
 * Implements the dimension slash wear item. A key press puts it on cooldown and spawns a slash
 * effect at the camera's x and y. Once the effect loads, global time stops and the owner is frozen
 * and hidden. At event key 60, time restarts and the owner returns. Enemies inside a box the size
 * of the camera view are then hurt once each through the effect, using damage scaled by the
 * owner's attack bonus and a single crit roll.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具-次元斩
/// </summary>
[Serializable]
public class WearItem_DimensionSlashController : PlayerWearItemController
{
    /// <summary>
    /// Only the cooldown and key-down handler are set; the damage and crit values are read from the
    /// item data when the slash lands.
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
        // A null caller means the item is used for itself. A copying controller passes itself so
        // that its own cooldown is used.
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController playerWearItemBase = playerWearItemController as PlayerWearItemController;

        //是否可以使用
        if (!playerWearItemBase.AllowUse) return;

        // AllowUse is cleared first so that repeated presses are ignored before the cooldown takes
        // over.
        playerWearItemBase.AllowUse = false;
        playerWearItemBase.EnterCDState(playerWearItemBase.UseWearItemCDTime);

        // The cast to Vector2 drops the camera's z, so the effect sits at the camera's x and y
        // with z set to 0.
        Vector3 thePosition=(Vector2)BaseSingleManage<CameraManage>.Instance.CameraTransform.position;

        //创建特效
        ToolExpand.CreateEffect(
            this.LoadResourcesPrefabsPath + "DimensionSlash/Effect_DimensionSlash",
            this.ownerPlayerController,
            thePosition,
            Quaternion.identity,
            //加载成功回调
            (effectController) =>
            {
                // The sound is attached to the effect object, so it follows that object.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, 
                    effectController.gameObject, 
                    this.SoundResourcesPrefabsPath + "DimensionSlash/DimensionSlash", 
                    (audioSource) =>
                    {
                        audioSource.Play();
                    }, true);

                //排除受世界时间影响
                effectController.SetObjectTimeScaleController(null);
                // Both the time-scale controller and isExcludeTime are set so that the effect
                // keeps animating while the global time stop below is in force.
                effectController.isExcludeTime = true;

                //全局时间停止
                BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间停止, 0f);
                //禁止角色行动
                this.ownerPlayerController.AllowAction = false;
                //隐藏角色
                this.ownerPlayerController.ShowHideBody(false);
                //设置到达帧数回调
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        60, () =>
                        {
                            //全局时间重启
                            BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间重启);

                            //允许角色行动
                            this.ownerPlayerController.AllowAction = true;

                            //显示角色
                            this.ownerPlayerController.ShowHideBody(true);

                            //获取相机范围内的敌人
                            Collider[] colliders = Physics.OverlapBox((Vector2)effectController.transform.position, (Vector3)BaseSingleManage<CameraManage>.Instance.CameraHalf + Vector3.forward * 10f, Quaternion.identity, LayerMask.GetMask("EnemyLayer"));

                            // Time, the owner's action and the owner's visibility are restored
                            // before this check, so an empty screen still ends the freeze. The
                            // search box is centred on the effect's x and y with z 0 and extends
                            // 10 units in depth each way on the enemy layer.
                            if (colliders == null || colliders.Length == 0) return;

                            //伤害值
                            float theHurtValue=this.PlayerWearItemData.ItemHurtValue;
                            //额外增加的攻击力比例
                            float theTotalAttackPowerStrengthenPercentage=0;
                            //暴击率
                            float theTotalCritProbability=this.PlayerWearItemData.ItemCritProbability;
                            // The owner's total attack bonus and total crit probability add to the
                            // item's own values. For example, ItemHurtValue 100 with a 0.5 bonus
                            // becomes 100 + 100 × 0.5 = 150.
                            if (this.ownerPlayerController)
                            {
                                //角色的总攻击力强化
                                theTotalAttackPowerStrengthenPercentage += this.ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                                //角色的总暴击率
                                theTotalCritProbability += this.ownerPlayerController.TotalCritProbability;
                            }

                            //总伤害值  基础伤害值+额外增加的攻击力
                            theHurtValue+= theHurtValue * theTotalAttackPowerStrengthenPercentage;

                            //特效的伤害值
                            effectController.SetHurtValue(theHurtValue);
                            //是否暴击
                            effectController.SetIsCrit(ToolExpand.RandomProbability(theTotalCritProbability));
                            //是否需要接触地面墙壁产生特效
                            effectController.SetIsNeedHitGoundWallEffect(false);
                            //碰撞到角色产生的特效路径
                            effectController.SetHitEffectPrefabPath(this.LoadResourcesPrefabsPath + "DimensionSlash/Effect_Hit");


                            //遍历  对敌人进行伤害
                            for(int i = 0; i < colliders.Length; i++)
                            {
                                // The damage, crit flag and hit-effect path are set on the effect
                                // once before this loop, so every enemy hit by one slash shares
                                // the same crit roll.
                                if (colliders[i].transform.CompareTag("Enemy"))
                                {
                                    EnemyController enemyController = colliders[i].transform.GetComponent<EnemyController>();
                                    // Dead enemies and colliders without an EnemyController are
                                    // skipped, and each remaining enemy is hurt through the
                                    // effect.
                                    if (enemyController && !enemyController.IsDeath)
                                    {
                                        effectController.Hurt(enemyController);
                                    }
                                }
                            }
                        }
                    }
                });
            },
            isAsync: true
            );
    }
}
