/*
 * Runs a two-gun boss enemy. InitCharacterController sets its resource paths and stats, then
 * builds a table of eleven attack entries. Fighting keeps the boss facing its target and switches
 * to stage 2 below half HP. While no attack is running, it arms an "Attack" countdown. The
 * countdown's callback draws entries and filters them by horizontal distance to the target, by
 * walls behind the boss and by closeness to the arena edge. The accepted entry either crossfades
 * an animator state or runs a teleport chain that hides, moves and reveals the body before playing
 * its state. The public Create... methods, none called within this class, spawn the flashes,
 * bullets, grenades, hit areas and sounds for those states; fields such as isAttacking,
 * lastAttackMethodDate and groundHitInfo carry state between the steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// A boss controller that overrides InitCharacterController, Fighting and CreateBounty from
/// EnemyBossController.
/// </summary>
public class Enemy_CyberBoss_GunmanController : EnemyBossController
{
    /// <summary>
    /// Hand anchors for the weapon effects and gun muzzles for bullets, looked up by child name in
    /// InitCharacterController. Each effect method returns early when a pair it needs is missing,
    /// so a child that cannot be found turns that effect off.
    /// </summary>
    private Transform leftHandPoint, rightHandPoint, leftHandGunFirePoint, rightHandGunFirePoint;

    /// <summary>
    /// Assigns every data field before calling the base initializer, then probes the ground and
    /// builds the attack table. attackMethods is replaced with a new table each time, so calling
    /// this again discards earlier entries.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // These are prefixes: every effect and sound below is loaded by appending a name to
        // loadResourcesPrefabsPath or soundResourcesPrefabsPath, so moving a folder means changing
        // only these strings.
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Cyber_Gunman/BossPrefab/Cyber_Boss_Gunman";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/Boss_Gunman/";
        soundResourcesPrefabsPath = "Enemy/Cyber/Boss_Gunman/";

        // Looked up with this transform as the root; the names must match the child objects
        // exactly.
        leftHandPoint = ToolExpand.FindTransformByName(transform, "LeftHandPoint");
        rightHandPoint = ToolExpand.FindTransformByName(transform, "RightHandPoint");
        leftHandGunFirePoint = ToolExpand.FindTransformByName(transform, "LeftHandGunFirePoint");
        rightHandGunFirePoint = ToolExpand.FindTransformByName(transform, "RightHandGunFirePoint");

        EnemyName = "感染体圣枪射手";
        FightingMoveSpeed = Speed;
        // A random starting interval between 0 and 0.3 for the first attack countdown.
        AttackIntervalTime = Random.Range(0f, 0.3f);
        // CloseAttackDistance splits the close attacks from the far ones in the table below and is
        // also the range limit for the back-jump grenade.
        CloseAttackDistance = 10;
        // AtMapIndex enters every stat and damage formula as (AtMapIndex - 1), so 6 multiplies
        // each random bonus by 5.
        AtMapIndex = 6;
        nextGameScene = GameSceneEnum.最终;
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/DoubleGun/Item_SceneIcon_DoubleGun";

        // With AtMapIndex 6, MaxHP = 1400 + 5 × 1400 × r, with r drawn between
        // randomAdditionalHPMin and randomAdditionalHPMax; for example r = 0.2 gives 1400 + 1400 =
        // 2800.
        float hpValue = 1400f;
        CharacterData = new CharacterDataClass()
        {
            MaxHP = hpValue + (AtMapIndex - 1) * hpValue * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
            AttackPower = 10f,
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
            CritProbability = 50f,
            MaxToughness = 400f,
            RestoreToughnessTime = 20f,
            RestoreToughnessValue = 50f,
            BeHurtLevel = 2f,
        };
        // HP and Toughness start full, because the initializer above sets only the maxima.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;

        // 当前Boss不使用随机身体方向
        isRandomBodyDirection = false;

        // Called only after CharacterData and the flags above are assigned, so the base
        // initializer runs with them in place; characterSaveFileData is passed through unchanged.
        base.InitCharacterController(characterSaveFileData);

        // Stores the ground hit in groundHitInfo. Both teleports and the air-surround hit area use
        // its point.y as floor height, and fall back when groundHitInfo.transform is null.
        GetGround(out groundHitInfo, default(Vector3), default(Vector3), 100f);
        // AttackIntervalTime is at most 0.3 here, so this always evaluates to 0.
        defaultAttackTime = Mathf.Max(0f, AttackIntervalTime - 0.5f);

        // 初始化攻击方式
        attackMethods = new WeaponAttackMethod();
        // Fighting reads the entry fields this way: InsideDistance > 0 allows the attack only when
        // the target is within that horizontal distance, and OutsideDistance > 0 only when the
        // target is at least that far. A negative InsideDistance asks for no Wall within its
        // magnitude behind the boss. The normal attack has the shortest reach, at 5.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = NormalAttackShootingAttackMethod, InsideDistance = 5 });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = DoubleContinuousAttackShootingToAirAttackMethod, InsideDistance = CloseAttackDistance });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = SpinShotingAttackMethod, InsideDistance = CloseAttackDistance });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = ForwardRollFallingGrenadeAttackMethod, InsideDistance = CloseAttackDistance});
        // The wall climb has no distance field; Fighting instead keeps it only when the target is
        // within 20 of an arena edge. ReadyAttackCDTime is not read anywhere in this class.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = ClimbingWallShootingAttackMethod, ReadyAttackCDTime = 15f });
        // This entry and the next two need the target at least CloseAttackDistance (10) away,
        // which complements the close attacks above.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = SpinningBulletShootingAttackMethod, OutsideDistance = CloseAttackDistance});
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = LaserShootingAttackMethod, OutsideDistance = CloseAttackDistance});
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = FiveContinuousShootingAttackMethod, OutsideDistance = CloseAttackDistance});
        // The air-surround teleport has no distance or position rule, so any draw of it ends the
        // selection loop at its final else.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = TeleportAirSurroundShootingAttackMethod, ReadyAttackCDTime = 20f });
        // The -10 makes Fighting cast a ray 10 units behind the boss and reject the jump if it
        // hits a Wall. The target must also be within CloseAttackDistance, which is checked later
        // in the same loop.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = BackJumpFallingGrenadeAttackMethod, InsideDistance = -10f});
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = ThrowScatterGrenadeShootingTwoSideAttackMethod, InsideDistance = CloseAttackDistance });
    }
    /// <summary>
    /// Keeps the facing up to date and checks for the stage change. While no attack is running, it
    /// arms the "Attack" countdown, whose callback chooses and starts one attack.
    /// </summary>
    protected override void Fighting()
    {
        // With no target, or with actions disallowed, nothing runs, not even the stage check
        // below.
        if (!targetController || !AllowAction)
            return;
        // A dead target is dropped and the boss returns to idle, so it fights again only after
        // targetController is set anew.
        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle();
            return;
        }

        // isAllowChangeDirection is cleared when an attack starts, so the boss stops turning
        // during the attack.
        if (isAllowChangeDirection)
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);

        // stage <= 1 makes the switch happen once. At 50% HP, for example 1400 of a 2800 MaxHP,
        // stage becomes 2 and this test fails from then on.
        if (stage <= 1 && CharacterData.HP <= (CharacterData.MaxHP * 0.5f))
        {
            // 进入第二阶段
            AttackIntervalTime = 0;
            // Setting initialAttackIntervalTime as well keeps the interval at zero, because the
            // jitter at the end of the callback is ±initial/2, which is then 0 as well.
            initialAttackIntervalTime = AttackIntervalTime;
            stage = 2;
        }

        // 不能攻击
        if (isAttacking)
        {
            // isAttacking is set when an attack starts and this class never clears it itself, so
            // the countdown is not re-armed while it stays true.
            return;
        }

        // 没有攻击数据
        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0)
        {
            // An empty or missing table leaves the boss without attacks instead of entering the
            // selection loop.
            return;
        }

        // 计时调用攻击函数
        TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, () =>
        {
            // Callback of the "Attack" countdown, which was armed with AttackIntervalTime and
            // defaultAttackTime. It checks AllowAction again because it runs after the call that
            // armed it.
            if (!AllowAction)
                return;

            // Draws one candidate with RandomWeaponAttackMethod; the loop below then filters it.
            WeaponAttackMethodDate weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
            // safetyLoop bounds the rerolls. It is decremented before any check and the loop
            // breaks when it reaches 0, so at most 24 passes run and the last candidate is used
            // even if it failed a rule.
            var safetyLoop = 25;
            // The loop is entered for any candidate that has a distance or position rule. It is
            // also entered for a candidate equal to lastAttackMethodDate, or when both it and the
            // last entry have IsNotAllowContinuous. The body applies only the distance and
            // position rules, so a candidate that passes them, or has none, is accepted at a break
            // even if it met the repeat test.
            while (weaponAttackMethodDate.AttackMethodAction == ClimbingWallShootingAttackMethod
            || weaponAttackMethodDate.AttackMethodAction == BackJumpFallingGrenadeAttackMethod
            || weaponAttackMethodDate.InsideDistance != 0
            || weaponAttackMethodDate.OutsideDistance != 0
            || (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(weaponAttackMethodDate) || lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous)))
            {
                safetyLoop--;
                if (safetyLoop <= 0) break;

                // Only horizontal distance counts; vertical separation is ignored. For example,
                // the boss at x 0 and the target at x 12 give 12, which rejects entries with
                // InsideDistance 5 or 10 and satisfies OutsideDistance 10.
                var targetDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
                // A negative InsideDistance is the back-jump check. The ray starts at
                // BodyDirection, points opposite BodyDirection.right and hits only
                // SceneObjectLayer, and a Wall-tagged hit within |InsideDistance| rejects the
                // candidate.
                if (weaponAttackMethodDate.InsideDistance < 0 && Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit hit, Mathf.Abs(weaponAttackMethodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer")) && hit.transform.CompareTag("Wall"))
                {
                    weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }
                else if (weaponAttackMethodDate.InsideDistance > 0 && targetDistance > weaponAttackMethodDate.InsideDistance)
                {
                    weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                // Far-range rule: with OutsideDistance 10, a target at 6 causes a reroll. Unlike
                // the branches above these rerolls do not use continue, but the while condition is
                // checked again for the new candidate anyway.
                if (weaponAttackMethodDate.OutsideDistance > 0 && targetDistance < weaponAttackMethodDate.OutsideDistance)
                    weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                else if (weaponAttackMethodDate.AttackMethodAction == ClimbingWallShootingAttackMethod)
                {
                    // The wall climb is kept only when the target is within 20 of
                    // LimitRangePosition's left or right x, which matches the teleport that places
                    // the boss 3.5 inside the nearer edge. Example: limits -30 and 30 with the
                    // target at 5 give distances 35 and 25, both over 20, so it rerolls.
                    var worldLimitSize = 20f;
                    var leftDistance = Mathf.Abs(targetController.transform.position.x - BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x);
                    var rightDistance = Mathf.Abs(BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x - targetController.transform.position.x);
                    if (leftDistance > worldLimitSize && rightDistance > worldLimitSize)
                        weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    else break;
                }
                else if (weaponAttackMethodDate.AttackMethodAction == BackJumpFallingGrenadeAttackMethod && targetDistance > CloseAttackDistance)
                    weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                else
                    break;
            }

            // The chosen entry becomes both current and last, so the next selection compares
            // against it.
            currentAttackMethodDate = weaponAttackMethodDate;
            lastAttackMethodDate = currentAttackMethodDate;
            if (currentAttackMethodDate == null) return;

            // These flags stop Fighting from turning the boss and from arming new attacks until
            // they are reset. defaultAttackTime drops to 0, so later countdowns are armed with 0
            // for that argument.
            isAttacking = true;
            isAllowChangeDirection = false;
            noForceDirection = 0;
            allowBreakAnimation = false;
            defaultAttackTime = 0;

            // Varies the next interval by up to half of initialAttackIntervalTime either way; for
            // example, an initial value of 0.2 gives a value between 0.1 and 0.3. In stage 2 both
            // are 0.
            AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2f), initialAttackIntervalTime / 2f);

            // Most entries only start an animator state here; the two teleport attacks start their
            // teleport chain instead.
            currentAttackMethodDate.AttackMethodAction?.Invoke(); // 执行攻击方式
        },
        null,
        () =>
        {
            // Condition passed to the countdown: true only while actions are allowed, the
            // animation status is neither 受伤 nor 死亡, and the boss does not have the 晕眩 effect
            // status.
            return AllowAction && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
        }, null, default, defaultAttackTime, TimeEnum.deltaTime);
    }

    #region 枪刃攻击射击
    /// <summary>
    /// Picks one of two animator variants through AttackWayIndex, then crossfades into
    /// NormalAttackShooting over 0.25 seconds on layer 0.
    /// </summary>
    private void NormalAttackShootingAttackMethod()
    {
        Debug.Log("普通枪刃攻击射击");

        // The value stays on the animator and is read back in
        // CreateNormalAttackShootingWeaponEffect to pick the sound, so both places must agree on 1
        // and 2.
        CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttackShooting", 0.25f, 0);
    }

    /// <summary>
    /// Not called in this class. It attaches the weapon effect to one hand and plays the sound that
    /// matches AttackWayIndex.
    /// </summary>
    public void CreateNormalAttackShootingWeaponEffect()
    {
        if (!leftHandPoint || !rightHandPoint) return;

        // 创建武器特效
        var parent = BodyDirection.right.x > 0 ? leftHandPoint : rightHandPoint;
        // When the body faces right (BodyDirection.right.x > 0) the effect goes on leftHandPoint,
        // otherwise on rightHandPoint. It is spawned at negative infinity and then parented with
        // zero local position and rotation, so it appears only at the hand and follows it.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttackShooting_Weapon", this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(parent);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        });

        // 根据攻击方式创建音效
        var soundName = string.Empty;
        // Exact float comparison works because the animator value was set to exactly 1 or 2; any
        // other value leaves soundName empty and no sound plays.
        var attackWayIndex = CharacterAnimator.GetFloat("AttackWayIndex");
        if (attackWayIndex == 1f)
            soundName = "NormalAttackShooting_Attack";
        else if (attackWayIndex == 2f)
            soundName = "NormalAttackShooting_AttackShooting";

        if (!string.IsNullOrEmpty(soundName))
        {
            // The callback may receive no AudioSource, so it checks before playing; every sound
            // call in this class uses the same guard.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + soundName, audioSource =>
            {
                if (!audioSource)
                    return;
                audioSource.Play();
            });
        }
    }

    /// <summary>
    /// Spawns the close-range hit area for the normal attack, with the prefab chosen by facing
    /// through the _Right or _Left suffix.
    /// </summary>
    public void CreateNormalAttackShootingAttackEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttackShooting_Attack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            // Parented to the boss so the hit area moves with it; the Vector2 cast drops z, so the
            // area sits at z 0.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // Damage formula shared by the 25-damage attacks: 25 + (AtMapIndex - 1) × 25 ×
            // AdditionalAttackPowerPercentage. With AtMapIndex 6 and a percentage of 0.2, that is
            // 25 + 25 = 50.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            // The collider opens at event key 10 and closes at key 15, so it can hit only between
            // those two events.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 10, ()=> effectController.OpenClosedCollider(true, isTrigger: true) },
                { 15, ()=> effectController.OpenClosedCollider(false, isTrigger: true) },
            });
        });
    }

    /// <summary>
    /// Fires one bullet from the muzzle on the facing side: the right muzzle when facing right, the
    /// reverse of the hand used for the weapon effect.
    /// </summary>
    public void CreateNormalAttackShootingShootingEffect()
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        var parent = BodyDirection.right.x > 0 ? rightHandGunFirePoint : leftHandGunFirePoint;
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttackShooting_GunFire", this, parent.position, BodyDirection.rotation);
        // The bullet starts at z 0 and is pushed along its own right axis, which comes from
        // BodyDirection.rotation; its collider is open from the moment it spawns.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttackShooting_Bullet", this, (Vector2)parent.position, BodyDirection.rotation, effectController =>
        {
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.OpenClosedCollider(true, isTrigger: true);
            effectController.AddForce(effectController.transform.right * 25f);
        });
    }
    #endregion

    #region 二连枪刃攻击射击空中
    /// <summary>
    /// Starts the double-swing state. The sound, weapon, hit-area and shot methods below each
    /// handle one part of it.
    /// </summary>
    private void DoubleContinuousAttackShootingToAirAttackMethod()
    {
        Debug.Log("二连枪刃攻击射击空中");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.DoubleContinuousAttackShootingToAir", 0.25f, 0);
    }

    /// <summary>
    /// Not called in this class; plays the swing sound on the boss object.
    /// </summary>
    public void CreateDoubleContinuousAttackShootingToAirDoubleContinuousAttackSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "DoubleContinuousAttackShootingToAir_DoubleContinuousAttack", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// attackIndex 1 and 2 select the hand for the first and second swing, mirrored by facing; any
    /// other index leaves parent null and does nothing.
    /// </summary>
    public void CreateDoubleContinuousAttackShootingToAirWeaponEffect(int attackIndex)
    {
        if (!leftHandPoint || !rightHandPoint) return;

        Transform parent = null;
        switch (attackIndex)
        {
            case 1:
                parent = BodyDirection.right.x > 0 ? rightHandPoint : leftHandPoint;
                break;
            case 2:
                parent = BodyDirection.right.x > 0 ? leftHandPoint : rightHandPoint;
                break;
        }

        // The prefab suffix follows the hand actually used, not the facing: rightHandPoint gives
        // _Right and the left hand gives _Left.
        if (!parent) return;

        // 创建武器特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShootingToAir_Weapon" + (parent.Equals(rightHandPoint) ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(parent);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        });
    }

    /// <summary>
    /// Two hit windows, keys 8 to 13 and 38 to 43, one for each swing of the double attack.
    /// </summary>
    public void CreateDoubleContinuousAttackShootingToAirAttackEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShootingToAir_Attack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 8, ()=> effectController.OpenClosedCollider(true, isTrigger: true) },
                { 13, ()=> effectController.OpenClosedCollider(false, isTrigger: true) },
                { 38, ()=> effectController.OpenClosedCollider(true, isTrigger: true) },
                { 43, ()=> effectController.OpenClosedCollider(false, isTrigger: true) },
            });
        });
    }

    /// <summary>
    /// Index 1 uses the muzzle on the facing side at 135° and index 2 the other muzzle at 45°, both
    /// about z and applied after BodyDirection.rotation. AngleAxis(135) turns +x to about (-0.71,
    /// 0.71) and AngleAxis(45) turns it to (0.71, 0.71), so both shots leave above the body's
    /// horizontal axis, one backward and one forward.
    /// </summary>
    public void CreateDoubleContinuousAttackShootingToAirShootingEffect(int attackIndex)
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        Transform parent = null;
        Quaternion rotation = Quaternion.identity;
        switch (attackIndex)
        {
            case 1:
                parent = BodyDirection.right.x > 0 ? rightHandGunFirePoint : leftHandGunFirePoint;
                rotation = Quaternion.AngleAxis(135, Vector3.forward);
                break;
            case 2:
                parent = BodyDirection.right.x > 0 ? leftHandGunFirePoint : rightHandGunFirePoint;
                rotation = Quaternion.AngleAxis(45, Vector3.forward);
                break;
        }

        if (!parent) return;

        // 创建射击声音
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, parent.position, soundResourcesPrefabsPath + "DoubleContinuousAttackShootingToAir_Shooting", this, audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });

        // The gun flash uses the same rotation as the bullet; its callback is empty.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShootingToAir_GunFire", this, parent.position, BodyDirection.rotation * rotation, ec_GunFire =>
        {

        });
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShootingToAir_Bullet", this, (Vector2)parent.position, BodyDirection.rotation * rotation, ec_Bullet =>
        {
            ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            ec_Bullet.OpenClosedCollider(true, isTrigger: true);
            ec_Bullet.AddForce(ec_Bullet.transform.right * 25f);
            // At event key 25 the bullet stops, bursts into four split bullets and is returned
            // with PushPool. Its position is copied first, so the sound, explosion and split
            // bullets all use the point where it stopped.
            ec_Bullet.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 25, () => {
                    ec_Bullet.rb.velocity = Vector3.zero;
                    var position = (Vector2)ec_Bullet.transform.position;
                    // 创建爆炸音效
                    BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, position, soundResourcesPrefabsPath + "DoubleContinuousAttackShootingToAir_BulletExplosion", this, audioSource =>
                    {
                        if (!audioSource)
                            return;
                        audioSource.Play();
                    });
                    // 创建爆炸特效
                    ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShootingToAir_Explosion", this, position, Quaternion.identity, ec_Explosion =>
                    {

                    });
                    // 创建分裂弹特效
                    var prefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShootingToAir_SplitBullet";
                    // Split bullets use world angles -135, -105, -75 and -45 (originRotate + i ×
                    // 30), not the body rotation, so they fan downward whatever the facing.
                    var count = 4;
                    var originRotate = -135f;
                    var splitBulletRotateValue = 30;
                    for (int i = 0; i < count; i++)
                    {
                        var splitBulletRotate = Quaternion.AngleAxis(originRotate + i * splitBulletRotateValue, Vector3.forward);
                        ToolExpand.CreateEffect(prefabPath, this, position, splitBulletRotate, ec_SplitBullet =>
                        {
                            ec_SplitBullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                            ec_SplitBullet.OpenClosedCollider(true, isTrigger: true);
                            ec_SplitBullet.AddForce(ec_SplitBullet.transform.right * 25f);
                        });
                    }
                    ec_Bullet.PushPool();
                } },
            });
        });
    }
    #endregion

    #region 旋转射击
    /// <summary>
    /// Starts the spin state; CreateSpinShotingSound and CreateSpinShotingEffect supply its sound
    /// and bullets.
    /// </summary>
    private void SpinShotingAttackMethod()
    {
        Debug.Log("旋转射击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SpinShoting", 0.25f, 0);
    }

    public void CreateSpinShotingSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SpinShoting", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// Fires one bullet from each muzzle, left first, using the muzzle's own rotation rather than
    /// BodyDirection. The bullet direction therefore follows wherever the muzzle points at the
    /// moment of the call.
    /// </summary>
    public void CreateSpinShotingEffect()
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        var count = 2;
        for (int i = 0; i < count; i++)
        {
            var parent = i == 0 ? leftHandGunFirePoint : rightHandGunFirePoint;
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SpinShoting_GunFire", this, parent.position, parent.rotation);
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SpinShoting_Bullet", this, (Vector2)parent.position, parent.rotation, ec_Bullet =>
            {
                ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                ec_Bullet.OpenClosedCollider(true, isTrigger: true);
                ec_Bullet.AddForce(ec_Bullet.transform.right * 25f);
            });
        }
    }
    #endregion

    #region 前翻滚落手雷
    /// <summary>
    /// Starts the forward-roll state; the grenade itself comes from CreateFallingGrenadeEffect.
    /// </summary>
    private void ForwardRollFallingGrenadeAttackMethod()
    {
        Debug.Log("前翻滚落手雷");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardRollFallingGrenade", 0.25f, 0);
    }

    public void CreateForwardRollFallingGrenadeSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ForwardRollFallingGrenade", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// Drops one grenade from the body position, flattened to z 0, through the shared grenade
    /// helper.
    /// </summary>
    public void CreateFallingGrenadeEffect()
    {
        CreateGrenadeEffect((Vector2)BodyDirection.position);
    }

    /// <summary>
    /// Shared by the rolling and scatter grenades. It spawns the grenade, plays its sound, opens
    /// its collider and lets callBack add force or behaviour, then waits for a Ground-tagged
    /// trigger to explode.
    /// </summary>
    private void CreateGrenadeEffect(Vector3 createPosition, UnityAction<EffectController> callBack = null)
    {
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FallingGrenade";
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, ec_ForwardRollFallingGrenade =>
        {// 创建音效
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_ForwardRollFallingGrenade.gameObject, soundResourcesPrefabsPath + "FallingGrenade", audioSource =>
            {
                if (!audioSource)
                    return;
                audioSource.Play();
            });

            ec_ForwardRollFallingGrenade.OpenClosedCollider(true, isTrigger: true);
            // callBack runs after the collider is opened and before the ground handler is
            // registered; the scatter attack uses it to add force and a rotation update.
            callBack?.Invoke(ec_ForwardRollFallingGrenade);

            // Ground contact stops the grenade, spawns the explosion and returns the grenade with
            // PushPool; triggers from objects with other tags are ignored.
            ec_ForwardRollFallingGrenade.AddOnTriggerEnterCallBack("Enter_Ground", other =>
            {
                if (other.transform.CompareTag("Ground"))
                {
                    ec_ForwardRollFallingGrenade.rb.velocity = Vector3.zero;

                    // 投射物爆炸
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_FallingGrenadeExplosion";
                    // The explosion takes the grenade's x and the top of the ground collider's
                    // bounds, so it sits on the surface even if the grenade went into it.
                    // Reassigning effectPrefabPath changes the captured local, which the grenade
                    // no longer needs.
                    var position = new Vector3(ec_ForwardRollFallingGrenade.transform.position.x, other.bounds.max.y);
                    ToolExpand.CreateEffect(effectPrefabPath, this, position, Quaternion.identity, ec_Explosion =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, soundResourcesPrefabsPath + "FallingGrenadeExplosion", audioSource =>
                        {
                            if (!audioSource)
                                return;
                            audioSource.Play();
                        });

                        // Explosions use the 30-damage formula: 30 + (AtMapIndex - 1) × 30 ×
                        // AdditionalAttackPowerPercentage, for example 30 + 5 × 30 × 0.2 = 60. The
                        // collider is open between event keys 10 and 20.
                        ec_Explosion.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
                        ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                        {
                            { 10, ()=> ec_Explosion.OpenClosedCollider(true, isTrigger: true) },
                            { 20, ()=> ec_Explosion.OpenClosedCollider(false, isTrigger: true) },
                        });
                    });
                    ec_ForwardRollFallingGrenade.PushPool();
                }
            });
        });
    }
    #endregion

    #region 攀墙射击
    /// <summary>
    /// Unlike most attacks, this one starts no animation directly; the teleport chain plays
    /// ClimbingWallShooting once the boss reappears.
    /// </summary>
    private void ClimbingWallShootingAttackMethod()
    {
        Debug.Log("攀墙射击");

        CreateClimbingWallShootingTeleportEffect();
    }

    private void CreateClimbingWallShootingTeleportEffect()
    {
        // A stunned boss ends the attack at once instead of teleporting; the selection that led
        // here has already set isAttacking.
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            AttackEnd();
            return;
        }
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "Teleport", this, audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });

        // 先创建传送特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ClimbingWallShooting_TeleportStart";
        // The start effect hides the body, and at its event key 30 the boss is moved. The end
        // effect's own key 30 shows the boss again and starts the animation from time 0, so the
        // body stays hidden from the first key until the second.
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, BodyDirection.rotation, ec_TeleportStart =>
        {
            // 人物隐藏
            ShowHideBody(false);

            ec_TeleportStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 30, ()=>
                {
                    // The boss lands 3.5 units inside the arena limit on the side nearer the
                    // target, within reach of its bullet fan, and then faces inward. For example,
                    // a target near the left edge sends the boss to RangeLeft.x + 3.5, facing right.
                    var x = BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x+3.5f;
                    Vector3 forward = Vector3.right;
                    if ((targetController.transform.position.x - BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x) > BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x - targetController.transform.position.x)
                    {
                        x = BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x-3.5f;
                        forward = Vector3.left;
                    }
                    // Height comes from the ground hit stored in InitCharacterController when
                    // there is one, otherwise from the current y; the boss is placed 10 above it.
                    var y = transform.position.y;
                    if (groundHitInfo.transform)
                        y = groundHitInfo.point.y;
                    Vector3 targetPosition = new Vector3(x, y + 10);

                    transform.position = targetPosition;
                    // Faces inward before the end effect is picked, because the _Right or _Left
                    // suffix on the next prefab path reads BodyDirection.right.
                    FaceToTarget(forward, isAttacking);

                    // 创建结传送特效
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_ClimbingWallShooting_TeleportEnd" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                    ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity, ec_TeleportEnd =>
                    {
                        ec_TeleportEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                        {
                            { 30, ()=>
                            {
                                ShowHideBody(true);
                                // Play with normalized time 0 starts the state at once instead of
                                // crossfading.
                                CharacterAnimator.Play("Base Layer.ClimbingWallShooting",0,0f);
                            } },
                        });
                    });
                } },
            });

        });
    }

    /// <summary>
    /// Plays one sound and one flash, then fires a fan of six bullets from a single muzzle.
    /// </summary>
    public void CreateClimbingWallShootingEffect()
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ClimbingWallShooting", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });

        // Facing right uses the left muzzle here, the reverse of the normal shot.
        var parent = BodyDirection.right.x > 0 ? leftHandGunFirePoint : rightHandGunFirePoint;
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ClimbingWallShooting_GunFire", this, parent.position, parent.rotation);

        // Angles are originRotate + i × 20, applied after BodyDirection.rotation: -120, -100, -80,
        // -60, -40 and -20 about z, a downward fan from the height the teleport set.
        var count = 6;
        var originRotate = -120;
        var bulletRotateValue = 20;
        var bulletPrefabPath = loadResourcesPrefabsPath + "Effect_ClimbingWallShooting_Bullet";
        for (int i = 0; i < count; i++)
        {
            var bulletRotate = BodyDirection.rotation * Quaternion.AngleAxis(originRotate + i * bulletRotateValue, Vector3.forward);
            ToolExpand.CreateEffect(bulletPrefabPath, this, (Vector2)parent.position, bulletRotate, ec_Bullet =>
            {
                ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                ec_Bullet.OpenClosedCollider(true, isTrigger: true);
                ec_Bullet.AddForce(ec_Bullet.transform.right * 25f);
            });
        }
    }
    #endregion

    #region 旋转子弹射击
    /// <summary>
    /// Starts the spinning-bullet state; CreateSpinningBulletShootingEffect fires its bullets.
    /// </summary>
    private void SpinningBulletShootingAttackMethod()
    {
        Debug.Log("旋转子弹射击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SpinningBulletShooting", 0.25f, 0);
    }

    /// <summary>
    /// Fires two bullets that spiral around the line of flight; the sound plays once at the body
    /// and the flash once at the muzzle.
    /// </summary>
    public void CreateSpinningBulletShootingEffect()
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "SpinningBulletShooting_GunFire", this, audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });

        var parent = BodyDirection.right.x > 0 ? leftHandGunFirePoint : rightHandGunFirePoint;
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SpinningBulletShooting_GunFire", this, parent.position, BodyDirection.rotation);

        var prefabPath = loadResourcesPrefabsPath + "Effect_SpinningBulletShooting_Bullet";
        var count = 2;
        // zPosition is negated before use, so the two bullets start at z -3 and then 3, on
        // opposite sides of the flight line.
        var zPosition = 3;
        for (int i = 0; i < count; i++)
        {
            zPosition = -zPosition;
            var bulletPosition = new Vector3(parent.position.x, parent.position.y, zPosition);
            ToolExpand.CreateEffect(prefabPath, this, bulletPosition, BodyDirection.rotation, ec_Bullet =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Bullet.gameObject, soundResourcesPrefabsPath + "SpinningBulletShooting_Bullet", audioSource =>
                {
                    if (!audioSource)
                        return;
                    // loop makes the bullet's clip repeat instead of ending after one play.
                    audioSource.loop = true;
                    audioSource.Play();
                });

                ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                ec_Bullet.OpenClosedCollider(true, isTrigger: true);
                // rotatePosition is the spawn point flattened to z 0, which lies on the flight
                // line while the bullet itself starts 3 away in z.
                var rotatePosition = (Vector3)(Vector2)ec_Bullet.transform.position;
                ec_Bullet.AddForce(ec_Bullet.transform.right * 17.5f);
                // Each update turns the bullet 10 degrees around an axis through rotatePosition
                // along its own right vector. Rotating about its own right leaves that vector
                // unchanged, so the axis stays fixed and the 3-unit offset traces a spiral as the
                // bullet moves forward.
                ec_Bullet.SetUpdateCallBack(() =>
                {
                    ec_Bullet.transform.RotateAround(rotatePosition, ec_Bullet.transform.right, 10);
                });
                // Only Wall-tagged contacts return the bullet to the pool; hitting other objects
                // does not remove it here.
                ec_Bullet.AddOnTriggerEnterCallBack("Enter_Wall", other =>
                {
                    if (other.transform.CompareTag("Wall"))
                        ec_Bullet.PushPool();
                });
            });
        }
    }
    #endregion

    #region 激光射击
    /// <summary>
    /// Starts the laser state; the beam comes from CreateLaserShootingEffect.
    /// </summary>
    private void LaserShootingAttackMethod()
    {
        Debug.Log("激光射击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.LaserShooting", 0.25f, 0);
    }

    public void CreateLaserShootingSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "LaserShooting", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// The laser is parented to the boss and flattened to z 0; its collider is open between event
    /// keys 50 and 70.
    /// </summary>
    public void CreateLaserShootingEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_LaserShooting", this, (Vector2)transform.position, BodyDirection.rotation, effectController =>
        {
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 50, ()=> effectController.OpenClosedCollider(true, isTrigger: true) },
                { 70, ()=> effectController.OpenClosedCollider(false, isTrigger: true) },
            });
        });
    }
    #endregion

    #region 五连击射击
    /// <summary>
    /// Starts the five-shot state; CreateFiveContinuousShootingEffect is given the shot number 1 to
    /// 5.
    /// </summary>
    private void FiveContinuousShootingAttackMethod()
    {
        Debug.Log("五连射击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.FiveContinuousShooting", 0.25f, 0);
    }

    public void CreateFiveContinuousShootingSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "FiveContinuousShooting", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// Indices 1 to 5 alternate muzzles: odd shots use the muzzle on the facing side and even shots
    /// the other one. Any other index does nothing.
    /// </summary>
    public void CreateFiveContinuousShootingEffect(int attackIndex)
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        Transform parent = null;
        switch (attackIndex)
        {
            case 1:
                parent = BodyDirection.right.x > 0 ? rightHandGunFirePoint : leftHandGunFirePoint;
                break;
            case 2:
                parent = BodyDirection.right.x > 0 ? leftHandGunFirePoint : rightHandGunFirePoint;
                break;
            case 3:
                parent = BodyDirection.right.x > 0 ? rightHandGunFirePoint : leftHandGunFirePoint;
                break;
            case 4:
                parent = BodyDirection.right.x > 0 ? leftHandGunFirePoint : rightHandGunFirePoint;
                break;
            case 5:
                parent = BodyDirection.right.x > 0 ? rightHandGunFirePoint : leftHandGunFirePoint;
                break;
        }

        if (!parent) return;


        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_FiveContinuousShooting_GunFire", this, parent.position, BodyDirection.rotation);
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_FiveContinuousShooting_Bullet", this, (Vector2)parent.position, BodyDirection.rotation, ec_Bullet =>
        {
            ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            ec_Bullet.OpenClosedCollider(true, isTrigger: true);
            // 45 is the largest force given to a bullet in this class, against 25 for the other
            // shots and 17.5 for the spinning ones.
            ec_Bullet.AddForce(ec_Bullet.transform.right * 45f);
        });
    }
    #endregion

    #region 瞬移空中环绕射击
    /// <summary>
    /// Like the wall climb, this attack starts no animation directly; the teleport chain plays
    /// TeleportAirSurroundShooting once the boss reappears.
    /// </summary>
    private void TeleportAirSurroundShootingAttackMethod()
    {
        Debug.Log("瞬移空中环绕射击");

        CreateTeleportAirSurroundShootingTeleportEffect();
    }

    /// <summary>
    /// Same chain as the wall climb (stun check, hide, move at key 30, show at the end effect's key
    /// 30), but aimed at the air above the middle of the view.
    /// </summary>
    private void CreateTeleportAirSurroundShootingTeleportEffect()
    {
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            AttackEnd();
            return;
        }
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "Teleport", this, audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });

        // 先创建传送特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_TeleportAirSurroundShooting_TeleportStart";
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, BodyDirection.rotation, ec_TeleportStart =>
        {
            // 人物隐藏
            ShowHideBody(false);

            ec_TeleportStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 30, ()=>
                {
                    // x is the midpoint of CameraRangePosition, the camera range rather than the
                    // LimitRangePosition the wall climb uses; for example, -20 and 40 give 10. The
                    // boss is placed 16 above the ground height.
                    var x = (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x+BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x)/2;
                    var y = transform.position.y;
                    if (groundHitInfo.transform)
                        y = groundHitInfo.point.y;
                    Vector3 targetPosition = new Vector3(x, y + 16);
                    transform.position = targetPosition;
                    // Faces the target only if one still exists; otherwise the facing from before
                    // the teleport is kept.
                    if (targetController) FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);

                    // 创建结传送特效
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_TeleportAirSurroundShooting_TeleportEnd";
                    ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, BodyDirection.rotation, ec_TeleportEnd =>
                    {
                        ec_TeleportEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                        {
                            { 30, ()=>
                            {
                                ShowHideBody(true);
                                CharacterAnimator.Play("Base Layer.TeleportAirSurroundShooting",0,0f);
                            } },
                        });
                    });
                } },
            });

        });
    }

    /// <summary>
    /// Not called in this class; plays the attack's sound on the boss object.
    /// </summary>
    public void CreateTeleportAirSurroundShootingSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "TeleportAirSurroundShooting", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// Attaches one weapon effect to each hand, left first; facing does not matter because both
    /// hands are used.
    /// </summary>
    public void CreatTeleportAirSurroundShootingWeaponEffect()
    {
        if (!leftHandPoint || !rightHandPoint) return;

        var count = 2;
        for (int i = 0; i < count; i++)
        {
            var parent = i == 0 ? leftHandPoint : rightHandPoint;
            // 创建武器特效
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TeleportAirSurroundShooting_Weapon", this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                AddBeHurtHideEffect(effectController);
                effectController.transform.SetParent(parent);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.localRotation = Quaternion.identity;
            });
        }
    }

    /// <summary>
    /// The boss is in the air for this attack, so the hit area goes at its x but on the stored
    /// ground height when there is one, with z 0.
    /// </summary>
    public void CreateTeleportAirSurroundShootingAttackEffect()
    {
        var prefabPath = loadResourcesPrefabsPath + "Effect_TeleportAirSurroundShooting_Attack";
        var position = (Vector3)(Vector2)transform.position;
        if (groundHitInfo.transform)
            position.y = groundHitInfo.point.y;
        ToolExpand.CreateEffect(prefabPath, this, position, Quaternion.identity, effectController =>
        {
            // Uses the 30-damage formula, as the grenade explosion does; the collider is open from
            // key 10 to key 20.
            effectController.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 10, ()=> effectController.OpenClosedCollider(true, isTrigger: true) },
                { 20, ()=> effectController.OpenClosedCollider(false, isTrigger: true) },
            });
        });
    }
    #endregion

    #region 后跳落手雷
    /// <summary>
    /// Only the animation and its sound are defined for this attack here; the rules in Fighting
    /// decide when it may be chosen.
    /// </summary>
    private void BackJumpFallingGrenadeAttackMethod()
    {
        Debug.Log("后跳落手雷");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.BackJumpFallingGrenade", 0.25f, 0);
    }

    public void CreateBackJumpFallingGrenadeSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "BackJumpFallingGrenade", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }
    #endregion

    #region 抛掷散射手雷两侧射击
    /// <summary>
    /// Starts the throw state; the grenade and side-shot methods below provide its effects.
    /// </summary>
    private void ThrowScatterGrenadeShootingTwoSideAttackMethod()
    {
        Debug.Log("抛掷散射手雷两侧射击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ThrowScatterGrenadeShootingTwoSide", 0.25f, 0);
    }

    public void CreateThrowScatterGrenadeShootingTwoSideSound()
    {
        // 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ThrowScatterGrenadeShootingTwoSide", audioSource =>
        {
            if (!audioSource)
                return;
            audioSource.Play();
        });
    }

    /// <summary>
    /// Throws three pairs of grenades from the hand on the facing side, one of each pair to the
    /// left and one to the right.
    /// </summary>
    public void CreateThrowScatterGrenadeShootingTwoSideGrenadeEffect()
    {
        if (!leftHandPoint || !rightHandPoint) return;


        var count = 3;
        var innerCount = 2;
        var horizontalSpeedValue = 5f;
        var verticalSpeed = 25f;
        var position = (Vector2)(BodyDirection.right.x > 0 ? rightHandPoint.position : leftHandPoint.position);
        for (int i = 0; i < count; i++)
        {
            for (int i2 = 0; i2 < innerCount; i2++)
            {
                // (2 × i2 - 1) is -1 and then 1, and horizontalSpeedValue grows by 10 after each
                // pair, so the six forces are (∓5, 25), (∓15, 25) and (∓25, 25). force is declared
                // inside the loop, so each callback keeps its own value.
                var force = new Vector3((2 * i2 - 1) * (horizontalSpeedValue), verticalSpeed);
                CreateGrenadeEffect(position, ec_ForwardRollFallingGrenade =>
                {
                    ec_ForwardRollFallingGrenade.AddForce(force);
                    ec_ForwardRollFallingGrenade.SetUpdateCallBack(() =>
                    {
                        // Each update turns the grenade about z to the angle ClampAngle gives for
                        // its velocity against Vector3.right, within -360 and 360, so the grenade
                        // points along its path.
                        var angle = ClampAngle(ec_ForwardRollFallingGrenade.rb.velocity, Vector3.right, Vector3.forward, -360, 360, false);
                        ec_ForwardRollFallingGrenade.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    });
                });
            }
            horizontalSpeedValue += 10;
        }

    }
    /// <summary>
    /// Shoots one bullet to each side in world space, whatever the facing. The right muzzle's
    /// bullet is turned 180° about y so its right axis points to -x, while the left muzzle's keeps
    /// identity and flies to +x; both reuse the normal-attack prefabs.
    /// </summary>
    public void CreateThrowScatterGrenadeShootingTwoSideShootingEffect()
    {
        if (!leftHandGunFirePoint || !rightHandGunFirePoint) return;

        var count = 2;
        for (int i = 0; i < count; i++)
        {
            var parent = i == 0 ? rightHandGunFirePoint : leftHandGunFirePoint;
            var bulletRotate = i == 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(0, 0, 0);
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttackShooting_GunFire", this, parent.position, BodyDirection.rotation);
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttackShooting_Bullet", this, (Vector2)parent.position, bulletRotate, ec_Bullet =>
            {
                ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                ec_Bullet.OpenClosedCollider(true, isTrigger: true);
                ec_Bullet.AddForce(ec_Bullet.transform.right * 25f);
            });
        }
    }
    #endregion

    /// <summary>
    /// Adds the base bounty first, then adds the book page string to GameManage's BookPageList. The
    /// Contains check keeps a second copy of the page out of the list, and the block is skipped
    /// when there is no GameManage instance or no list.
    /// </summary>
    protected override void CreateBounty()
    {
        base.CreateBounty();

        // 添加图鉴
        var bookStr = " <b><size=58>EV强化药剂补给箱</size></b>\n由EV公司生产的强化药剂，其希望通过投放EV强化药剂拯救那些被陨石病毒所折磨的人，不过计划以失败告终。不过强化药剂确实能起到强化体能的作用。";
        if (BaseSingleManage<GameManage>.IsExistInstance && BaseSingleManage<GameManage>.Instance.BookPageList != null && !BaseSingleManage<GameManage>.Instance.BookPageList.Contains(bookStr))
        {
            BaseSingleManage<GameManage>.Instance.BookPageList.Add(bookStr);
        }
    }
}
