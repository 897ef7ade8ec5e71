/*
 * Drives a flying enemy that hovers on a sine wave, moves to a point near its target, then dashes
 * through the target while leaving fading afterimages. InitCharacterController rolls speeds, an
 * attack interval by AtMapIndex and the stats before the base setup runs. MoveToBodyDirection
 * starts a "MoveToTarget" countdown toward a point beside the target. ReadyAttackTiming stops that
 * countdown once the target is within AttackDistance horizontally. PlayAttackAnimation stores the
 * dash direction and end point that AttackingToTarget later reads. AttackEnd and DizzyEnd clear
 * targetPosition and movingToTarget so a fresh approach starts, and ground triggers matter only
 * once the bird is dead.
 */
using DG.Tweening;
using UnityEngine;

#region 普适-飞鸟
/// <summary>
/// 普适-飞鸟
/// </summary>
public class Enemy_UniversalBirdController : EnemyController
{
    #region 初始化
    /// <summary>
    /// The resource prefab path is replaced only when GameManage exists and has a non-empty scene
    /// name; otherwise it keeps its prior value.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        if (BaseSingleManage<GameManage>.IsExistInstance
            && !string.IsNullOrEmpty(BaseSingleManage<GameManage>.Instance.CurrentGameSceneName))
        {
            var sceneName = BaseSingleManage<GameManage>.Instance.CurrentGameSceneName;
            // For a scene named S this gives "Prefabs/RandomMap/S/EnemyPrefabs/S_Bird".
            ResourcePrefabPath = "Prefabs/RandomMap/" + sceneName + "/EnemyPrefabs/" + sceneName + "_Bird";
        }
        loadResourcesPrefabsPath = "Prefabs/Enemy/Universal/Bird/";
        soundResourcesPrefabsPath = "Enemy/Universal/Bird/";

        // Speed falls in 5.5 to 6.5 and FightingMoveSpeed in 9.5 to 10.5, so birds in one group
        // move slightly apart.
        Speed = 6 + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 10 + UnityEngine.Random.Range(-0.5f, 0.5f);

        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1);
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);

        beHurtToDizzyThreshold = 0.3f;

        SearchAngleMin = -60;

        noBeAttackForce = true;

        // Higher map pairs give shorter intervals; an AtMapIndex outside 1 to 6 matches no case
        // and leaves AttackIntervalTime as it was.
        switch (AtMapIndex)
        {
            case 1:
            case 2:
                AttackIntervalTime = UnityEngine.Random.Range(1.25f, 1.75f);
                break;
            case 3:
            case 4:
                AttackIntervalTime = UnityEngine.Random.Range(1, 1.5f);
                break;
            case 5:
            case 6:
                AttackIntervalTime = UnityEngine.Random.Range(1, 1.25f);
                break;
        }

        // A save restores the stored stats and then toughness; without one, fresh stats are rolled
        // below.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // MaxHP grows per map past the first, e.g. AtMapIndex 3 with a roll of 0.5 gives 60 +
            // 2 × 60 × 0.5 = 120.
            var maxHP = 60;
            CharacterData = new CharacterDataClass
            {
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1,
            };
            // Attack scales the same way from the rolled percentage, e.g. AtMapIndex 3 with 0.2
            // gives 15 + 2 × 15 × 0.2 = 21.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // The base setup runs after CharacterData is assigned, so it sees the final stats.
        base.InitCharacterController(characterSaveFileData);
    }
    #endregion

    #region 待机行为
    protected override void IdleBehavior()
    {
        base.IdleBehavior();

        // Velocity is zeroed after the base idle logic so the bird holds its place in the air.
        rb.velocity = Vector3.zero;
    }
    #endregion

    #region 移动行为
    protected override void MoveBehavior()
    {
        base.MoveBehavior();

        // Frozen or dizzy birds stop and restart their bob phase from zero.
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩))
        {
            moveVelocityYAngle = 0;
            rb.velocity = Vector3.zero;

            return;
        }

        // The vertical speed is sin of the phase in degrees, with amplitude 1. The phase rises by
        // one per call, so a full bob takes 360 calls. The x speed is kept and z becomes 0.
        rb.velocity = new Vector3(rb.velocity.x, Mathf.Sin(moveVelocityYAngle * Mathf.Deg2Rad));
        moveVelocityYAngle++;
    }
    /// <summary>
    /// Bob phase in degrees, raised by MoveBehavior and reset while frozen or dizzy.
    /// </summary>
    float moveVelocityYAngle = 0;

    /// <summary>
    /// Negative infinity marks that no approach point is stored, so it never equals the target's
    /// position and a new approach can start.
    /// </summary>
    Vector3 targetPosition = Vector3.negativeInfinity;
    /// <summary>
    /// Set while a "MoveToTarget" countdown runs, so MoveToBodyDirection does not start a second
    /// one.
    /// </summary>
    bool movingToTarget = false;
    /// <summary>
    /// 向身体朝向移动
    /// </summary>
    protected override void MoveToBodyDirection()
    {
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩))
        {
            // Clearing the flag lets the next call plan a fresh approach. Velocity is kept during
            // an attack so the dash is not cut here.
            movingToTarget = false;

            if (!isAttacking)
            {
                rb.velocity = Vector3.zero;
            }

            return;
        }

        // 进入攻击状态时移动到攻击位置
        if (!movingToTarget && !isAttacking 
            && targetController && targetPosition != targetController.BodyDirection.position)
        {
            // An approach starts only when idle of moves and attacks and the target's body has
            // moved since the last stored point.
            movingToTarget = true;
            targetPosition = targetController.BodyDirection.position;

            ChangeBodyRotation(toMoveChangeBodyRotation);

            //去除可能存在的浮空状态
            if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run") && !CharacterAnimator.IsInTransition(0))
            {
                // Cross-fades to Run only when not already there or mid-transition, which clears a
                // leftover airborne pose.
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Run", 0.15f);
            }

            // 计算目标位置的方向
            float angle = UnityEngine.Random.Range(10f, 30f);
            // The first roll is 10 to 30 degrees above the right side. Half the time it is
            // mirrored to the left, e.g. 20 becomes 160.
            if (ToolExpand.RandomProbability(50))
            {
                angle = 180 - angle;
            }
            // The ray starts at the target's body and points along the chosen angle in the XY
            // plane.
            Ray ray = new(targetController.BodyDirection.position, Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right);
            RaycastHit hitInfo;
            // 射线检测期间-忽略地面和消失地面
            // 墙面
            for (int i = 100; i > 0 && Physics.Raycast(ray, out hitInfo, AttackDistance + 1, LayerMask.GetMask("SceneObjectLayer"))
                && hitInfo.transform && (hitInfo.transform.CompareTag("Wall") || hitInfo.transform.CompareTag("Ceiling")); i--)
            {
                // While a Wall or Ceiling lies within AttackDistance + 1 on that line, a new angle
                // is rolled, at most 100 times. After that the last angle is used as it stands.
                angle = UnityEngine.Random.Range(10f, 30f);
                if (ToolExpand.RandomProbability(50))
                {
                    angle = 180 - angle;
                }
                ray = new(targetController.BodyDirection.position, Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right);
            }

            // 计算目标位置
            Vector3 moveEndPosition = targetController.BodyDirection.position + Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right * (AttackDistance - 1);
            // The end point is AttackDistance − 1 from the target. This local moveDirection hides
            // the field of the same name. It is computed once, so the speed stays fixed for the
            // whole move.
            Vector3 moveDirection = ((Vector2)moveEndPosition - (Vector2)transform.position).normalized * FightingMoveSpeed * objectTimeScale;

			// 创建倒计时-直到目标位置
			ToolExpand.TimeExpand.StartCountdownTiming(this, this, "MoveToTarget", 0, -1
                , () =>
                {
                    // Reapplies the fixed velocity each tick. The condition lambda ends the move
                    // once the direction to the end point no longer agrees with moveDirection (dot
                    // ≤ 0, i.e. reached or passed), or the bird is frozen or dizzy.
                    rb.velocity = moveDirection;
                }
                , () =>
                {
                    // Clears the flag so a later call can approach again. Velocity is left alone
                    // if an attack has begun.
                    movingToTarget = false;

                    if (!isAttacking)
                    {
                        rb.velocity = Vector3.zero;
                    }
                }
                , null
                , () => { return Vector3.Dot(((Vector2)moveEndPosition - (Vector2)transform.position).normalized, moveDirection) <= 0 
                    || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩); }
                , null
                , 0
                , TimeEnum.deltaTime);
        }
    }

    /// <summary>
    /// 开始准备攻击计时
    /// </summary>
    protected override void ReadyAttackTiming()
    {
		// 创建倒计时-准备攻击直到目标在攻击范围内
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ReadyAttack", AttackIntervalTime, 0
            , () =>
            {
                // After AttackIntervalTime, and once the range check passes, the bird becomes
                // ready to attack unless it is already attacking.
                if (isAttacking)
                {
                    return;
                }

                isReadyAttack = true;
                // defaultAttackTime is passed as an argument when the countdown is created, so
                // this reset takes effect on the next ReadyAttackTiming call.
                defaultAttackTime = 0;

                // Stops the approach so its velocity updates do not fight the coming attack.
                ToolExpand.TimeExpand.StopCountdownTiming(this, "MoveToTarget");
            }
            , null
            , () =>
            {
                // Only horizontal distance counts. With no target, the bird's own x is used, so
                // the distance is 0 and the check passes.
                var targetPosX = transform.position.x;
                if (targetController)
                {
                    targetPosX = targetController.transform.position.x;
                }
                return Mathf.Abs(transform.position.x - targetPosX) <= AttackDistance;
            }, null
            , null
            , defaultAttackTime
            , TimeEnum.deltaTime);
    }

    /// <summary>
    /// Returns the nearest hit tagged Player. Scanning stops at an InteractiveItem that is nearer
    /// than any player, and null is returned for a null or empty array.
    /// </summary>
    protected override Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)
    {
        if (hitInfos != null && hitInfos.Length > 0)
        {
            var targetTransforms = new System.Collections.Generic.List<RaycastHit>();
            targetTransforms.AddRange(hitInfos);

            //按射线检测结果的距离进行排序-由小到大
            targetTransforms.Sort((a, b) =>
            {
                // Sorts ascending by distance so the nearest blocker or player is checked first.
                return (a.distance > b.distance) ? 1 : -1;
            });

            foreach (var targetTransform in targetTransforms)
            {
                if (targetTransform.transform)
                {
                    //首先判断目标是否可交互道具-如果是则停止检测
                    if (targetTransform.transform.tag == "InteractiveItem")
                    {
                        break;
                    }
                    //如果目标是玩家则返回玩家
                    if (targetTransform.transform.tag == "Player")
                    {
                        return targetTransform.transform;
                    }
                }
            }
        }
        return null;
    }
    #endregion

    #region 攻击行为
    /// <summary>
    /// The dash velocity, written by PlayAttackAnimation and read each tick by AttackingToTarget.
    /// </summary>
    Vector2 moveDirection;
    /// <summary>
    /// The target's body position taken at attack start. The dash aims at this fixed point and does
    /// not follow a target that moves.
    /// </summary>
    Vector2 attackEndPosition;
    /// <summary>
    /// Dereferences targetController, so a target must be set before this runs.
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackStart", 0.25f);

        attackEndPosition = targetController.BodyDirection.position;
        var closeHitPosition = BodyDirection.position;
        var direction = (attackEndPosition - (Vector2)closeHitPosition).normalized;

        // The dash is five times the fighting speed, e.g. 10 × 5 = 50 units per second at time
        // scale 1.
        moveDirection = direction * 5 * FightingMoveSpeed * objectTimeScale;
        // The dash's angle from the +X axis about Z, used to turn the warning effect to face along
        // the dash.
        var angle = ToolExpand.ClampAngle(moveDirection, Vector3.right, Vector3.forward, -360, 360, false);
        var rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackWarning", this, BodyDirection.position, rotation);
        //播放音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}Attack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        });
    }
    /// <summary>
    /// Needs PlayAttackAnimation to have set moveDirection and attackEndPosition. The dash runs
    /// until the dot product of the remaining offset with moveDirection turns negative, i.e. the
    /// bird has passed the stored point.
    /// </summary>
    public void AttackingToTarget()
    {
		// 创建倒计时-向目标点进攻
		ToolExpand.TimeExpand.StartCountdownTiming(this, this, "AttackingToTarget", 0, -1
            , () =>
            {
                //晕眩时停止移动
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    // Dizziness ends the dash at once and stops the bird.
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "AttackingToTarget");
                    rb.velocity = Vector3.zero;

                    return;
                }

                rb.velocity = moveDirection;
            }
            , () =>
            {
                // On finishing, the bird stops and plays AttackEnd if still attacking. The hit
                // effect is then released.
                rb.velocity = Vector3.zero;
                if (isAttacking)
                {
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackEnd", 0.25f);
                }
                //关闭攻击特效的碰撞体
                if (currentAttackEffectController)
                {
                    currentAttackEffectController.OpenClosedCollider(false);
                    currentAttackEffectController.transform.SetParent(null);
                    // The effect is closed and detached so it no longer follows the bird, and is
                    // given one more second to exist.
                    currentAttackEffectController.SetAllowExistTime(1);
                }
            }
            , null
            , () => { return Vector3.Dot((attackEndPosition - (Vector2)transform.position), moveDirection) < 0; }
            , null
            , 0
            , TimeEnum.deltaTime);

        // The prefab variant follows facing: a positive BodyDirection.right.x picks "_Right".
        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath + "Effect_Attack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                // Kept so the dash-end action can close and release this effect.
                currentAttackEffectController = effectController;
                AddBeHurtHideEffect(effectController);

                // The lifetime stays at −1 until the dash end sets it to 1.
                effectController.SetAllowExistTime(-1);

                var angle = ToolExpand.ClampAngle(moveDirection, Vector3.right, Vector3.forward, -360, 360, false);
                effectController.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                // The effect is parented and moved to the bird's XY with z at 0, so it travels
                // with the dash and points along it.
                effectController.transform.SetParent(transform);
                effectController.transform.position = (Vector2)transform.position;
                effectController.OpenClosedCollider(true);
            });
    }
    EffectController currentAttackEffectController;
    /// <summary>
    /// 创建攻击后的残影
    /// </summary>
    public void CreateAfterimageEffect()
    {
        // Tries ReloadMesh once, and gives up if there is still no renderer.
        if (meshRendererList == null || meshRendererList.Count <= 0)
        {
            ReloadMesh();
        }
        if (meshRendererList == null || meshRendererList.Count <= 0)
        {
            return;
        }

        int positionZ = 0;
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_AttackAfterimage";
        // 创建倒计时-创建残影
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateAfterimageEffect", 0, -1, () =>
        {
            // Each tick moves the next batch one more unit along +Z. Creation stops when the bird
            // becomes dizzy or EndAfterimageEffect is called.
            positionZ++;

            for (int i = 0; i < meshRendererList.Count; i++)
            {
                if (meshRendererList[i] is SkinnedMeshRenderer skinnedMeshRenderer)
                {
                    // Only skinned renderers are baked, freezing their current pose into a new
                    // mesh; other renderers are skipped.
                    var targetMesh = new Mesh();
                    skinnedMeshRenderer.BakeMesh(targetMesh);
                    ToolExpand.CreateEffect(effectPreabsPath, this, meshRendererList[i].transform.position + Vector3.forward * positionZ, meshRendererList[i].transform.rotation, (effectController) =>
                    {
                        var meshFilter = effectController.GetComponent<MeshFilter>();
                        if (!meshFilter)
                        {
                            // If the prefab has no MeshFilter, the baked mesh is destroyed and the
                            // effect pooled, so nothing is left holding it.
                            Destroy(targetMesh);
                            effectController.PushPool();
                            return;
                        }
                        meshFilter.mesh = targetMesh;
                        // The baked mesh is destroyed when the effect stops.
                        effectController.AddStopCallBackAction(() => { if (targetMesh) Destroy(targetMesh); });

                        var meshRenderer = effectController.GetComponent<MeshRenderer>();
                        if (meshRenderer && meshRenderer.material != null)
                        {
                            // Reading .material gives this renderer its own material instance, so
                            // fading one afterimage does not fade the others.
                            var targetMaterial = meshRenderer.material;
                            targetMaterial.SetFloat("_Opacity", 1);
                            effectController.SetUpdateCallBack(()=>
                            {
                                // Opacity drops 0.15 per update: after 6 updates it is 0.1, and
                                // the 7th brings it to −0.05 and pools the effect.
                                targetMaterial.SetFloat("_Opacity", targetMaterial.GetFloat("_Opacity") - 0.15f);
                                if (targetMaterial.GetFloat("_Opacity") <= 0)
                                {
                                    effectController.PushPool();
                                }
                            });
                        }
                    });
                }
            }
        }, null, null, () => { return IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩); }, null, 0, TimeEnum.deltaTime);
    }
    /// <summary>
    /// 结束攻击后的残影
    /// </summary>
    public void EndAfterimageEffect()
    {
        // Stops only the creation of new afterimages; ones already made keep fading on their own.
        ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateAfterimageEffect");
    }
    public override void AttackEnd()
    {
        base.AttackEnd();

        // Resetting the marker and flag lets the following MoveToBodyDirection start a new
        // approach at once.
        targetPosition = Vector3.negativeInfinity;
        movingToTarget = false;
        MoveToBodyDirection();
    }
    #endregion

    #region 边界检测行为
    protected override void OnMoveBorderDetect()
    {
        Vector3 startPosition = (Vector2)BodyDirection.position;
        // The ray length makes its drop reach one unit below the body's local height, e.g. local y
        // 1 at 30 degrees gives 2 / 0.5 = 4.
        float distance = BodyDirection.localPosition.y + 1;
        distance = distance / Mathf.Sin(Mathf.Abs(OnMoveBorderDetectAngle) * Mathf.Deg2Rad);

        Debug.DrawRay(startPosition, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right * distance, Color.red);

        //当前方为墙面-则进行转向
        Ray ray = new(startPosition, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right);
        RaycastHit hitInfo;
        // Only hits tagged Wall on SceneObjectLayer turn the bird.
        if (Physics.Raycast(ray, out hitInfo, distance, LayerMask.GetMask("SceneObjectLayer")) && hitInfo.transform && hitInfo.transform.CompareTag("Wall"))
        {
            changeDirection = true;
            onMoveBorder = true;
            // Stores the facing sign at the wall, and 0 when there is no wall.
            noForceDirection = BodyDirection.right.x;

            //如果不是被攻击状态-速度置零
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !mandatoryForce)
            {
                // Velocity is kept while hurt, dead or under mandatoryForce, so knockback is not
                // cancelled.
                rb.velocity = Vector3.zero;
            }

            //变更为待机状态
            if (CurrentAnimationStatus == CharacterAnimationStatusEnum.行走)
            {
                // A walking bird at a wall drops back to idle.
                ResetToIdle(false);
            }
        }
        else
        {
            onMoveBorder = false;
            noForceDirection = 0;
        }
    }
    #endregion

    protected override void DizzyStart()
    {
        base.DizzyStart();

        // Stops the approach so it does not push the bird while dizzy.
        ToolExpand.TimeExpand.StopCountdownTiming(this, "MoveToTarget");
    }
    public override void DizzyEnd()
    {
        base.DizzyEnd();

        // Same reset as AttackEnd, so the bird plans a fresh approach after dizziness.
        targetPosition = Vector3.negativeInfinity;
        movingToTarget = false;
        MoveToBodyDirection();
    }

    protected override void ResetEnemy()
    {
        base.ResetEnemy();

        rb.velocity = Vector3.zero;
        // Gravity is off so the reset bird stays airborne.
        rb.useGravity = false;
    }

    #region 碰撞检测
    protected override void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            // A living bird ignores ground, so only a dead, falling body lands.
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡))
            {
                return;
            }

            // The body snaps onto the surface only within 2 units vertically, or on any slope.
            if (Mathf.Abs(transform.position.y - other.transform.position.y) <= 2 || other.transform.tag == "GroundSlope")
            {
                rb.useGravity = false;
                rb.velocity = new Vector3(rb.velocity.x, 0);

                ToolExpand.SetTransformOnGroundWallCeiling(transform, other, characterCollider);
            }
        }
    }
    protected override void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡))
            {
                return;
            }

            if (rb.velocity.y <= 0)
            {
                if (Mathf.Abs(transform.position.y - other.transform.position.y) <= 2 || other.transform.tag == "GroundSlope")
                {
                    // At rest and not attacking, the collider becomes a trigger. While still
                    // falling, the downward speed is cancelled instead.
                    if (rb.velocity.y == 0 && !isAttacking)
                    {
                        rb.useGravity = false;
                        characterCollider.isTrigger = true;
                    }
                    else if (rb.velocity.y < 0)
                    {
                        rb.useGravity = false;
                        rb.velocity = new Vector3(rb.velocity.x, 0);
                    }

                    //检测角色碰撞体的最大碰撞位置插入目标
                    var characterColliderMinPosY = transform.position.y - characterCollider.bounds.min.y;
                    // characterColliderMinPosY is the drop from the pivot to the collider's
                    // bottom. otherColliderMaxPosY is the surface's top.
                    var otherColliderMaxPosY = other.bounds.max.y;

                    if (other.transform.tag == "GroundSlope")
                    {
                        //斜坡起点在X轴的位置
                        var offsetY = (other.transform.right.x > 0 ? other.bounds.min.x : other.bounds.max.x);
                        // On a slope the top is lowered by the horizontal distance from the
                        // slope's start times tan of its angle. For example, 2 units at 30 degrees
                        // lowers it by about 1.15, and then 0.1 is added back.
                        otherColliderMaxPosY -= Mathf.Abs(transform.position.x - offsetY) * Mathf.Tan((Vector3.Angle(other.transform.right, other.transform.right.x * Vector3.right)) * Mathf.Deg2Rad);
                        otherColliderMaxPosY += 0.1f;//斜坡预留值
                    }

                    // Puts the collider's bottom 0.01 below the surface top, e.g. top 3 with the
                    // pivot 0.5 above the bottom gives y = 3.49.
                    var positionOffset = otherColliderMaxPosY + characterColliderMinPosY - transform.position.y - 0.01f;//预留值
                    transform.position += new Vector3(0, positionOffset);
                }
            }
        }

        // Runs for every trigger, whatever its tag or the bird's state.
        RepelOther(other, 1.5f);
    }
    /// <summary>
    /// Left empty and with no base call, so base exit handling does not run for this enemy.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {

    }
    #endregion
}
#endregion
