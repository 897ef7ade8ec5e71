/*
 * Implements a scarecrow decoy item. On key press the controller becomes unusable, other items are
 * told to become unusable, and an item box is released. When the box callback runs and the item
 * was not stopped, an active-duration timer starts and a scarecrow effect spawns at the box's
 * position. On each update the scarecrow makes living enemies in a box around it target it and
 * records them. An enemy effect touching it, the end of the active duration, or uninstalling the
 * item all lead to EndUsing, which starts cooldown, pools the scarecrow and clears the recorded
 * enemies' targets.
 */
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;

/// <summary>
/// 稻草人
/// 
/// 1.稻草人会吸引范围内的敌人，被敌人攻击后消失，如果没有被攻击，10秒后消失
/// </summary>
public class WearItem_ScarecrowController : PlayerWearItemController
{
    // 记录稻草人
    private Dictionary<PlayerWearItemController, EffectController> ec_ScarecrowDictionary =
        new Dictionary<PlayerWearItemController, EffectController>();

    // 记录被稻草人捕获的敌人
    private Dictionary<PlayerWearItemController, List<EnemyController>> enemyControllerDictionary =
        new Dictionary<PlayerWearItemController, List<EnemyController>>();

    /// <summary>
    /// 初始化玩家道具
    /// </summary>
    /// <param name="playerWearItemData">道具数据</param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 初始化道具信息
        PlayerWearItemData = playerWearItemData;
        // Cooldown comes from the item data, while the active duration is fixed at 10 and is also
        // used as the scarecrow's lifetime.
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        EffectiveUsingTime = 10;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 按下使用道具改变道具状态回调函数
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse) return;
        // Unlike the push and roll items, cooldown does not start here; EndUsing starts it once
        // the scarecrow's use ends.
        wearItemController.AllowUse = false;

        #region 让场景上所有的道具立即进入不可用状态

        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.道具进入不可用状态, wearItemController);

        #endregion

        #region 创建使用道具的粒子特效

        // 释放道具盒
        CreateItemBox((effectController_ItemBox) =>
        {
            // 当播放道具盒子动画时碰到地板被销毁时
            if (wearItemController.IsStopUse) return;
            // This event fires only after the box callback passes the stop check above.
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.道具进入持续激活状态,
                wearItemController);
            // 开启道具的持续时间
            wearItemController.EnterEffectiveUsingState(EffectiveUsingTime);

            CreateEffect(LoadResourcesPrefabsPath + "Scarecrow/Effect_Scarecrow", ownerPlayerController,
                (Vector2)effectController_ItemBox.transform.position, Quaternion.identity, (ec_Scarecrow) =>
                {
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Scarecrow.gameObject,
                        SoundResourcesPrefabsPath + "Scarecrow/Scarecrow", (audioSource) =>
                        {
                            if (!audioSource) return;
                            audioSource.Play();
                        });
                    // 获取稻草人的角色控制
                    CharacterController characterController = ec_Scarecrow.GetComponent<CharacterController>();
                    // Without a CharacterController nothing is registered and no enemies are
                    // lured, but the active-duration timer started above still ends the use.
                    if (!characterController) return;
                    characterController.BodyDirection =
                        ToolExpand.FindTransformByName(ec_Scarecrow.transform, "BodyDirection");
                    // 添加player
                    if (!enemyControllerDictionary.ContainsKey(wearItemController))
                        enemyControllerDictionary.Add(wearItemController, new List<EnemyController>());
                    // 添加稻草人
                    if (!ec_ScarecrowDictionary.ContainsKey(wearItemController))
                        ec_ScarecrowDictionary.Add(wearItemController, null);
                    // Dictionary entries are created on first use and then reused; a later
                    // scarecrow for the same controller replaces the stored reference.
                    ec_ScarecrowDictionary[wearItemController] = ec_Scarecrow;

                    // 设置粒子碰撞生存时间
                    ec_Scarecrow.SetAllowExistTime(EffectiveUsingTime);
                    ec_Scarecrow.OpenClosedCollider(true, true);
                    // 设置进入触发器回调
                    ec_Scarecrow.SetOnTriggerEnterCallBack((other) =>
                    {
                        // Any collider with an EnemyEffectController has Hurt called with the
                        // scarecrow's character controller and ends the use at once.
                        EnemyEffectController enemyEffectController = other.GetComponent<EnemyEffectController>();
                        if (!enemyEffectController) return;
                        enemyEffectController.Hurt(characterController);
                        EndUsing(wearItemController);
                    });
                    // 设置稻草人识别范围
                    float attackRangeX = 20, attackRangeY = 5;
                    ec_Scarecrow.SetUpdateCallBack(() =>
                    {
                        // OverlapBox takes half extents and the center is raised by attackRangeY.
                        // For a scarecrow at the origin, the box spans x -20 to 20, y 0 to 10 and
                        // z -10 to 10.
                        Collider[] enemyColliders = Physics.OverlapBox(
                            ec_Scarecrow.transform.position + Vector3.up * attackRangeY,
                            new Vector3(attackRangeX, attackRangeY, 10), Quaternion.identity,
                            LayerMask.GetMask("EnemyLayer"));
                        if (enemyColliders != null && enemyColliders.Length != 0)
                        {
                            // 敌人对象控制
                            foreach (var enemy in enemyColliders)
                            {
                                EnemyController ec_Enemy = enemy.GetComponent<EnemyController>();
                                if (ec_Enemy && !ec_Enemy.IsDeath)
                                {
                                    // Targets are set again on every update, so enemies that enter
                                    // the box later are also lured, but each enemy is added to the
                                    // list only once.
                                    ec_Enemy.SetTarget(characterController);
                                    List<EnemyController> ls_EnemyController =
                                        enemyControllerDictionary[wearItemController];
                                    // The list entry exists because it was added before this
                                    // update callback was registered.
                                    if (ls_EnemyController != null && !ls_EnemyController.Contains(ec_Enemy))
                                        ls_EnemyController.Add(ec_Enemy);
                                }
                            }
                        }
                    });
                }, false);
        });

        #endregion
    }

    /// <summary>
    /// 停止使用状态时执行回调函数
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void StopEffectiveUsingStateCallBack(IPlayerWearItemController playerWearItemController = null)
    {
        // This is the active-duration end path, and it leads to the same cleanup as a hit on the
        // scarecrow.
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        // 停用道具
        EndUsing(wearItemController);
    }

    /// <summary>
    /// 卸载道具时执行回调函数
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void UninstallPlayerWearItem(int wearItemIndex,
        IPlayerWearItemController playerWearItemController = null)
    {
        // Base uninstall runs first, then cleanup runs for the passed controller, with null
        // meaning this.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        EndUsing(playerWearItemController);
    }

    /// <summary>
    /// 结束使用
    /// </summary>
    private void EndUsing(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        // This returns for a controller that is already usable, so only an item in use is stopped
        // and put on cooldown.
        if (wearItemController.AllowUse) return;
        wearItemController.StopEffectiveUsingState();
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        // 稻草人消失
        if (ec_ScarecrowDictionary.ContainsKey(wearItemController) && ec_ScarecrowDictionary[wearItemController])
        {
            // The reference is cleared after pooling, so a second EndUsing does not pool the same
            // scarecrow again.
            ec_ScarecrowDictionary[wearItemController].PushPool();
            ec_ScarecrowDictionary[wearItemController] = null;
        }

        // 敌人对象还原
        if (enemyControllerDictionary.ContainsKey(wearItemController))
        {
            List<EnemyController> ls_EnemyController = enemyControllerDictionary[wearItemController];
            if (ls_EnemyController != null && ls_EnemyController.Count > 0)
            {
                // Only living enemies get their target cleared. The list is emptied but stays in
                // the dictionary for the next use.
                foreach (var enemy in ls_EnemyController)
                    if (enemy && !enemy.IsDeath)
                        enemy.SetTarget(null);
                ls_EnemyController.Clear();
            }
        }
    }
}
