/*
 * Lets the player place a turret that shoots the nearest living enemy in range until its 50
 * bullets are spent. A key press is gated by AllowUse and the cooldown; an item box is then
 * created and, in its callback, the turret, its bullet-count UI panel, an IK callback and a
 * per-frame update callback are set up. Each turret keeps its own ammo and fire timer in locals
 * captured by that update callback. One dictionary maps each controller to its live turret, so a
 * new placement replaces the old one; another holds each turret's aim angle, written when firing
 * and read by the IK callback. Uninstalling pools the turrets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 隨身物品—炮台
/// </summary>
public class WearItem_GunFortController : PlayerWearItemController
{
    /// <summary>
    /// 初始化玩家隨身物品的數據
    /// </summary>
    /// <param name="playerWearItemData"></param>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // The data is used directly on the next line, so this initialiser expects it to be
        // supplied.
        PlayerWearItemData = playerWearItemData; // 獲取隨身物品的數據

        UseWearItemCDTime = PlayerWearItemData.ItemCDTime; // 使用隨身物品的CD時間

        // Wires the key-down delegate to this class's placement logic; the method returns this
        // instance so the caller can keep the configured controller.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction; // 使用隨身物品獲取KeyDown

        return this;
    }

    /// <summary>
    /// Each controller has at most one live turret here; the value is null when none is placed or
    /// after that turret's stop callback has run.
    /// </summary>
    private Dictionary<PlayerWearItemController, EffectController> ec_GunFortDictionary = new Dictionary<PlayerWearItemController, EffectController>();
    /// <summary>
    /// Aim angle per turret, written by the update callback on each shot and read every IK pass, so
    /// the chest bone follows the latest target.
    /// </summary>
    private Dictionary<EffectController, float> IKAngleDictionary = new Dictionary<EffectController, float>();

    /// <summary>
    /// 使用隨身物品獲取KeyDown 行為
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // A call with no controller acts on this instance itself.
        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        // Anything implementing the interface that is not a PlayerWearItemController is ignored.
        if(playerWearItemController is PlayerWearItemController)
        {
            var wearItemController = playerWearItemController as PlayerWearItemController;

            if (!wearItemController.AllowUse)
            {
                return;
            }

            // Use is blocked and the cooldown starts at the press, before the item box or turret
            // exists, so repeated presses during creation do nothing.
            wearItemController.AllowUse = false;

            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

            // The key is added first so the indexer read below cannot throw for a controller that
            // has never placed a turret.
            if (!ec_GunFortDictionary.ContainsKey(wearItemController))
            {
                ec_GunFortDictionary.Add(wearItemController, null);
            }
            // A turret already standing for this controller is sent back to the pool, so placing
            // again replaces it rather than adding a second one.
            if (ec_GunFortDictionary[wearItemController])
            {
                ec_GunFortDictionary[wearItemController].PushPool();
                ec_GunFortDictionary[wearItemController] = null;
            }

            // Yaw follows the owner's facing: a right.x of 1 gives 90 degrees and -1 gives -90
            // degrees; this variable is later reused as the shot rotation.
            var createRotation = Quaternion.Euler(0f, ownerPlayerController.BodyDirection.right.x * 90f, 0f); // 創建的角度

            // The turret is built only inside the item box callback, at that box's position.
            CreateItemBox(effectController_ItemBox =>
            {
                // If the item was stopped while the box was being created, no turret is spawned.
                if (wearItemController.IsStopUse)
                {
                    return;
                }

                /// 實例化特效GunFort
                string effectPrefabPath = LoadResourcesPrefabsPath + "GunFort/Effect_GunFort";
                // The position is cast to Vector2, so the turret is placed at z 0.
                ToolExpand.CreateEffect(effectPrefabPath,
                    ownerPlayerController,
                    (Vector2)effectController_ItemBox.transform.position,
                    createRotation, ec_GunFort =>
                    {
                        // 放置音效
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                            ec_GunFort.gameObject,
                            SoundResourcesPrefabsPath + "GunFort/PutGunFort",
                            audioSource =>
                            {
                                // The sound callback may receive no source, in which case nothing
                                // plays.
                                if (!audioSource) { return; }

                                audioSource.Play();

                            }, true);

                        // These locals are captured by the update callback below, so every turret
                        // has its own ammo and timer and they reset with each placement.
                        float attackRangeX = 15f; // 攻擊的距離X
                        float attackRangeY = 3.5f; // 攻擊的距離Y
                        int bulletCount = 50; // 子彈的數量
                        float intervalTime = 0.2f; // 攻擊的間隔時間
                        // Starting the countdown equal to the interval lets the first shot fire on
                        // the first update that finds an enemy.
                        float countdownTime = intervalTime; // 倒數的時間

                        // 子彈池
                        ec_GunFortDictionary[wearItemController] = ec_GunFort;
                        // An exist time of -1 is set; in this file the turret is removed by
                        // running out of bullets, by a new placement from the same controller, or
                        // by uninstall.
                        ec_GunFort.SetAllowExistTime(-1f);
                        var uic_GunFortBulletPoolPanel = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UI_GunFortBulletPoolPanelController>(ec_GunFort,
                            "Prefabs/UI/UI_GunFortBulletPoolPanel",
                            true,
                            CanvasUILayerEnum.中间层, ownerPlayerController);

                        // The panel is shown following the turret's transform and starts at the
                        // full count of 50.
                        uic_GunFortBulletPoolPanel?.InitGunFortBulletPoolPanel(ec_GunFort.transform, bulletCount);

                        // Clearing the entry here keeps the dictionary from holding a turret that
                        // has already stopped, and hides its bullet panel with it.
                        ec_GunFort.SetStopCallBack(() =>
                        {
                            ec_GunFortDictionary[wearItemController] = null;
                            uic_GunFortBulletPoolPanel?.ShowHidePanel(false);
                        });

                        // 字典添加 IK角度
                        if (!IKAngleDictionary.ContainsKey(ec_GunFort))
                        {
                            // The same effect object can come back on a later placement, so the
                            // entry is reset to 0 and not only added.
                            IKAngleDictionary.Add(ec_GunFort, 0);
                        }
                        IKAngleDictionary[ec_GunFort] = 0; // 初始角色面向 -右邊

                        var firePoint = ec_GunFort.transform.FindTransformByName("FirePoint"); // 取得開火位置
                        var bodyDirection_GunFort = ec_GunFort.transform.FindTransformByName("BodyDirection");
                        var animator_GunFort = ToolExpand.GetChildComponent<Animator>(ec_GunFort.transform);

                        // 執行攻擊實例化的動態IK
                        if (animator_GunFort)
                        {
                            // The IK callback is only registered when the turret has an Animator
                            // child, since GunFortIKAnimationAction drives bones on it.
                            ec_GunFort.SetIKAnimation(GunFortIKAnimationAction);
                        }

                        ec_GunFort.SetUpdateCallBack(() =>
                        {
                            // 開火
                            if (bulletCount <= 0) // 子彈數量不足
                            {
                                // When ammo reaches 0 the turret pools itself, which runs the stop
                                // callback above.
                                ec_GunFort.PushPool();
                            }
                            else
                            {
                                if (countdownTime < intervalTime) // 未達到開火時間
                                {
                                    // Time is scaled by the owner's objectTimeScale, or 1 without
                                    // an owner; at a scale of 0.5 the 0.2 second interval takes
                                    // 0.4 real seconds.
                                    countdownTime += Time.deltaTime * (ownerPlayerController ? ownerPlayerController.objectTimeScale : 1f);
                                    return;
                                }

                                // Unity's OverlapBox takes half extents, so the box is 30 wide and
                                // 7 tall; raising its centre by 3.5 puts its bottom at the
                                // turret's height, so only enemies level with or above it are
                                // found.
                                var collider2Ds = Physics.OverlapBox(ec_GunFort.transform.position + Vector3.up * attackRangeY,
                                    new Vector3(attackRangeX, attackRangeY, 10),
                                    Quaternion.identity, LayerMask.GetMask("EnemyLayer"));

                                if (collider2Ds != null && collider2Ds.Length > 0)
                                {
                                    var enemyControllers = new List<Collider>(); // 在這個攻擊範圍內的敵人

                                    for (int i = 0; i < collider2Ds.Length; i++)
                                    {
                                        if (collider2Ds[i].transform.tag == "Enemy")
                                        {
                                            // The EnemyController may sit on the collider itself
                                            // or on its attached rigidbody, so both are tried.
                                            EnemyController enemyController = collider2Ds[i].GetComponent<EnemyController>();

                                            if (!enemyController && collider2Ds[i].attachedRigidbody)
                                            {
                                                enemyController = collider2Ds[i].attachedRigidbody.GetComponent<EnemyController>();
                                            }

                                            // Dead enemies are skipped so the turret does not
                                            // waste bullets on them.
                                            if (enemyController && !enemyController.IsDeath)
                                            {
                                                enemyControllers.Add(collider2Ds[i]);
                                            }
                                        }
                                    }
                                    if (enemyControllers.Count > 0) // 有敵人
                                    {
                                        var attackTarget = enemyControllers[0]; // 最近的攻擊目標
                                        // Distances are measured in 2D, ignoring z; for enemies 4
                                        // and 2.5 units away, the second becomes the target.
                                        var attackDistanceMin = Vector3.Distance((Vector2)enemyControllers[0].transform.position, (Vector2)ec_GunFort.transform.position); // 最近敵人的距離
                                        float distance = 0;

                                        for (int i = 1; i < enemyControllers.Count; i++)
                                        {
                                            distance = Vector3.Distance((Vector2)enemyControllers[i].transform.position, (Vector2)ec_GunFort.transform.position);
                                            if (distance < attackDistanceMin)
                                            {
                                                attackDistanceMin = distance;
                                                attackTarget = enemyControllers[i];
                                            }
                                        }

                                        // 確保面向攻擊目標
                                        if (Vector3.Dot(bodyDirection_GunFort.transform.right, (Vector2)attackTarget.transform.position - (Vector2)ec_GunFort.transform.position) < 0)
                                        {
                                            // A negative dot product means the target is behind
                                            // the turret's facing, so it turns 180 degrees about
                                            // the up axis before aiming.
                                            ec_GunFort.transform.rotation *= Quaternion.AngleAxis(180, Vector3.up);
                                        }
                                        // The aim angle comes from ToolExpand.ClampAngle, given
                                        // the direction to the nearest point on the target's
                                        // bounds, the turret's right and forward axes, and limits
                                        // of -30 and 30.
                                        var ikAngle = ToolExpand.ClampAngle(
                                            (Vector2)attackTarget.ClosestPointOnBounds(ec_GunFort.transform.position) - (Vector2)ec_GunFort.transform.position,
                                            bodyDirection_GunFort.transform.right,
                                            bodyDirection_GunFort.transform.forward,
                                            minAngle: -30, maxAngle: 30);
                                        // Multiplying by right.x mirrors the tilt when the turret
                                        // faces left; the shot and bullet below are spawned with
                                        // this rotation.
                                        createRotation = bodyDirection_GunFort.transform.rotation * Quaternion.AngleAxis(bodyDirection_GunFort.transform.right.x * ikAngle, bodyDirection_GunFort.transform.forward);


                                        IKAngleDictionary[ec_GunFort] = ikAngle; // 目標角度

                                        // 執行攻擊動畫
                                        if (animator_GunFort)
                                        {
                                            // Restarting the Shooting state at time 0 replays the
                                            // full animation on each shot, even mid-clip.
                                            animator_GunFort.Play("Base Layer.Shooting", 0, 0);
                                        }

                                        // 執行 開火的特效和子彈==============================
                                        /// 實例化特效 開火特效
                                        effectPrefabPath = LoadResourcesPrefabsPath + "GunFort/Effect_Shot";
                                        ToolExpand.CreateEffect(effectPrefabPath,
                                            ownerPlayerController,
                                            firePoint.position,
                                            createRotation, ec_Shot =>
                                            {
                                                // 開火音效
                                                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                                                    ec_Shot.gameObject,
                                                    SoundResourcesPrefabsPath + "GunFort/Shot",
                                                    audioSource =>
                                                    {
                                                        if (!audioSource) { return; }

                                                        audioSource.Play();

                                                    }, true);
                                            }, false, true);

                                        /// 實例化特效 子彈特效
                                        effectPrefabPath = LoadResourcesPrefabsPath + "GunFort/Effect_Bullet";
                                        // The bullet position is cast to Vector2, so it spawns at
                                        // z 0, while the shot effect keeps the fire point's full
                                        // position.
                                        ToolExpand.CreateEffect(effectPrefabPath,
                                            ownerPlayerController,
                                            (Vector2)firePoint.position,
                                            createRotation, ec_Bullet =>
                                            {
                                                float hurtValue = PlayerWearItemData.ItemHurtValue; // 傷害值
                                                float attackPowerStrengthenPercentage = 0;
                                                float critProbability = PlayerWearItemData.ItemCritProbability;
                                                if (ownerPlayerController)
                                                {
                                                    attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                                                    critProbability += ownerPlayerController.TotalCritProbability;
                                                }
                                                // Damage is scaled by one plus the owner's bonus: a
                                                // base of 10 with a bonus of 0.2 gives 12; without
                                                // an owner the base value is used.
                                                hurtValue += hurtValue * attackPowerStrengthenPercentage; // 攻擊力加強比例
                                                ec_Bullet.SetHurtValue(hurtValue);
                                                // Crit chance is the item's value plus the owner's
                                                // total, and the roll result decides the bullet's
                                                // crit flag.
                                                ec_Bullet.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                                                ec_Bullet.SetAllowExistTime(0.5f);
                                                ec_Bullet.SetIsTriggerDisappear(true);

                                                ec_Bullet.OpenClosedCollider(true, true);
                                                // The push is along the bullet's right axis, which
                                                // the aim rotation set above, so it flies toward the
                                                // target.
                                                ec_Bullet.AddForce(ec_Bullet.transform.right * 50); // 發射力道

                                                ec_Bullet.SetAttackTransform(ec_Bullet.transform);

                                                // 設置隨身物品 命中特效
                                                ec_Bullet.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "GunFort/Effect_Hit");
                                                // 設置隨身物品 命中音效
                                                ec_Bullet.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "GunFort/Hit");
                                            }, false, true);

                                        // Ammo and the timer change only when a shot is fired, so
                                        // with no enemy in range the turret keeps its bullets and
                                        // fires at once when one appears.
                                        bulletCount--;
                                        countdownTime = 0;

                                        // 更新 子彈數量
                                        uic_GunFortBulletPoolPanel?.UpdateBulletCount(bulletCount);
                                    }
                                }
                            } // 執行攻擊
                        });
                    }, false, true);
            });
        }
    }

    /// <summary>
    /// 炮台 IK動畫行為
    /// </summary>
    /// <param name="layerIndex"></param>
    private void GunFortIKAnimationAction(int layerIndex, EffectController effectController)
    {
        // Turrets that were never placed through this controller have no stored angle and are left
        // untouched.
        if (!effectController || !IKAngleDictionary.ContainsKey(effectController)) { return; }

        var bodyDirection_GunFort = effectController.transform.FindTransformByName("BodyDirection");
        var animator_GunFort = ToolExpand.GetChildComponent<Animator>(effectController.transform);

        if(!bodyDirection_GunFort || !animator_GunFort) { return; }

        // Uses the same formula as the shot rotation, so the chest bone turns by the angle the
        // bullets fly at.
        Quaternion ikRotation = Quaternion.AngleAxis(bodyDirection_GunFort.transform.right.x * IKAngleDictionary[effectController], bodyDirection_GunFort.transform.forward);
        var bone = HumanBodyBones.Chest;
        var chest = animator_GunFort.GetBoneTransform(bone);
        // The tilt is applied on top of the chest's current animated local rotation, not in place
        // of it.
        animator_GunFort.SetBoneLocalRotation(bone, chest.localRotation * ikRotation);

        // 以用物品時 角色面朝方向 來決定 炮台的方向量顯示
        animator_GunFort.SetFloat("Direction", Mathf.RoundToInt(bodyDirection_GunFort.transform.right.x));
    }


    /// <summary>
    /// 卸載角色身上的隨身物品
    /// </summary>
    /// <param name="wearItemIndex"></param>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // The base uninstall runs first, then the turrets are pooled.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        if (playerWearItemController is PlayerWearItemController)
        {
            var wearItemController = playerWearItemController as PlayerWearItemController;

            if (wearItemController.Equals(this))
            {
                // Values are copied to an array so the loop does not enumerate the dictionary
                // while the turrets' stop callbacks may write to it.
                EffectController[] ecGunForts = new EffectController[ec_GunFortDictionary.Count];
                ec_GunFortDictionary.Values.CopyTo(ecGunForts, 0);
                for (int i = 0; i < ecGunForts.Length; i++)
                {
                    if (ecGunForts[i])
                    {
                        // Only live turrets are pooled; empty entries are skipped.
                        ecGunForts[i].PushPool();
                    }
                }
            }
            else
            {
                // A controller that never placed a turret has no key, since its key is only
                // added on first use, so there is nothing to pool for it.
                if (ec_GunFortDictionary.TryGetValue(wearItemController, out EffectController ecGunFort) && ecGunFort)
                {
                    ecGunFort.PushPool();
                    // The entry is cleared right away so a later use for this controller finds no
                    // turret to pool.
                    ec_GunFortDictionary[wearItemController] = null;
                }
            }
        }
    }
}
