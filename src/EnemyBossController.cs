/*
 * Drives a boss enemy on top of EnemyController. After init it cannot be hurt until StartBossFight
 * clears that flag, and it fights only while it has a living target and is not in the 待机 status.
 * After each attack it puts a readiness cooldown on the current attack method. When it dies it
 * saves the game, shields the player, shows the loading mask, points the camera at the boss and
 * notifies its detached fight-interaction controller. When the death animation ends, a kill tip
 * panel plays first; the mask callback then restores the camera and player, may unlock a
 * wearable-item blueprint, prepares the next-scene interaction and finally deactivates the boss.
 */
using System;
using static ToolExpand.TimeExpand;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 敌人Boss 控制器
/// </summary>
public class EnemyBossController : EnemyController
{
    #region 字段

    protected int stage = 1;    // 阶段

    protected CharacterController.WeaponAttackMethod attackMethods;    // 武器攻击方式
    /// <summary>
    /// AttackEnd puts the readiness cooldown on whatever method this holds; null is tolerated and
    /// skips the cooldown.
    /// </summary>
    protected CharacterController.WeaponAttackMethodDate currentAttackMethodDate;    // 武器当前攻击方式
    protected CharacterController.WeaponAttackMethodDate lastAttackMethodDate;       // 武器上个攻击方式
    /// <summary>
    /// Looked up among the children at init when unset, then detached so that moving or
    /// deactivating the boss does not carry it along.
    /// </summary>
    protected BossFightInteractiveController bossFightInteractiveController;         // 此Boss战相应互动控制器
    /// <summary>
    /// Empty means UnlockWearItem does nothing; otherwise it is matched against the scene icon
    /// resource paths of both the unlock list and the item list.
    /// </summary>
    protected string unlockWearItemResourcePath = string.Empty;                      // 解锁穿戴部件 资源路径
    /// <summary>
    /// GameSceneEnum.无 turns off both next-scene interaction calls made on death.
    /// </summary>
    protected GameSceneEnum nextGameScene;   // 下一个游戏场景
    #endregion
    #region 属性

    /// <summary>
    /// 是否开始 Boss 战
    /// </summary>
    public bool IsStartBossFight { get; protected set; }
    #endregion
    #region 方法

    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData">数据</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // Base init runs first so the position, bounty and invulnerability values below replace
        // any it sets.
        base.InitCharacterController(characterSaveFileData);

        // A repeat init keeps the existing reference; after the detach below the controller is no
        // longer a child and the search could not find it again.
        if (!bossFightInteractiveController)
        {
            bossFightInteractiveController = ToolExpand.GetChildComponent<BossFightInteractiveController>(transform);
        }

        if (bossFightInteractiveController)
        {
            bossFightInteractiveController.transform.SetParent(null);
        }
        // Captured after base init, so this is the position the boss holds once set up.
        initialTransformPosition = transform.position;
        bountyCrystalCount = 10;

        // The boss stays unhurtable until StartBossFight sets this back to false.
        IsAvoidBeHurt = true;
    }

    /// <summary>
    /// 初始化角色 UI
    /// </summary>
    protected override void InitCharacterUI()
    {
        // The boss HP bar loads asynchronously; it is added to the tracked UI list only if the
        // load returns a live controller.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_HPController>(transform, "Prefabs/UI/UI_BossHP", false, CanvasUILayerEnum.中间层, this,
            (uic) =>
            {
                if (uic)
                {
                    AddUIInList(uic);
                }
            },
            false);
    }

    /// <summary>
    /// 更新行为
    /// </summary>
    protected override void UpdateBehavior()
    {
        // Without a target, or while in the 待机 status, the boss does nothing this update.
        if (targetController == null || ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.待机)) { return; }
        // A dead target is dropped, so later updates return early until a new target is assigned.
        if (targetController.IsDeath) { targetController = null; return; }
        Fighting();
    }

    /// <summary>
    /// 攻击结束
    /// </summary>
    public override void AttackEnd()
    {
        base.AttackEnd();
        // A null current method makes the comparison false, so a cooldown starts only for a method
        // with a positive ReadyAttackCDTime.
        if (currentAttackMethodDate?.ReadyAttackCDTime > 0)
        {
            // The local copy lets the timer callback re-enable the method that just attacked, even
            // if currentAttackMethodDate has moved on by then.
            CharacterController.WeaponAttackMethodDate tempCurrentAttackMethodDate = currentAttackMethodDate;
            currentAttackMethodDate.IsReadyAttack = false;
            tempCurrentAttackMethodDate.StartCountdownTiming(this, "AttackMethodReadyAttackCDTime", tempCurrentAttackMethodDate.ReadyAttackCDTime, 0, () =>
            {
                tempCurrentAttackMethodDate.IsReadyAttack = true;
            }, null, null);
        }
    }

    /// <summary>
    /// 移动角色位置到近战攻击距离
    /// </summary>
    /// <param name="closeAttackDistance">近战攻击距离，如果不传则使用默认的近战攻击距离</param>
    /// <param name="callBack">回调方法</param>
    protected virtual void MoveToCloseRangeAttack(float closeAttackDistance, UnityAction callBack)
    {
        // Zero or a negative distance falls back to CloseAttackDistance.
        if (closeAttackDistance <= 0)
        {
            closeAttackDistance = CloseAttackDistance;
        }
        // The first delegate steers toward the target, the second stops horizontal motion and runs
        // callBack, and the last reports whether the target is gone or within range on the x axis
        // alone.
        this.StartCountdownTiming(this, "MoveToCloseRangeAttack", 0, -1, () =>
        {
            // The steering check uses full 2D distance while the end check uses only x. With a 3
            // range and a target 2 away horizontally and 5 vertically, the distance of about 5.39
            // keeps steering on, but the x test already reports done.
            if (targetController == null || Vector3.Distance((Vector2)targetController.transform.position, (Vector2)transform.position) <= closeAttackDistance)
            {
                return;
            }
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
            MoveToBodyDirection();
        }, () =>
        {
            // Only the x velocity is zeroed, so any vertical movement continues.
            rb.velocity = new Vector3(0f, rb.velocity.y);
            callBack?.Invoke();
        }, null,
        () =>
        {
            return targetController == null || Mathf.Abs(transform.position.x - targetController.transform.position.x) <= closeAttackDistance;
        });
    }

    /// <summary>
    /// 死亡
    /// </summary>
    protected override void Death()
    {
        base.Death();
        BaseSingleManage<GameManage>.Instance.SetAllowExitSaveGame(true);
        BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true);
        // The player stays shielded until the mask callback in DeathAnimationEnd clears this flag.
        BaseSingleManage<PlayerManage>.Instance.PlayerControl.IsAdditionalAvoidBeHurt = true;
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1, 0.8f, null, true, false);

        // Points the camera at the dying boss; DeathAnimationEnd resets it later.
        BaseSingleManage<CameraManage>.Instance.SetFollowTarget(transform, false);
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, "Environment/EnemyBossDeathLoadingMask", null, (audioSource) =>
         {
             if (audioSource)
             {
                 audioSource.Play();
             }
         });

        // DeathAnimationEnd later makes the matching init call under the same condition.
        if (bossFightInteractiveController && nextGameScene != GameSceneEnum.无)
        {
            bossFightInteractiveController.BossDeathSaveLoadGameSceneInteractiveDate(nextGameScene);
        }
    }

    /// <summary>
    /// 创建赏金 Boss死亡时取消Boss战背景音乐
    /// </summary>
    protected override void CreateBounty()
    {
        // Boss music is cancelled before the base bounty creation runs.
        if (bossFightInteractiveController)
        {
            bossFightInteractiveController.BossDeathCancelBossFightBackGroundMusic();
        }
        base.CreateBounty();
    }

    /// <summary>
    /// 解锁穿戴部件
    /// </summary>
    protected virtual void UnlockWearItem()
    {
        if (string.IsNullOrEmpty(unlockWearItemResourcePath)) { return; }

        // Without a GameManage instance or with an empty unlock list, nothing is shown and nothing
        // is saved.
        if (BaseSingleManage<GameManage>.IsExistInstance &&
            BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData != null && BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData.Count > 0)
        {
            UnlockWearItemDataClass unlockData = BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData.Find((item) =>
            {
                return item.UnlockItemSceneIconResourcePath == unlockWearItemResourcePath;
            });
            // A matched entry already marked as got stops here, so a repeat kill shows no panel.
            // When nothing matches, flow falls through and the panel can still appear.
            if (unlockData != null)
            {
                if (unlockData.IsHadGet) { return; }
                unlockData.IsHadGet = true;
            }

            // The panel is shown whenever the item list is non-empty, but it is filled in only if
            // an item's scene icon path matches.
            if (BaseSingleManage<GameManage>.Instance.TotalItemData != null && BaseSingleManage<GameManage>.Instance.TotalItemData.Count > 0)
            {
                PlayerWearItemDataClass playerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find((item) =>
                 {
                     return item.ItemSceneIconResourcePath == unlockWearItemResourcePath;
                 });
                UI_GetItemPanelController uic = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UI_GetItemPanelController>(
                    BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_GetItemPanel", true, CanvasUILayerEnum.顶层);
                if (uic && playerWearItemData != null)
                {
                    uic.InitGetItemPanel(playerWearItemData.ItemName + " - 蓝图", 
                        "NotInstantiate/Images/Icons/OtherIcons/Item_BluePrint_Frame", 
                        playerWearItemData.ItemUIIconResourcePath, "获得蓝图，现在可以使用水晶解锁该道具");
                }
            }
            // The save runs whenever the unlock list was non-empty, even if no entry matched.
            BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true);
        }
    }

    /// <summary>
    /// 死亡动画播放结束
    /// </summary>
    public override void DeathAnimationEnd()
    {
        base.DeathAnimationEnd();
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_KillBossTipPanelController>(
            BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_KillBossTipPanel", true, CanvasUILayerEnum.中间层, null,
            (uic) =>
            {
                if (!uic) { return; }
                // Everything after the kill tip runs in its completion callback, which then waits
                // on the mask callback.
                uic.ShowKillBossTipPanel(() =>
                {
                    BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.8f, 1, () =>
                    {
                        BaseSingleManage<CameraManage>.Instance.ResetFollowTarget();
                        // Undoes the player shield set in Death and gives input back.
                        BaseSingleManage<PlayerManage>.Instance.PlayerControl.IsAdditionalAvoidBeHurt = false;
                        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                        UnlockWearItem();

                        if (bossFightInteractiveController && nextGameScene != GameSceneEnum.无)
                        {
                            bossFightInteractiveController.BossDeathInitLoadGameSceneInteractive(nextGameScene);
                        }

                        // Deactivation comes last; the interaction controller was detached at
                        // init, so it stays active.
                        gameObject.SetActive(false);
                    }, true, false, string.Empty, string.Empty, 5);
                });
            },
            false);
    }

    /// <summary>
    /// 初始化战斗数据
    /// </summary>
    public virtual void InitFightingData() { }

    /// <summary>
    /// 开始 Boss 战
    /// </summary>
    public virtual void StartBossFight()
    {
        // Clearing IsAvoidBeHurt here ends the invulnerability set during init.
        IsStartBossFight = true;
        IsAvoidBeHurt = false;
    }

    /// <summary>
    /// 创建出场预警声音
    /// </summary>
    public virtual void CreateDebutSound()
    {
        // The clip path is the enemy's sound prefix plus "Debut"; it plays only if the source is
        // created.
        BaseSingleManage<SoundManage>.Instance.CreateSound(
            SoundTypeEnum.特效音效,
            gameObject,
            soundResourcesPrefabsPath + "Debut",
            (audioSource) =>
            {
                if (audioSource)
                {
                    audioSource.Play();
                }
            });
    }

    /// <summary>
    /// 创建死亡声音
    /// </summary>
    public virtual void CreateDeathSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(
            SoundTypeEnum.特效音效,
            gameObject,
            soundResourcesPrefabsPath + "Death",
            (audioSource) =>
            {
                if (audioSource)
                {
                    audioSource.Play();
                }
            });
    }
    #endregion    
}
