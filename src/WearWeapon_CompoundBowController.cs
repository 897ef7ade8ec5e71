/*
 * Configures a left-handed ranged compound bow that has a limited number of shots and fires
 * physics-driven arrows. InitialPlayerWearItem sets the weapon's values and points the key-down,
 * key-held and key-up delegates at this class's overrides. Holding the key past a threshold calls
 * the key-down path again so shots chain, and releasing it resets the shared hold timer. The
 * attack calls CreateWearItemEffect with effect index 1 to show a draw effect at the bow's
 * ShotPoint, and with index 2 to spend a shot and launch the arrow. Damage, crit chance and a
 * heal-on-kill are set on each arrow when it is created.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

// 制作复合长弓武器类
public class WearWeapon_CompoundBowController : PlayerWeaponController
{
    /// <summary>
    /// Fills in the bow's fixed settings and returns this instance as the configured controller.
    /// The three delegates route the base class's key handling to the overrides below.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "CompoundBow/CompoundBow";
        weaponPrefabCreateName = "Bow";
        needRebindAnimator = true;
        AttackRangeX = 20;
        AttackRangeY = 5;
        // maxAttackIndex stays at -1 because GetAttackAnimation below ignores the attack index and
        // always returns the one shot animation.
        maxAttackIndex = -1;
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        // Hold threshold in seconds. useWearItemGetKeyTime must reach it before a held key fires
        // again, and key-up checks it before clearing the key stack.
        UseWearItemGetKeyTime = 0.25f;
        InitialUseWearItemMaxCount = 10;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;

        return this;
    }

    /// <summary>
    /// Hold time built up while the key is held. The held and released handlers share it, and every
    /// release sets it back to 0.
    /// </summary>
    float useWearItemGetKeyTime;
    // 重写获取攻击动画方法
    protected override string GetAttackAnimation()
    {
        return "Base Layer.WeaponAnimation.CompoundBow.Attack";
    }

    // 重写持有武器物品按键按下时的方法
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // With no shots left, the press is dropped before base handling can start an attack.
        if (UseWearItemCount <= 0)
        {
            return;
        }

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    // 重写持有武器物品按键按住时的方法
    protected override void UseWearItemGetKeyAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // When ammo runs out, or the character is in any state other than attacking or idle, the
        // hold is ended through the release handler. This zeroes the timer so no further shot is
        // chained.
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            UseWearItemGetKeyUpAction();
            return;
        }

        // Hold time only counts once the animator's AttackIndex is above 1; before that, holding
        // adds nothing.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            // Time is added per frame and scaled by the owner's time scale, so slowed
            // characters need longer real time to chain a shot.
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }

        // The timer is not reset here, so once it passes the threshold each further held call runs
        // the key-down path again. Example: at 60 frames per second and a time scale of 1, the
        // 0.25 s threshold is reached after about 15 frames.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            UseWearItemGetKeyDownAction();
        }
    }

    // 重写持有武器物品按键松开时的方法
    protected override void UseWearItemGetKeyUpAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Only a hold that reached the threshold, released while an attack is still playing,
        // clears the owner's weapon key-down stack. A short tap leaves the stack alone.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && !ReferenceEquals(ownerPlayerController, null) && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
        {
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        useWearItemGetKeyTime = 0;
    }

    /// <summary>
    /// Child of the created bow named ShotPoint. It is looked up once from currentCreateWeapon,
    /// then cached, and both effects start from it.
    /// </summary>
    Transform shotPoint;
    // 重写创建武器效果
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (UseWearItemCount <= 0)
        {
            return;
        }

        // If the weapon object does not exist yet, the effect is skipped and the lookup is tried
        // again on the next call.
        if (!shotPoint)
        {
            if (!currentCreateWeapon)
            {
                return;
            }
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }
        if (!shotPoint)
        {
            return;
        }

        // Index 1 is the draw effect and index 2 the actual shot; any other index does nothing.
        switch (effectIndex)
        {
            case 1:
                // 设置特效前
                ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "CompoundBow/Effect_ArrowStart", ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity,
                    (EffectController ec_ArrowStart) => {
                        // Parenting to ShotPoint with zero local offset and rotation keeps the
                        // start effect on the bow while it moves.
                        ec_ArrowStart.transform.SetParent(shotPoint);
                        ec_ArrowStart.transform.localPosition = Vector3.zero;
                        ec_ArrowStart.transform.localRotation = Quaternion.identity;
                    });
                break;
            case 2:
                // One shot is spent through UpdateUseWearItemCount before the arrow is spawned.
                UpdateUseWearItemCount();
                ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "CompoundBow/Effect_Shoot", ownerPlayerController, ownerPlayerController.transform.position, shotPoint.rotation);

                // Damage is the item's hurt value raised by the owner's total strengthen
                // percentage, and crit chance adds the owner's bonus. Example: hurt 10 with a
                // percentage of 0.3 gives 10 + 10 × 0.3 = 13.
                var attackPower = PlayerWearItemData.ItemHurtValue;
                var attackPowerStrengthenPercentage = 0.0f;
                var critProbability = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    critProbability += ownerPlayerController.TotalCritProbability;
                }
                attackPower += attackPower * attackPowerStrengthenPercentage;
                ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "CompoundBow/Effect_Arrow", ownerPlayerController, shotPoint.position, shotPoint.rotation,
                    (effectController) => {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "CompoundBow/Attack_Arrow",
                            (audioSource) => {
                                if (!audioSource)
                                {
                                    return;
                                }
                                audioSource.Play();
                            }, true);

                        effectController.rb.useGravity = true;
                        effectController.TrailRenderersClear();
                        effectController.SetIsTriggerDisappear(true);
                        effectController.OpenClosedCollider(true);
                        // The arrow is pushed along its own right axis, which comes from
                        // ShotPoint's rotation, and gravity bends its path into an arc.
                        effectController.AddForce(effectController.transform.right * 75);
                        effectController.SetAttackTransform(effectController.transform);
                        effectController.SetHurtValue(attackPower);
                        effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                        effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                        // Crit is rolled once per arrow when it is created, not once per hit.
                        effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                        effectController.SetHitDizzyTime(defaultHitDizzyTime);
                        effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "CompoundBow/Effect_Hit");
                        effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "CompoundBow/Hit");
                        // Each update turns the arrow about Z to its velocity's angle from
                        // Vector3.right, so it points along its arc.
                        effectController.SetUpdateCallBack(() => {
                            var angle = ToolExpand.ClampAngle(effectController.rb.velocity, Vector3.right, Vector3.forward);
                            effectController.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                        });
                        effectController.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", (other) => {
                            // Hitting ground, pass-through ground, a slope or a wall stops the
                            // rotation update, closes the collider and freezes the body, leaving
                            // the arrow stuck where it landed.
                            if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                            {
                                effectController.SetUpdateCallBack(null);
                                effectController.OpenClosedCollider(false);
                                effectController.rb.useGravity = false;
                                effectController.rb.velocity = Vector3.zero;
                            }
                        });
                        effectController.SetHurtEndCallBack((enemyController) => {
                            var ownerController = effectController.OwnerController;
                            // Heal-on-kill only counts enemies, and only while the owner exists,
                            // has character data and is alive.
                            if (!enemyController || !(enemyController is EnemyController) || !ownerController || ownerController.CharacterData == null || ownerController.IsDeath)
                            {
                                return;
                            }

                            // Heals 2% of max HP when the hit killed the enemy and the owner is
                            // below max. Example: MaxHP 200 gives +4 HP. The HP-increase event
                            // then lets listeners, such as the courage great sword's bonus check,
                            // react.
                            if (enemyController.IsDeath && ownerController.CharacterData.HP < ownerController.CharacterData.MaxHP)
                            {
                                var hpAdd = 0.02f * ownerController.CharacterData.MaxHP;
                                ownerController.CharacterData.HP += hpAdd;
                                BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, ownerController);
                            }
                        });
                    });
                // A short sideways camera shake follows each shot.
                BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 10);
                break;
        }
    }

    // 重写创建武器攻击音效方法
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }

        // Every attack and sound index uses the same release sound, timed to frame 15.
        var soundPath = string.Empty;
        soundPath = SoundResourcesPrefabsPath + "CompoundBow/Attack";
        if (!string.IsNullOrEmpty(soundPath))
        {
            CreateWeaponAttackSound(soundPath, 15);
        }
    }
}
