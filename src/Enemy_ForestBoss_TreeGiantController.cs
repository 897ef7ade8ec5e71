/*
 * Drives a forest boss enemy. Initialization fills in resource paths and stats and builds a table
 * of seven attack entries. Fighting waits out a randomized interval, draws an entry from that
 * table, re-rolls it against distance, wall and repeat rules, and then invokes its action. Each
 * action only starts an animator state, sometimes after walking into range; the public Create...
 * methods spawn the pooled effects, sounds, projectiles and ground spikes that carry the damage,
 * opening their colliders at numbered event keys. Every damage value follows base + (AtMapIndex -
 * 1) × base × AdditionalAttackPowerPercentage, and currentAttackMethodDate carries the chosen
 * entry from Fighting into ElvesShootingAttackMethod.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 敌人-森林-巨型树妖
/// </summary>
public class Enemy_ForestBoss_TreeGiantController : EnemyBossController
{
    /// <summary>
    /// Transform named "ElvesFlowerStickTopPoint", looked up under this object at init; both elves
    /// shooting effects spawn from it and return early when it is missing.
    /// </summary>
    private Transform elvesFlowerStickTopPoint;

    /// <summary>
    /// Sets every subclass value before calling the base initializer, so CharacterData and the
    /// resource paths are already filled when it runs; afterwards it caches the ground hit and
    /// builds the attack table.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Forest_TreeGiant/BossPrefab/Forest_Boss_TreeGiant";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Forest/Boss_TreeGiant/";
        soundResourcesPrefabsPath = "Enemy/Forest/Boss_TreeGiant/";
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;

        elvesFlowerStickTopPoint = ToolExpand.FindTransformByName(transform, "ElvesFlowerStickTopPoint");

        EnemyName = "感染体花精灵";
        FightingMoveSpeed = Speed;
        CloseAttackDistance = 7.5f;
        // First-stage wait between attacks, rolled once in [0, 0.5] seconds; Fighting replaces it
        // at half HP and re-rolls it from initialAttackIntervalTime after each attack.
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.5f);
        AtMapIndex = 1;
        nextGameScene = GameSceneEnum.峭壁;
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/Umbrella/Item_SceneIcon_Umbrella";

        // With AtMapIndex fixed at 1 above, the (AtMapIndex - 1) term is zero, so MaxHP comes out
        // at exactly 1300 and the random HP roll contributes nothing; the same zeroing applies to
        // every damage formula below (40, 30, 25 at map 1).
        float initHP = 1300;
        CharacterData = new CharacterDataClass()
        {
            MaxHP = initHP + (AtMapIndex - 1) * initHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
            AttackPower = 10,
            AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
            CritProbability = 50,
            MaxToughness = 400,
            RestoreToughnessTime = 20,
            RestoreToughnessValue = 50,
            BeHurtLevel = 3,
        };

        // The initializer block only sets the maximums, so current HP and toughness are filled to
        // full here.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;
        isRandomBodyDirection = false;
        base.InitCharacterController(characterSaveFileData);

        // Caches a ground raycast hit; the effect methods reuse groundHitInfo to put spawns on the
        // floor and call GetGround again only when the cached hit has no transform.
        GetGround(out groundHitInfo);
        // Extra delay for the first attack; AttackIntervalTime is at most 0.5 here, so this clamps
        // to 0 (e.g. 0.3 - 0.5 = -0.2 becomes 0).
        defaultAttackTime = UnityEngine.Mathf.Max(0f, AttackIntervalTime - 0.5f);

        attackMethods = new WeaponAttackMethod();

        // Distance rules read by Fighting: a positive InsideDistance means the target must be
        // within that horizontal distance, and a positive OutsideDistance means it must be at
        // least that far; this entry needs the target within 15.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = ElvesFlyRadiationShootingAttackMethod, InsideDistance = 15, ReadyAttackCDTime = 15 });

        // A negative InsideDistance switches Fighting to a wall test: it casts a ray 15 units
        // behind the boss and rejects this entry if it hits a Wall-tagged scene object.
        // ElvesShootingAttackMethod uses the same 15 to pick its _Back animation variant.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() {
            AttackMethodAction = ElvesShootingAttackMethod,
            InsideDistance = -15,
            OutsideDistance = 0
        });

        // The in-place jump smash needs the target within 5, and the travelling one on the next
        // line needs it at least 15 away, so the two never qualify at the same distance.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = JumpSmashInPlaceAttackMethod, InsideDistance = 5, ReadyAttackCDTime = 15 });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = JumpSmashAttackMethod, OutsideDistance = 15, ReadyAttackCDTime = 10 });

        // Entries with no distance fields pass the distance checks at any range; PatGround and
        // NormalAttack walk into CloseAttackDistance (7.5) on their own.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = PatGroundAttackMethod });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = NormalAttackMethod });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = ElvesCastMagicGroundStabAttackMethod });
    }

    /// <summary>
    /// One step of the fight: drop a dead target, face the live one, switch to stage 2 at half HP,
    /// and, when not mid-attack, schedule the next attack through a countdown timer named "Attack".
    /// </summary>
    protected override void Fighting()
    {
        // Unity's bool conversion also treats a destroyed target object as missing.
        if (!targetController || !AllowAction) return;

        if (targetController.IsDeath)
        {
            // Clearing the target before ResetToIdle makes later calls return at the first check
            // until a new target is assigned.
            targetController = null;

            ResetToIdle(false);

            return;
        }

        if (isAllowChangeDirection)
        {
            FaceToTarget((Vector2)(targetController.transform.position - transform.position), isAttacking);
        }

        // The switch happens once, because stage becomes 2. At MaxHP 1300 it triggers at 650 HP or
        // below, narrows the interval range to [0, 0.3] and stores the roll as the base for later
        // re-rolls.
        if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.5f)
        {
            AttackIntervalTime = UnityEngine.Random.Range(0f, 0.3f);
            initialAttackIntervalTime = AttackIntervalTime;
            stage = 2;
        }

        // Facing and the stage check still run during an attack; only scheduling a new one waits
        // for isAttacking to clear.
        if (isAttacking) return;

        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0) return;

        // The first delegate picks and launches the attack. The third delegate is a condition
        // handed to the timer that is true only while actions are allowed, the boss is not in the
        // hurt or death animation and it is not stunned. defaultAttackTime is passed last.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, delegate
        {
            if (!AllowAction) return;

            WeaponAttackMethodDate date = RandomWeaponAttackMethod(attackMethods);

            // Caps re-rolls at 24: when count reaches 0 the loop breaks, and whatever entry was
            // rolled last is used even if it breaks a rule.
            int count = 25;

            // The loop is only entered when the entry has a distance rule, repeats the previous
            // pick, or is IsNotAllowContinuous right after another such entry; an unrestricted,
            // non-repeating entry is accepted at once.
            while (date.InsideDistance != 0 || date.OutsideDistance != 0 || 
                (lastAttackMethodDate != null && 
                (lastAttackMethodDate.Equals(date) || (lastAttackMethodDate.IsNotAllowContinuous && date.IsNotAllowContinuous))))
            {
                count--;
                if (count <= 0) break;

                // Repeat rules are checked first, so a repeated entry is re-rolled without
                // measuring distance.
                if (lastAttackMethodDate != null)
                {
                    if (lastAttackMethodDate.Equals(date) || (lastAttackMethodDate.IsNotAllowContinuous && date.IsNotAllowContinuous))
                    {
                        date = RandomWeaponAttackMethod(attackMethods);

                        continue;
                    }
                }

                // Horizontal distance only. Example: boss at x 10 and target at x 22 gives 12,
                // which passes the radiation entry (within 15) but fails JumpSmashInPlace (within
                // 5) and JumpSmash (at least 15).
                float distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
                // The ray starts at BodyDirection and points along -BodyDirection.right, behind
                // the facing direction, limited to |InsideDistance| and the SceneObjectLayer mask;
                // positive InsideDistance takes the plain distance test instead.
                if ((date.InsideDistance < 0 && Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit hit, Mathf.Abs(date.InsideDistance), LayerMask.GetMask("SceneObjectLayer")) && hit.transform.CompareTag("Wall")) ||
                    (date.InsideDistance > 0 && distance > date.InsideDistance))
                {
                    date = RandomWeaponAttackMethod(attackMethods);

                    continue;
                }

                if (date.OutsideDistance > 0 && distance < date.OutsideDistance)
                {
                    date = RandomWeaponAttackMethod(attackMethods);

                    continue;
                }

                // Reaching here means every rule passed, so the entry is kept.
                break;
            }

            // lastAttackMethodDate is updated before the null check, so a null pick also clears
            // the repeat history for the next round.
            currentAttackMethodDate = date;
            lastAttackMethodDate = currentAttackMethodDate;

            if (currentAttackMethodDate == null) return;

            // From here the boss is committed: facing is frozen, and no new attack is scheduled
            // while isAttacking stays true.
            isAttacking = true;
            isAllowChangeDirection = false;
            noForceDirection = 0;
            allowBreakAnimation = false;

            // After the first attack the extra delay drops to 0, and the next interval is
            // re-rolled within ±50% of initialAttackIntervalTime; e.g. 0.2 gives a value in [0.1,
            // 0.3].
            defaultAttackTime = 0;
            AttackIntervalTime = initialAttackIntervalTime + UnityEngine.Random.Range(-initialAttackIntervalTime / 2, initialAttackIntervalTime / 2);
            currentAttackMethodDate.AttackMethodAction?.Invoke();
        }, null, delegate
        {
            return AllowAction && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
        }, null, null, defaultAttackTime);
    }

    #region JumpSmash
    /// <summary>
    /// 跳跃砸击_原地
    /// </summary>
    private void JumpSmashInPlaceAttackMethod()
    {
        UnityEngine.Debug.Log("原地跳跃砸击");

        // Only crossfades into the animator state over 0.25 s on layer 0; no damage object is
        // created here.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpSmashInPlace", 0.25f, 0);
    }

    /// <summary>
    /// 跳跃砸击
    /// </summary>
    private void JumpSmashAttackMethod()
    {
        UnityEngine.Debug.Log("跳跃砸击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpSmash", 0.25f, 0);
    }

    /// <summary>
    /// 创建跳跃预警音效
    /// </summary>
    public void CreateJumpSound()
    {
        // The warning sound is attached to the boss's own object, while the Smash sound below is
        // attached to the effect.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Jump", delegate (AudioSource audioSource)
        {
            audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建跳跃攻击特效
    /// </summary>
    public void CreateJumpAttackEffect()
    {
        // Casting to Vector2 drops z, so the effect spawns at z 0 under the boss; y then snaps to
        // the cached ground point when one exists.
        UnityEngine.Vector3 createPosition = (UnityEngine.Vector2)transform.position;

        if (!groundHitInfo.transform) GetGround(out groundHitInfo);
        if (groundHitInfo.transform) createPosition.y = groundHitInfo.point.y;

        // The effect's collider opens at event key 5, together with a camera shake, and closes at
        // key 15, so its 40-point hit only lands in that window.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_JumpAttack", this, createPosition, UnityEngine.Quaternion.identity, delegate (EffectController effectController)
        {
            //设置伤害
            effectController.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
            //绑定动作事件
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 5, delegate
                    {
                        BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new UnityEngine.Vector3(50, 50));

                        effectController.OpenClosedCollider(true);
                    } },
                { 15, delegate
                    {
                        effectController.OpenClosedCollider(false);
                    } }
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Smash", delegate (AudioSource audioSource)
            {
                audioSource.Play();
            }, true);
        }, false, true);
    }
    #endregion

    #region PatGround
    /// <summary>
    /// 拍地板
    /// </summary>
    private void PatGroundAttackMethod()
    {
        UnityEngine.Debug.Log("拍地板");

        // Passes the crossfade as a callback to MoveToCloseRangeAttack with the 7.5 close-attack
        // distance, rather than starting the slam where the boss stands.
        MoveToCloseRangeAttack(CloseAttackDistance, delegate
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.PatGround", 0.25f, 0);
        });
    }


    /// <summary>
    /// 创建拍地板音效
    /// </summary>
    public void CreatePatGroundSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "PatGround", delegate (AudioSource audioSource)
        {
            audioSource.Play();
        }, true);
    }
    /// <summary>
    /// 创建拍地板特效
    /// </summary>
    public void CreatePatGroundEffect()
    {
        // The prefab is picked by facing sign: right.x > 0 loads "_Right", otherwise "_Left". It
        // spawns at negative infinity and is moved onto the boss in the callback.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_PatGround_Attack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, UnityEngine.Quaternion.identity, delegate (EffectController ec_Attack)
        {
            AddBeHurtHideEffect(ec_Attack);
            // Parenting makes the slam effect follow the boss; its position is then set in world
            // space, flattened to z 0.
            ec_Attack.transform.SetParent(transform);
            ec_Attack.transform.position = (Vector2)transform.position;
            //设置伤害
            ec_Attack.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
            //绑定动作事件
            ec_Attack.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 5, delegate
                    {
                        BaseSingleManage<CameraManage>.Instance.Shake(0.3f, new UnityEngine.Vector3(35, 35));
                        
                        ec_Attack.OpenClosedCollider(true);

                        //创造地刺
                        int groundSpikeCount = 3;
                        float groundSpikeCountDown = 0.5f;
                        float intervalDistance = 7.5f;

                        // createPositionX is captured by the timer callback and advanced on each
                        // tick, which is how the spikes step outward.
                        float createPositionX = transform.position.x;
                        float createPositionY = transform.position.y;
                        if (!groundHitInfo.transform) GetGround(out groundHitInfo);
                        if (groundHitInfo.transform) createPositionY = groundHitInfo.point.y;

                        // Direction is copied once when the slam lands, so turning afterwards does
                        // not bend the line of spikes.
                        float direction = BodyDirection.right.x;
                        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "PatGroundCreateEffectGroundSpike", groundSpikeCountDown, groundSpikeCount, delegate
                        {
                            createPositionX += direction * intervalDistance;

                            UnityEngine.Vector3 createPosition = new UnityEngine.Vector3(createPositionX, createPositionY);
                            CreateGroundSpike(createPosition);
                        }, null, null, null, null, groundSpikeCountDown);
                    } },
                { 15, delegate
                    {
                        ec_Attack.OpenClosedCollider(false);
                    } }
            });
        }, false, true);
    }
    #endregion

    #region JumpSmashAround
    /// <summary>
    /// 环绕跳跃砸击
    /// </summary>
    private void JumpSmashAroundAttackMethod()
    {
        UnityEngine.Debug.Log("环绕跳跃砸击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpSmashAround", 0.25f, 0);
    }
    #endregion

    #region ElvesFlyRadiationShooting
    /// <summary>
    /// 精灵发散飞行射击
    /// </summary>
    private void ElvesFlyRadiationShootingAttackMethod()
    {
        UnityEngine.Debug.Log("精灵飞行发散射击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ElvesFlyRadiationShooting", 0.25f, 0);
    }

    /// <summary>
    /// 创建音效
    /// </summary>
    public void CreateElvesFlyRadiationShootingSound()
    {
    }
    /// <summary>
    /// 创建精灵发散流弹特效
    /// </summary>
    public void CreateElvesFlyRadiationShootingEffect()
    {
        if (!elvesFlowerStickTopPoint) return;

        // The spawn point is read once, so all volleys fire from where the stick top was at this
        // call, even if the boss moves.
        UnityEngine.Vector3 createPosition = (UnityEngine.Vector2)elvesFlowerStickTopPoint.position;

        float intervalTime = 0.4f;

        // Volley geometry: 360 / 30 gives 12 balls per volley, spaced 30° apart from a random
        // start angle; over 3 volleys that is 36 balls, each volley turned a further 10°.
        float startOffsetAngle = UnityEngine.Random.Range(0f, 360f);
        float intervalAngle = 30;
        int createCycle = 3;
        int singleCreateCount = Mathf.RoundToInt(360 / intervalAngle);

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesFlyRadiationShooting_ShootLooping";
        // The looping muzzle effect is parented to the stick top at zero local offset so it
        // follows that point, while the volleys use the fixed position above.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, delegate (EffectController ec_ShootLooping)
        {
            AddBeHurtHideEffect(ec_ShootLooping);
            ec_ShootLooping.transform.SetParent(elvesFlowerStickTopPoint);
            ec_ShootLooping.transform.localPosition = Vector3.zero;

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ElvesFlyRadiationShooting_Shooting", delegate (AudioSource audioSource)
            {
                audioSource.Play();
            }, true);

            // The timer is named "ElvesFlyRadiationShooting" so the stun check inside can stop it
            // by that name; the callback after the tick returns the looping effect to the pool if
            // it still exists.
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ElvesFlyRadiationShooting", intervalTime, createCycle, delegate
            {
                // A stun cancels the remaining volleys.
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "ElvesFlyRadiationShooting");
                    return;
                }

                //创建发射效果
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesFlyRadiationShooting_Shoot";
                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, BodyDirection.rotation, null, false, true);

                //创建发散效果
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesFlyRadiationShooting_Ball";
                for (int i = 0; i < singleCreateCount; i++)
                {
                    // The rotation is about the z axis. With a start of 100°, the first volley
                    // aims at 100°, 130°, … 430° and the second at 110°, 140°, and so on.
                    UnityEngine.Quaternion createQuaternion = UnityEngine.Quaternion.AngleAxis(startOffsetAngle + i * intervalAngle, UnityEngine.Vector3.forward);
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, createQuaternion, delegate (EffectController ec_Ball)
                    {
                        //设置伤害
                        ec_Ball.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);

                        ec_Ball.OpenClosedCollider(true);

                        // Each ball is pushed along its own rotated right axis with force 25, so
                        // the angles above become travel directions.
                        ec_Ball.AddForce(ec_Ball.transform.right * 25);

                        // Balls return to the pool on touching Ground- or ThroughGround-tagged
                        // colliders; other contacts leave them flying.
                        ec_Ball.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", delegate (Collider other)
                        {
                            if (other.CompareTag("Ground") || other.CompareTag("ThroughGround"))
                            {
                                ec_Ball.PushPool();
                            }

                            return;
                        });

                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Ball.gameObject, soundResourcesPrefabsPath + "ElvesFlyRadiationShooting_Ball", delegate (AudioSource audioSource)
                        {
                            audioSource.Play();
                        }, true);
                    });
                }

                startOffsetAngle += 10;
            }, delegate
            {
                if (ec_ShootLooping) ec_ShootLooping.PushPool();
            }, null, null, null, intervalTime);
        });
    }
    #endregion

    #region ElvesShooting
    /// <summary>
    /// 精灵射击
    /// </summary>
    private void ElvesShootingAttackMethod()
    {
        UnityEngine.Debug.Log("精灵射击");

        // Fighting sets currentAttackMethodDate before invoking this action; without it the
        // distance rule can't be read, so the attack ends at once.
        if (currentAttackMethodDate == null)
        {
            AttackEnd();
            return;
        }

        // Compares against the entry's |InsideDistance| (15): a target within 15 horizontally gets
        // the _Back variant and a farther one the plain variant, e.g. distance 9 plays _Back.
        float distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
        if (distance <= Mathf.Abs(currentAttackMethodDate.InsideDistance))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ElvesShooting.ElvesShooting_Back", 0.25f, 0);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ElvesShooting.ElvesShooting", 0.25f, 0);
        }
    }

    /// <summary>
    /// 创建精灵射击特效
    /// </summary>
    public void CreateElvesShootingEffect()
    {
        if (!elvesFlowerStickTopPoint) return;

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesShooting_Shoot";
        // Spawns at negative infinity and is then parented to the stick top at zero offset, so the
        // muzzle effect follows it.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, delegate (EffectController ec_Shoot)
        {
            AddBeHurtHideEffect(ec_Shoot);
            ec_Shoot.transform.SetParent(elvesFlowerStickTopPoint);
            ec_Shoot.transform.localPosition = Vector3.zero;

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Shoot.gameObject, soundResourcesPrefabsPath + "ElvesShooting_Shoot", delegate (AudioSource audioSource)
            {
                audioSource.Play();
            }, true);

            // At event key 45 a single aimed ball is fired from the stick top's position at that
            // moment.
            ec_Shoot.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 45, delegate
                    {
                        // effectPrefabPath is one captured variable shared by all the nested
                        // callbacks, so it is reassigned right before each CreateEffect that needs
                        // a different prefab.
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesShooting_Ball";
                        UnityEngine.Vector3 createPosition = (UnityEngine.Vector2)elvesFlowerStickTopPoint.position;

                        // The angle comes from ToolExpand.ClampAngle on the offset to the target's
                        // BodyDirection, measured against world right about the z axis with limits
                        // -360 and 360; AngleAxis turns it into the ball's rotation, whose right
                        // axis then drives the force.
                        UnityEngine.Quaternion createQuaternion = UnityEngine.Quaternion.AngleAxis(ToolExpand.ClampAngle(targetController.BodyDirection.position - createPosition, UnityEngine.Vector3.right, UnityEngine.Vector3.forward, -360, 360), UnityEngine.Vector3.forward);
                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, createQuaternion, delegate (EffectController ec_Ball)
                        {
                            //设置伤害
                            ec_Ball.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

                            ec_Ball.OpenClosedCollider(true);

                            // Force 50 is twice that of the radiation balls; this ball's sound is
                            // set to loop.
                            ec_Ball.AddForce(ec_Ball.transform.right * 50);

                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Ball.gameObject, soundResourcesPrefabsPath + "ElvesShooting_Ball", delegate (AudioSource audioSource)
                            {
                                audioSource.loop = true;
                                audioSource.Play();
                            }, true);

                            ec_Ball.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", delegate (Collider other)
                            {
                                if (other.CompareTag("Ground") || other.CompareTag("ThroughGround"))
                                {
                                    //创建爆炸效果
                                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesShooting_BallExplosion";
                                    // The explosion sits at the ball's x and on the top face of
                                    // the collider it struck (bounds.max.y), so it rests on the
                                    // surface instead of at the ball's centre.
                                    createPosition = new Vector3(ec_Ball.transform.position.x, other.bounds.max.y);

                                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, UnityEngine.Quaternion.identity, delegate (EffectController ec_BallExplosion)
                                    {
                                        //设置伤害
                                        ec_BallExplosion.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);

                                        // The explosion's collider is open from key 0 to key 10;
                                        // the ball itself is pooled right after the explosion is
                                        // requested.
                                        ec_BallExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                    {
                                        { 0, delegate
                                            {
                                                ec_BallExplosion.OpenClosedCollider(true);
                                            } },
                                        { 10, delegate
                                            {
                                                ec_BallExplosion.OpenClosedCollider(false);
                                            } },
                                    });

                                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_BallExplosion.gameObject, soundResourcesPrefabsPath + "ElvesShooting_BallExplosion", delegate (AudioSource audioSource)
                                        {
                                            audioSource.Play();
                                        }, true);
                                    });

                                    //回收发射球
                                    ec_Ball.PushPool();
                                }

                                return;
                            });
                        });
                    } },
            });
        });
    }
    #endregion

    #region NormalAttack
    /// <summary>
    /// 攻击
    /// </summary>
    private void NormalAttackMethod()
    {
        UnityEngine.Debug.Log("普通攻击");

        // Like PatGround, it walks into the 7.5 close-attack range first and crossfades in the
        // callback.
        MoveToCloseRangeAttack(CloseAttackDistance, delegate
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttack", 0.25f, 0);
        });
    }
    /// <summary>
    /// 创建普通攻击特效
    /// </summary>
    public void CreateNormalAttackEffect()
    {
        // Same right/left prefab pick and parenting as the ground slam; its collider window runs
        // from key 3 to key 15 for 40 damage at map 1.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, UnityEngine.Quaternion.identity, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            //设置伤害
            effectController.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
            //绑定动作事件
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 3, delegate
                    {
                        effectController.OpenClosedCollider(true);
                    } },
                { 15, delegate
                    {
                        effectController.OpenClosedCollider(false);
                    } }
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "NormalAttack", delegate (AudioSource audioSource)
            {
                audioSource.Play();
            }, true);
        }, false, true);
    }
    #endregion

    #region ElvesCastMagicGroundStab
    /// <summary>
    /// Rebind resets the animator before the Direction parameter is set. RoundToInt turns the
    /// facing into a whole number, e.g. right.x 1 gives 1 and -1 gives -1.
    /// </summary>
    public void ElvesCastMagicGroundStabAttackMethod()
    {
        UnityEngine.Debug.Log("精灵施法地刺");

        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", UnityEngine.Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ElvesCastMagicGroundStab", 0.25f, 0);
    }

    /// <summary>
    /// 创建精灵施法地刺起始特效
    /// </summary>
    public void CreateElvesCastMagicGroundStabStartEffect()
    {
        // Parented at zero local offset so the cast effect stays on the boss while the sound plays
        // from it.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ElvesCastMagicGroundStab_Start", this, Vector3.negativeInfinity, BodyDirection.rotation, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "ElvesCastMagicGroundStab_CastMagic", delegate (AudioSource audioSource)
            {
                audioSource.Play();
            }, true);
        }, false, true);
    }
    /// <summary>
    /// 创建精灵施法地刺特效
    /// </summary>
    public void CreateElvesCastMagicGroundStabEffect()
    {
        if (!targetController) return;

        int createCount = 4;
        // The four warnings start at the camera's x shifted left by 5 × an int from 0 to 4 (the
        // int overload of Random.Range excludes the max), so 0 to 20 units, at the boss's height
        // snapped to the ground.
        UnityEngine.Vector3 createPosition = new UnityEngine.Vector3(BaseSingleManage<CameraManage>.Instance.CameraTransform.position.x, transform.position.y) + UnityEngine.Vector3.left * 5 * UnityEngine.Random.Range(0, 5);
        if (!groundHitInfo.transform) GetGround(out groundHitInfo);
        if (groundHitInfo.transform) createPosition.y = groundHitInfo.point.y;

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ElvesCastMagicGroundStab_AttackWarning";
        for (int i = 0; i < createCount; i++)
        {
            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, UnityEngine.Quaternion.identity, delegate (EffectController ec_AttackWarning)
            {
                ec_AttackWarning.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 50, delegate
                    {
                        CreateGroundSpike((UnityEngine.Vector2)ec_AttackWarning.transform.position);
                        ec_AttackWarning.PushPool();
                    } }
            });
            });

            // Each next warning moves right by 5 × 2, 3 or 4, so 10 to 20 units. With camera x 100
            // and a first roll of 2, warnings land at 90, then for rolls 3, 2 and 4 at 105, 115
            // and 135.
            createPosition.x += 5 * UnityEngine.Random.Range(2, 5);
        }
    }

    /// <summary>
    /// 创建地刺特效
    /// </summary>
    /// <param name="createPosition"></param>
    private void CreateGroundSpike(UnityEngine.Vector3 createPosition)
    {
        // Shared by the ground slam and the cast-magic warnings; each spike deals 30 at map 1,
        // opens its collider from key 5 to key 20 and plays its own sound.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_GroundSpike", this, createPosition, UnityEngine.Quaternion.identity, delegate (EffectController ec_GroundSpike)
        {
            //设置伤害
            ec_GroundSpike.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
            //绑定动作事件
            ec_GroundSpike.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 5, delegate
                    {
                        ec_GroundSpike.OpenClosedCollider(true);
                    } },
                { 20, delegate
                    {
                        ec_GroundSpike.OpenClosedCollider(false);
                    } }
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_GroundSpike.gameObject, soundResourcesPrefabsPath + "GroundSpike", delegate (AudioSource audioSource)
            {
                audioSource.Play();
            }, true);
        });
    }
    #endregion
}
