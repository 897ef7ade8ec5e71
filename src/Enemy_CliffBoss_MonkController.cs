/*
 * Runs a boss that stays in place and fights in two phases. Initialisation sets its stats,
 * registers seven attack patterns, spawns shield stones at child markers named ShieldStonePoint,
 * and starts two damage effects that orbit the body. Fighting runs a countdown that draws a random
 * pattern. Draws that repeat the last pattern or fail range or wall checks are redrawn, and the
 * chosen pattern starts its animation. The public Create... methods then spawn the projectiles,
 * reading state such as the AttackIndex animator float. At half HP the boss sets IsAvoidBeHurt and
 * the stones raise shields. Death events from the stones clear that flag once every stone in
 * shieldStoneControllerList is dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy_CliffBoss_MonkController : EnemyBossController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // Every effect, stone and sound path in this class is built by appending a name to
        // loadResourcesPrefabsPath or soundResourcesPrefabsPath, so those two need their trailing
        // slash.
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Cliff_Monk/BossPrefab/Cliff_Boss_Monk";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Boss_Monk/";
        soundResourcesPrefabsPath = "Enemy/Cliff/Boss_Monk/";
        EnemyName = "感染体雷霆和尚";
        FightingMoveSpeed = Speed;
        // The draw falls between 0.5 and 1, and defaultAttackTime below is derived from it.
        AttackIntervalTime = Random.Range(0.5f, 1f);
        // With AtMapIndex 2, every (AtMapIndex - 1) factor in this class equals 1, so each random
        // HP bonus and hurt-value bonus applies exactly once.
        AtMapIndex = 2;
        nextGameScene = GameSceneEnum.城堡;
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/ThunderSpear/Item_SceneIcon_ThunderSpear";
        var maxHP = 1500f;
        // MaxHP = 1500 + 1500 × a draw between randomAdditionalHPMin and randomAdditionalHPMax.
        // For example, a draw of 0.2 gives 1800.
        CharacterData = new CharacterDataClass
        {
            MaxHP = maxHP + (AtMapIndex - 1) * maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
            AttackPower = 10f,
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
            CritProbability = 50f,
            MaxToughness = 400f,
            RestoreToughnessTime = 20f,
            RestoreToughnessValue = 50f,
            BeHurtLevel = 4f
        };
        // HP and toughness start full and are set before base.InitCharacterController receives the
        // save data.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;
        isRandomBodyDirection = false;
        // The boss neither moves nor gets a random facing; this matches the empty collision
        // handlers and the no-op ChangeBodyRotation further down.
        IsNotMovePosition = true;
        base.InitCharacterController(characterSaveFileData);

        // Probes for ground within 100 units and stores the hit in groundHitInfo.
        GetGround(out groundHitInfo, default, default(Vector3), 100f);

        // For an interval of 0.8 this gives 0.3. It is passed as defaultTime to the attack
        // countdown, and Fighting resets it to 0 once an attack starts.
        defaultAttackTime = Mathf.Max(0f, AttackIntervalTime - 0.5f);

        // Only NormalAttack (15) and MultipleLasers (50) carry an InsideDistance. The other five
        // have zero distances, so Fighting checks them only for repetition.
        attackMethods = new WeaponAttackMethod();
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = NormalAttackAttackMethod, InsideDistance = 15f });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = ObliqueThunderAttackAttackMethod });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = VerticalThunderAttackAttackMethod });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = MultipleLasersAttackMethod, InsideDistance = 50f });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = SpiralBallShootingAttackMethod });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = HorizontalFallingSwordAttackMethod });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = ShieldStonePopcornBallShootingAttackMethod });

        // This receives every 角色死亡 event, and ShieldStoneDeath filters for stones; OnDestroy
        // removes the listener again.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, ShieldStoneDeath);

        var shieldStonePointList = ToolExpand.FindAllTransformByName(transform, "ShieldStonePoint");
        if (shieldStonePointList != null
            && shieldStonePointList.Count > 0)
        {
            if (shieldStoneControllerList == null)
            {
                shieldStoneControllerList = new List<Enemy_CliffBoss_MonkShieldStoneController>();
            }
            // Clearing the list keeps stones from an earlier initialisation from piling up.
            shieldStoneControllerList.Clear();
            foreach (var item in shieldStonePointList)
            {
                if (!item) continue;
                // One pooled stone is fetched per marker. It enters the list only inside the
                // callback, and only if the object carries the stone controller.
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>(loadResourcesPrefabsPath + "ShieldStone", item.position, go =>
                {
                    if (!go) return;
                    Enemy_CliffBoss_MonkShieldStoneController shieldStoneController = go.GetComponent<Enemy_CliffBoss_MonkShieldStoneController>();
                    if (!shieldStoneController) return;
                    shieldStoneController.InitCharacterController();
                    // Stones begin with their collider closed; ShieldMode later opens their
                    // shields.
                    shieldStoneController.OpenCloseCollider(false);
                    shieldStoneControllerList.Add(shieldStoneController);
                    go.transform.position = item.position;
                    go.SetActive(true);
                });
            }
        }

        var passiveSkillPrefabsPath = loadResourcesPrefabsPath + "Effect_PassiveSkill_Black";
        var passiveSkillDistance = 7.5f;
        var passiveSkillDirection = Vector3.right;
        // Two passes: the first places the black effect 7.5 units right of BodyDirection, and the
        // second places the white one 7.5 units left.
        for (int i = 0; i < 2; i++)
        {
            var passiveSkillPosition = (Vector2)BodyDirection.position + (Vector2)passiveSkillDirection * passiveSkillDistance;
            ToolExpand.CreateEffect(passiveSkillPrefabsPath, this, passiveSkillPosition, Quaternion.identity, effectController =>
            {
                effectController.SetAllowExistTime(-1f);
                // Hurt value is 30 + 30 × AdditionalAttackPowerPercentage; a percentage of 0.5
                // gives 45.
                effectController.SetHurtValue(30f + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
                effectController.OpenClosedCollider(true, true);
                effectController.SetUpdateCallBack(() =>
                {
                    // Each frame the effect orbits the current body position at 50 degrees per
                    // second times objectTimeScale, about 7.2 seconds per full turn at scale 1.
                    effectController.transform.RotateAround((Vector2)BodyDirection.position, Vector3.forward, 50f * Time.deltaTime * objectTimeScale);
                });
            });
            // The path and side change only after the first effect, so the second pass uses white
            // and the left side.
            passiveSkillPrefabsPath = loadResourcesPrefabsPath + "Effect_PassiveSkill_White";
            passiveSkillDirection = Vector3.left;
        }
    }

    /// <summary>
    /// Each call first checks the target and the phase, then arms the named Attack countdown. When
    /// the countdown fires it picks and starts one pattern.
    /// </summary>
    protected override void Fighting()
    {
        if (!targetController || !AllowAction) return;
        // A dead target is dropped and the boss returns to idle before any attack logic runs.
        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle();
            return;
        }
        // The stage guard makes this run once. With MaxHP 1800 it triggers at 900 HP or below.
        if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.5f)
        {
            // A fresh base interval is drawn, and the per-attack jitter further down is computed
            // from initialAttackIntervalTime.
            AttackIntervalTime = Random.Range(0.5f, 1f);
            initialAttackIntervalTime = AttackIntervalTime;
            stage = 2;
            ShieldMode();
        }

        // No new countdown is armed while an attack is in progress; isAttacking is set when a
        // pattern starts.
        if (isAttacking) return;

        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0) return;
        // The last lambda gates the countdown: AllowAction must hold, the animation must not be 受伤
        // or 死亡, and the 晕眩 status must be absent.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, TimeCountdownName.Attack.ToString(), AttackIntervalTime, 0, () =>
        {
            if (!AllowAction) return;
            var currentMethodDate = RandomWeaponAttackMethod(attackMethods);
            // The counter is decremented before it is tested, so at most 24 redraws happen before
            // the loop gives up.
            int reinitializationCount = 25;
            // The loop is entered for any draw with a distance limit or any draw that clashes with
            // the previous pattern; other draws are accepted at once.
            while (currentMethodDate.InsideDistance != 0
                || currentMethodDate.OutsideDistance != 0
                || lastAttackMethodDate != null
                    && (lastAttackMethodDate.Equals(currentMethodDate)
                        || lastAttackMethodDate.IsNotAllowContinuous && currentMethodDate.IsNotAllowContinuous))
            {
                reinitializationCount--;
                if (reinitializationCount <= 0) break;
                // A draw equal to the last one, or two patterns in a row that both forbid
                // continuation, are redrawn before any distance check.
                if (lastAttackMethodDate != null
                    && (lastAttackMethodDate.Equals(currentMethodDate)
                        || lastAttackMethodDate.IsNotAllowContinuous && currentMethodDate.IsNotAllowContinuous))
                {
                    currentMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }
                // xDistance is absolute. yDistance is signed and positive when the boss is above
                // the target.
                var xDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
                var yDistance = transform.position.y - targetController.transform.position.y;
                // A negative InsideDistance means a ray is cast backwards along
                // -BodyDirection.right for its absolute length, and the draw is rejected if a
                // Wall-tagged SceneObjectLayer object is hit.
                if (currentMethodDate.InsideDistance < 0)
				{
					if (Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit wallHit, Mathf.Abs(currentMethodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer"))
					    && wallHit.transform.CompareTag("Wall"))
					{
						currentMethodDate = RandomWeaponAttackMethod(attackMethods);
						continue;
					}
                }
                else if (currentMethodDate.InsideDistance > 0)
                {
                    // For NormalAttack (15), a target 20 units away horizontally, or the boss 3 or
                    // more units above it, causes a redraw.
                    if (xDistance > currentMethodDate.InsideDistance || yDistance >= 3f)
                    {
                        currentMethodDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }
                }
                // A positive OutsideDistance rejects targets that are horizontally closer than it.
                if (currentMethodDate.OutsideDistance > 0 && xDistance < currentMethodDate.OutsideDistance)
                {
                    currentMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }
                // The draw passed every check.
                break;
            }
            // If the counter ran out, the last draw is used even if it failed a check.
            currentAttackMethodDate = currentMethodDate;
            // The choice is recorded here so the next pick can avoid repeating it.
            lastAttackMethodDate = currentAttackMethodDate;
            if (currentAttackMethodDate == null) return;
            isAttacking = true;
            // Turning, force direction and animation breaking are locked for the attack.
            isAllowChangeDirection = false;
            noForceDirection = 0;
            allowBreakAnimation = false;
            defaultAttackTime = 0f;
            // The next wait varies by up to half the base interval either way; a base of 0.8 gives
            // anywhere from 0.4 up to 1.2.
            AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2), initialAttackIntervalTime / 2);
            currentAttackMethodDate.AttackMethodAction ?.Invoke();
        }, null, () => AllowAction
                        && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡)
                        && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩), defaultTime: defaultAttackTime);
    }

    /// <summary>
    /// The collision callbacks are empty so the base handlers do not run for this boss.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision) { }

    protected override void OnCollisionStay(Collision collision) { }

    protected override void OnCollisionExit(Collision collision) { }

    protected override void OnTriggerEnter(Collider other)
	{
        // On trigger entry the boss is snapped against ground or wall using its own collider.
        SetTransformOnGroundWall(other, characterCollider);
    }

    protected override void OnTriggerStay(Collider other)
    {
        // Anything staying inside the trigger is pushed away with strength 1.5.
        RepelOther(other, 1.5f);
    }

    protected override void OnTriggerExit(Collider other) { }

    /// <summary>
    /// Rotation requests are ignored, so the body keeps its orientation.
    /// </summary>
    public override void ChangeBodyRotation(bool isChange = false, bool needDOTween = true) { }

    #region NormalAttack
    /// <summary>
    /// The ...AttackMethod functions only start an animation; the matching Create... methods spawn
    /// the damaging effects.
    /// </summary>
    private void NormalAttackAttackMethod()
    {
	    Debug.Log("普通攻击");
	    CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttack", 0.25f, 0, 0f);
    }

    /// <summary>
    /// 创建普通攻击特效
    /// </summary>
    public void CreateNormalAttackEffect()
    {
        // The swords sit 7.5 above the boss at x offsets -5, 5, -10, 10, -15, 15, alternating
        // between -135 and -45 degrees.
        var createCount = 6;
        var xMaxDistance = -5f;
        var xDistance = xMaxDistance;
        var angle = 90f;
        var createPosition = (Vector2)(transform.position + Vector3.up * 7.5f);
        var rotation = Quaternion.AngleAxis(-135f, Vector3.forward);
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_NormalAttack_Sword";
        for (int i = 0; i < createCount; i++)
        {
	        var position = createPosition + Vector2.right * xDistance;
	        ToolExpand.CreateEffect(effectPreabsPath, this, position, rotation, effectController =>
	        {
		        // Damage, collider and a push of 25 along the sword's facing are applied only when
		        // event 50 fires, so the sword is harmless until then.
		        effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
		        {
			        [50] = () =>
			        {
				        effectController.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
				        effectController.OpenClosedCollider(true, true);
				        effectController.AddForce(effectController.transform.right * 25f);
			        }
		        });
	        });
	        // Each step turns the rotation by ±90 and mirrors xDistance. After odd steps it also
	        // moves 5 further out, producing the offset pattern above.
	        rotation *= Quaternion.AngleAxis(angle, Vector3.forward);
	        angle = -angle;
	        xDistance = -xDistance;
	        if (i % 2 != 0)
	        {
		        xDistance += xMaxDistance;
	        }
        }

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "NormalAttack", audioSource =>
        {
	        audioSource.Play();
        }, true);
    }
    #endregion

    #region ObliqueThunderAttack
    private void ObliqueThunderAttackAttackMethod()
    {
        Debug.Log("斜雷击");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ObliqueThunderAttack", 0.25f, 0, 0f);
    }

    /// <summary>
    /// 创建斜雷击开始特效
    /// </summary>
    public void CreateObliqueThunderAttackStartEffect()
    {
        // The start effect is parented to the boss at its origin so that it follows the body.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ObliqueThunderAttackStart", this, transform.position, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
        });
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ObliqueThunderAttack", audioSource =>
        {
	        audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建斜雷击特效
    /// </summary>
    public void CreateObliqueThunderAttackEffect()
    {
        // Five bolts are spawned 0.75 seconds apart.
        int createCount = 5;
        float createInterval = 0.75f;
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_ThunderAttack";
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, nameof(CreateObliqueThunderAttackEffect), createInterval, createCount, () =>
        {
            // Being stunned stops the remaining bolts.
            if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
            {
	            ToolExpand.TimeExpand.StopCountdownTiming(this, nameof(CreateObliqueThunderAttackEffect));
	            return;
            }
            // Each bolt spawns 7 above the body, points up, and is pushed up at 25.
            var position = (Vector2)(BodyDirection.position + Vector3.up * 7f);
            ToolExpand.CreateEffect(effectPreabsPath, this, position, Quaternion.Euler(0f, 0f, 90f), effectController =>
            {
	            effectController.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
	            effectController.OpenClosedCollider(true, true);
	            effectController.AddForce(effectController.transform.right * 25f);
	            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
	            {
		            [50] = () =>
		            {
			            if (!targetController) return;
			            // At event 50 the bolt is stopped and relaunched from above the camera top
			            // toward the target.
			            effectController.rb.velocity = Vector3.zero;
			            var createXDistance = Random.Range(BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x);
			            // The integer Random.Range excludes its upper bound, so the offset runs
			            // from -10 to 10.
			            var createOffsetDistance = Random.Range(-10, 11);
			            // An offset that leaves the camera range is mirrored. With range 0..40, x
			            // 38 and offset 5, the result is 38 - 5 = 33.
			            if (createXDistance + createOffsetDistance < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x
			                || createXDistance + createOffsetDistance > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x)
			            {
				            createOffsetDistance = -createOffsetDistance;
			            }
			            var createPosition = new Vector2(createXDistance + createOffsetDistance, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + 10f);
			            // The rotation is the angle from Vector3.right to the vector pointing at
			            // the target, so the push of 25 heads toward it.
			            var rotation = Quaternion.AngleAxis(ToolExpand.ClampAngle((Vector2)targetController.transform.position - createPosition, Vector3.right, Vector3.forward), Vector3.forward);
			            effectController.transform.position = createPosition;
			            effectController.transform.rotation = rotation;
			            effectController.AddForce(effectController.transform.right * 25f);
		            }
	            });
            });
        }, defaultTime: createInterval);
    }
    #endregion

    #region VerticalThunderAttack
    private void VerticalThunderAttackAttackMethod()
    {
        Debug.Log("竖直雷击");
        CharacterAnimator.Play("Base Layer.VerticalThunderAttack", 0, 0f);
    }

    /// <summary>
    /// 创建竖直雷击声音
    /// </summary>
    public void CreateVerticalThunderAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "VerticalThunderAttack", audioSource =>
        {
            audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建竖直雷击特效
    /// </summary>
    public void CreateVerticalThunderAttackEffect()
    {
        // With 10 bolts 5 apart, the start is 25 left of the boss, just below the camera top.
        var createCount = 10;
        var xDistanceInterval = 5f;
        var createPosition = new Vector2(transform.position.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y - 2f)
            + Vector2.left * xDistanceInterval * (createCount / 2);
        var rotation = Quaternion.AngleAxis(-90f, Vector3.forward);
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_ThunderAttack";
        for (int i = 0; i < createCount; i++)
        {
            // The extra step at the halfway point skips the boss's own x. Bolts land at offsets
            // -25 to -5 and 5 to 25, point down, and are pushed at 35 on event 50.
            if (i == createCount / 2)
            {
                createPosition += Vector2.right * xDistanceInterval;
            }
            ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, rotation, effectController =>
            {
	            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
	            {
		            [50] = () =>
		            {
			            effectController.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
			            effectController.OpenClosedCollider(true, true);
			            effectController.AddForce(effectController.transform.right * 35f);
		            }
	            });
            });
	        createPosition += Vector2.right * xDistanceInterval;
        }
    }
    #endregion

    #region SpiralBallShooting
    private void SpiralBallShootingAttackMethod() 
    {
        Debug.Log("螺旋球射击");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SpiralBallShooting", 0.25f, 0, 0f);
    }

    /// <summary>
    /// 创建螺旋球射击开始特效
    /// </summary>
    public void CreateSpiralBallShootingStartEffect()
    {
        // The spawn point is irrelevant because the effect is then parented and zeroed to the
        // boss; it lasts 10 seconds.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SpiralBallShootingStart", this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.SetAllowExistTime(10f);
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        });
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SpiralBallShooting", audioSource =>
        {
            audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建螺旋球射击特效
    /// </summary>
    public void CreateSpiralBallShootingEffect()
    {
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_SpiralBallShooting_Ball";
        float createInterval = 0.2f;
        float intervalAngle = 36f;
        float startAngle = Random.Range(0f, 360f);
        // round(360 / 36) × 2 = 20 balls at 0.2 second intervals, covering two full turns in 4
        // seconds.
        int createCount = Mathf.RoundToInt(360f / intervalAngle) * 2;
        int hadCreateCount = 0;
        // The origin is captured once, so the spiral stays where it began even if the body moves.
        Vector3 createPosition = BodyDirection.position;
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, TimeCountdownName.SpiralBallShooting.ToString(), createInterval, createCount, () =>
        {
	        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
	        {
		        ToolExpand.TimeExpand.StopCountdownTiming(this, TimeCountdownName.SpiralBallShooting.ToString());
		        return;
	        }
	        // Each ball turns a further 36 degrees from a random starting angle.
	        var rotation = Quaternion.AngleAxis(startAngle + hadCreateCount * intervalAngle, Vector3.forward);
            ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, rotation, effectController =>
            {
	            effectController.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
	            effectController.OpenClosedCollider(true, true);
	            effectController.AddForce(effectController.transform.right * 25f);
            });
            hadCreateCount++;
        }, defaultTime: createInterval);
    }
    #endregion

    #region ShieldStonePopcornBallShooting
    private void ShieldStonePopcornBallShootingAttackMethod()
    {
        Debug.Log("护盾石爆米花射击");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ShieldStonePopcornBallShooting", 0.25f, 0, 0f);
    }

    /// <summary>
    /// 创建护盾石爆米花射击特效
    /// </summary>
    public void CreateShieldStonePopcornBallShootingEffect()
    {
        int createCount = 2;
        var createInterval = 0.25f;
        // Picks come from a copy, so removing them does not change shieldStoneControllerList.
        List<Enemy_CliffBoss_MonkShieldStoneController> controllerList = new List<Enemy_CliffBoss_MonkShieldStoneController>();
        controllerList.AddRange(shieldStoneControllerList);
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, TimeCountdownName.ShieldStonePopcornBallShooting.ToString(), createInterval, createCount, () =>
        {
            // Two ticks 0.25 seconds apart each choose a random stone still in the copy. A stone
            // removed from the copy cannot be chosen twice; a destroyed entry skips its tick and
            // is not removed.
            Enemy_CliffBoss_MonkShieldStoneController shieldStoneController = controllerList[Random.Range(0, controllerList.Count)];
            if (!shieldStoneController) return;
            controllerList.Remove(shieldStoneController);
            shieldStoneController.CreatePopcornBallShootingEffect(this);
        }, defaultTime: createInterval);
    }
    #endregion

    #region MultipleLasers
    private void MultipleLasersAttackMethod()
    {
        Debug.Log("多重激光");
        CharacterAnimator.Play("Base Layer.MultipleLasers", 0, 0f);
    }

    /// <summary>
    /// 创建多重激光声音
    /// </summary>
    public void CreateMultipleLasersSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "MultipleLasers", audioSource =>
        {
                audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建多重激光特效
    /// </summary>
    public void CreateMultipleLasersEffect()
    {
        // The ray effect is created at the body position with hurt value 40 + 40 ×
        // AdditionalAttackPowerPercentage.
        var createPosition = (Vector2)BodyDirection.position;

        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_MultipleLasers_Ray", this, createPosition, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.SetHurtValue(40f + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
            // The collider is live only between event 53 and event 90.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
            {
                [53] = () =>
                {
                    effectController.OpenClosedCollider(true, true);
                },
                [90] = () =>
                {
                    effectController.OpenClosedCollider(false, true);
                }
            });
        }); 
    }
    #endregion

    #region HorizontalFallingSword
    private void HorizontalFallingSwordAttackMethod()
    {
        Debug.Log("横向落剑");
        // A 50% draw stores 1 or -1 in AttackIndex, which CreateHorizontalFallingSwordEffect reads
        // to choose its side.
        CharacterAnimator.SetFloat("AttackIndex", ToolExpand.RandomProbability(50f) ? 1 : -1);
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.HorizontalFallingSword", 0.25f, 0, 0f);
    }

    public void CreateHorizontalFallingSwordEffect()
    {
        // An AttackIndex of 1 selects the _Right start effect; anything else selects _Left.
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_HorizontalFallingSwordAttackStart" + (CharacterAnimator.GetFloat("AttackIndex") == 1 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(effectPreabsPath, this, transform.position, Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
	        effectController.transform.SetParent(transform);
	        effectController.transform.localPosition = Vector3.zero;
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "HorizontalFallingSword_Start", audioSource =>
            {
                audioSource.Play();
            }, true);
        });

        // Right side: swords start 5 inside the right limit and face 180 degrees, so they fly
        // left. The base y is 7.75 below the body.
        effectPreabsPath = loadResourcesPrefabsPath + "Effect_FallingSword";
        float createInterval = 1.5f;
        float intervalDistance = 13.5f;
		float startDistance = 0;
		float createXDistance = BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x - 5f;
		float createYDistance = BodyDirection.position.y - intervalDistance / 2 - 1f;
		Quaternion rotation = Quaternion.AngleAxis(180f, Vector3.forward);
        int createCount = 4;
        int singleCreateCount = 2;
        int additionalCount = 1;
		// Left side: swords start 5 inside the left limit and fly right, opening with three swords
		// shifted down by 6.75.
		if (CharacterAnimator.GetFloat("AttackIndex") == -1)
        {
			createXDistance = BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x + 5f;
			rotation = Quaternion.identity;
			singleCreateCount = 3;
            additionalCount = -additionalCount;
            startDistance = -(intervalDistance / 2f);
        }

        Vector3 createPosition = new Vector3(createXDistance, createYDistance);

        // Four waves are spawned 1.5 seconds apart; being stunned ends the sequence.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, nameof(CreateHorizontalFallingSwordEffect), createInterval, createCount, () =>
        {
            if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
            {
	            ToolExpand.TimeExpand.StopCountdownTiming(this, nameof(CreateHorizontalFallingSwordEffect));
	            return;
            }

            float offsetDistance = startDistance;

            for (int i = 0; i < singleCreateCount; i++)
            {
                ToolExpand.CreateEffect(effectPreabsPath, this, createPosition + Vector3.up * offsetDistance, rotation, effectController =>
                {
	                // Damage 30 + 30 × AdditionalAttackPowerPercentage. The collider, the push of
	                // 40 and the sound all start at event 75.
	                effectController.SetHurtValue(30f + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
	                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
	                {
		                [75] = () =>
		                {
			                effectController.OpenClosedCollider(true, true);
			                effectController.AddForce(effectController.transform.right * 40f);
			                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "HorizontalFallingSword_Sword", audioSource =>
			                {
				                audioSource.Play();
			                }, true);
		                }
	                });
                });
                offsetDistance += intervalDistance;
            }
            // Waves alternate between 2 swords at offsets 0 and 13.5 and 3 swords at -6.75, 6.75
            // and 20.25. Each wave's swords fill the gaps of the previous wave.
            singleCreateCount += additionalCount;
            additionalCount = -additionalCount;
            startDistance = -(startDistance + intervalDistance / 2f);
        }, defaultTime: createInterval);
    }
    #endregion

    /// <summary>
    /// 召唤怪物
    /// </summary>
    private void SummonMonsters(List<Transform> positionList, string prefabPath)
    {
        // A null or empty list or an empty path spawns nothing.
        if (positionList == null || positionList.Count <= 0 || string.IsNullOrEmpty(prefabPath)) return;
        foreach (var position in positionList)
        {
            if (!position) continue;
            // For each marker, a pooled enemy is initialised, turned toward targetController and
            // then activated.
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(prefabPath, position.position, go =>
            {
                if (!go) return;
                EnemyController enemyController = go.GetComponent<EnemyController>();
                if (!enemyController) return;
                enemyController.InitCharacterController();
                enemyController.FaceToTarget((Vector2)targetController.transform.position - (Vector2)enemyController.transform.position);
                go.SetActive(true);
            });
        }
    }

    #region ShieldMode
    /// <summary>
    /// Filled while initialising and emptied on Death. Both ShieldMode and ShieldStoneDeath iterate
    /// it.
    /// </summary>
    private List<Enemy_CliffBoss_MonkShieldStoneController> shieldStoneControllerList = new List<Enemy_CliffBoss_MonkShieldStoneController>();
    /// <summary>
    /// Entered once when phase two begins. It opens each stone's shield, cancels any running
    /// AvoidBeHurt countdown and then sets IsAvoidBeHurt; ShieldStoneDeath is what clears it.
    /// </summary>
    private void ShieldMode()
    {
        Debug.Log("护盾模式");
        if (shieldStoneControllerList != null && shieldStoneControllerList.Count > 0)
        { 
            foreach (var shieldStoneController in shieldStoneControllerList)
            {
                shieldStoneController.OpenCloseShieldStone(true);
            }
        }
        ToolExpand.TimeExpand.StopCountdownTiming(this, TimeCountdownName.AvoidBeHurt.ToString());
        IsAvoidBeHurt = true;
        CreateShieldEffect(transform);
    }
    private void CreateShieldEffect(Transform parent)
    {
        if (!parent) return;
        // The effect has an existence time of -1 and is parented to the zero position of the given
        // transform.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Shield", this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            effectController.SetAllowExistTime(-1f);
            // The fixed name is what CancelAdditionalEffectController searches for in
            // ShieldStoneDeath.
            effectController.transform.name = "Effect_Shield";
            effectController.transform.SetParent(parent);
            effectController.transform.localPosition = Vector3.zero;
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "ShieldMode", audioSource =>
            {
                audioSource.Play();
            }, true);
        });
    }

    /// <summary>
    /// Runs for every 角色死亡 event. Deaths of anything other than a stone are ignored.
    /// </summary>
    private void ShieldStoneDeath(CharacterController characterController)
    {
        if (shieldStoneControllerList == null || characterController is not Enemy_CliffBoss_MonkShieldStoneController) return;
        foreach (var shieldStoneController in shieldStoneControllerList)
        {
            // A single living stone ends the check, so the shield drops only after the last stone
            // dies. An empty list clears it immediately.
            if (!shieldStoneController.IsDeath) return;
        }
        IsAvoidBeHurt = false;
        // The boss becomes hurtable again and the effect named Effect_Shield is removed.
        CancelAdditionalEffectController(CharacterEffectStatusEnum.无, transform, "Effect_Shield");
    }
    #endregion

    /// <summary>
    /// Base death handling runs first. Then every tracked stone is hidden and the list is emptied.
    /// </summary>
    protected override void Death()
    {
        base.Death();
        if (shieldStoneControllerList != null)
        {
            foreach (var shieldStoneController in shieldStoneControllerList)
            {
                shieldStoneController.DeathHide();
            }
            shieldStoneControllerList.Clear();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the 角色死亡 listener added during initialisation.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色死亡, ShieldStoneDeath);
    }
}
