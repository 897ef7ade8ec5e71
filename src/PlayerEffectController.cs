/*
 * Handles what a player-owned effect does when its trigger touches something. InitialEffect runs
 * the base setup, then registers the enter and stay handlers. On enter, doors are destroyed,
 * enemies are hurt, and terrain gets a hit effect at a computed contact point. On stay, enemies
 * are hurt through a keyed countdown. Hurt applies the owner's additional attributes and sends the
 * damage to the enemy. It then schedules knockback, camera shake and life steal. If
 * IsTriggerDisappear is set, the effect returns to the pool after a door, terrain or successful
 * enemy hit.
 */
using UnityEngine;
using DG.Tweening;
using static ToolExpand;
using System;
using System.Linq;
using UnityEngine.Events;
using DG.Tweening.Core.Easing;

/// <summary>
/// 玩家特效控制器
/// </summary>
public class PlayerEffectController : EffectController
{
    /// <summary>
    /// 初始化特效
    /// </summary>
    /// <param name="PrefabPath">特效预制体路径</param>
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null)
    {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);

        AddOnTriggerEnterCallBack("Base_OnTriggerEnter", OnTriggerEnterCallBack);
        AddOnTriggerStayCallBack("Base_OnTriggerStay", OnTriggerStayCallBack);
    }

    #region 触发器回调
    //触发进入回调
    private void OnTriggerEnterCallBack(Collider other)
    {
        if (other.transform.CompareTag("InteractiveItem"))
        {
            // Only a collider carrying DoorInteractiveController counts, so a tagged item without
            // one neither breaks nor consumes the effect.
            DoorInteractiveController doorInteractiveController = other.transform.GetComponent<DoorInteractiveController>();
            if (doorInteractiveController)
            {
                doorInteractiveController.DoorBeDestroy(transform.position, hitEffectPrefabPath);
                if (IsTriggerDisappear)
                {
                    PushPool();
                }
            }
        }
        if (other.transform.CompareTag("Enemy") && hurtValue >= 0f)
        {
            EnemyController enemy = other.transform.GetComponent<EnemyController>();
            // The component may sit on a parent of a child collider; if neither lookup finds one,
            // Hurt receives null and returns at its first guard.
            if (!enemy) enemy = other.GetComponentInParent<EnemyController>();
            Hurt(enemy);
        }
        // Any of these terrain tags consumes a disappearing effect, even when no hit effect is
        // spawned.
        if (other.transform.CompareTag("Wall") || other.transform.CompareTag("Ground") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Ceiling") || other.transform.CompareTag("ThroughGround"))
        {
            //生成受击特效
            if (!string.IsNullOrEmpty(hitEffectPrefabPath) && isNeedHitGoundWallEffect)
            {
                // This writes to the real transform, either attackTransform or this object, not a
                // copy; a velocity of (10,0,0) shifts it back by 0.2 units.
                Transform hitTrans = attackTransform != null ? attackTransform : transform;
                //由于刚体速度的存在，触发时再从目标点减去速度一次，将目标拉回前一帧的目标点
                if (rb) hitTrans.position -= rb.velocity * 0.02f;
                // ClosestPointOnBounds uses the terrain's axis-aligned box, so on a tilted
                // collider the point can lie above the visible surface.
                Vector3 effectPos = other.ClosestPointOnBounds(hitTrans.position);
                //如果是斜坡地面则取自身碰撞体上最接近地面的点
                if (other.transform.CompareTag("GroundSlope"))
                {
                    // x comes from this effect's first collider, nearest the slope's origin, and y
                    // starts at the slope box's top.
                    if (Colliders.Count > 0 && Colliders[0]) effectPos = Colliders[0].ClosestPointOnBounds(other.transform.position);
                    effectPos.y = other.bounds.max.y;
                    //直接到地面坡度边缘的碰撞点
                    float xPoint = other.transform.right.x > 0 ? other.bounds.min.x : other.bounds.max.x;
                    // y drops by the horizontal distance from the chosen edge times the tangent of
                    // the slope's tilt; with max.y 5, xPoint 0, x 2 and a 45° tilt, y becomes 5 -
                    // 2·1 = 3.
                    effectPos.y -= Mathf.Abs(effectPos.x - xPoint) * Mathf.Tan(Vector3.Angle(other.transform.right, other.transform.right.x * Vector3.right) * Mathf.Deg2Rad);
                }
                // The effect is created unparented with no rotation.
                ToolExpand.CreateEffect(hitEffectPrefabPath, null, effectPos, Quaternion.identity);
            }
            if (IsTriggerDisappear)
            {
                PushPool();
                return;
            }
        }
    }
    //触发停留回调
    private void OnTriggerStayCallBack(Collider other)
    {
        if (other.transform.CompareTag("Enemy"))
        {
            if (!isTriggerStayHurt) return;
            if (hurtValue >= 0f)
            {
                // The countdown is keyed "StayHurt" on this controller, and the enemy is looked up
                // again inside the callback when it fires rather than when it is scheduled.
                TimeExpand.StartCountdownTiming(this, OwnerController, "StayHurt", 0.2f, 0, () =>
                {
                    EnemyController enemy = other.transform.GetComponent<EnemyController>();
                    if (!enemy) enemy = other.GetComponentInParent<EnemyController>();
                    Hurt(enemy);
                });
            }
        }
    }
    #endregion

    #region 伤害相关
    /// <summary>
    /// 伤害函数
    /// </summary>
    /// <param name="characterController">被击中的角色控制器</param>
    public override void Hurt(CharacterController characterController)
    {
        // Only a living player owner may deal damage, and only to a non-null target.
        if (!OwnerController || !(OwnerController is PlayerController) || !characterController) return;

        //如果是死亡状态则不执行
        if (OwnerController && OwnerController.IsDeath) return;

        #region 伤害设置
        EnemyController enemyController = characterController as EnemyController;
        // Invulnerable or already dead enemies take nothing, and no start or end callback fires
        // for them.
        if (enemyController.IsNotBeHurt || enemyController.IsDeath) return;
        //命中位置为攻击位置或击中者位置
        Transform hitTrans = attackTransform != null ? attackTransform : transform;
        //由于刚体速度的存在，触发时再从目标点减去速度一次，将目标拉回前一帧的目标点
        if (rb) hitTrans.position -= rb.velocity * 0.02f;
        Vector3 hitPos = hitTrans.position;
        //刚体的ClosestPoint方法在一个刚体存在多碰撞体的情况下，对于每个碰撞体该方法都是刚体贴近碰撞体的的方向（暂时使用碰撞体）
        Vector3 hittedPos = enemyController.transform.position;
        // The contact point falls back to the enemy's pivot when it has no rigidbody.
        if (enemyController.rb) hittedPos = enemyController.rb.ClosestPointOnBounds(hitPos);
        hurtStartCallBack?.Invoke(enemyController);
        float hurtValuFinally = hurtValue;
        // From here hitPos means the point on the enemy, and it becomes HitPosition in the hurt
        // data.
        hitPos = hittedPos;
        //特效贴图需要朝向左或右，默认x轴正方向为右，这里当方向为(0,0)时会出问题
        Vector3 beAttackDirection = ((Vector2)enemyController.transform.position - (Vector2)hitPos).normalized;
        if (beAttackDirection.x == 0)
        {
            //如果击中的x方向为0则取击中者的前方为朝向
            beAttackDirection = enemyController.BodyDirection.right;
        }
        else
        {
            //如果x方向有值则不管y方向的值
            beAttackDirection = Vector3.right * Mathf.Sign(beAttackDirection.x);
        }
        //攻击时向前加力
        if (attackBeAddForce > 0)
        {
            // A zero-length countdown moves the owner by attackBeAddForce along
            // BodyDirection.right, subtracted from its position.
            TimeExpand.StartCountdownTiming(OwnerController, OwnerController, "AttackBeAddForce", 0, 0, () =>
            {
                OwnerController.transform.position -= OwnerController.BodyDirection.right * attackBeAddForce;
            });
        }
        //攻击时相机抖动
        if (cameraShakeTime > 0 && !cameraShakeStrength.Equals(Vector3.negativeInfinity))
        {
            //相机抖动下一帧执行，以保证不与相机跟随冲突
            TimeExpand.StartCountdownTiming(OwnerController, OwnerController, "AttackShakeCamera", 0, 0, () =>
            {
                BaseSingleManage<CameraManage>.Instance.Shake(cameraShakeTime, cameraShakeStrength);
            });
        }
        #endregion

        #region 角色附加属性
        PlayerController playerController = OwnerController as PlayerController;
        //持续攻击强化
        if (playerController.IsExistPlayerAdditionalAttribute && playerController.PlayerData.PlayerAdditionalAttribute.IsStayAttackAdditionalAttackPower.IsAttributeItemCheck)
        {
            TimeExpand.StartCountdownTiming(OwnerController, OwnerController, "StayAttackAdditionalAttackPower", 0, 0, () =>
            {                
                // Each hit adds the fixed bonus, capped at 0.5; 0.4 plus 0.2 gives 0.5. Restarting
                // the keep timer means the bonus resets to 0 only after that time passes with no
                // further hit.
                playerController.AttackPowerStrengthenPercentage = Mathf.Min(playerController.AttackPowerStrengthenPercentage + playerController.PlayerData.PlayerAdditionalAttribute.StayAttackAdditionalValue_Fixed, 0.5f);
                TimeExpand.StopCountdownTiming(OwnerController, "KeepStayAttackAdditional");
                TimeExpand.StartCountdownTiming(OwnerController, OwnerController, "KeepStayAttackAdditional", playerController.PlayerData.PlayerAdditionalAttribute.StayAttackAdditionalKeepTime_Fixed, 0, () =>
                {
                    playerController.AttackPowerStrengthenPercentage = 0;
                });
            });
        }
        //背刺强化
        if (playerController.IsExistPlayerAdditionalAttribute && playerController.PlayerData.PlayerAdditionalAttribute.IsBackstabAdditionalAttackPower.IsAttributeItemCheck && Vector3.Dot(beAttackDirection, enemyController.BodyDirection.right) > 0)
        {
            // A positive dot means the push direction matches the enemy's facing, so the hit lands
            // from behind; 100 damage with a 0.3 bonus becomes 130.
            hurtValuFinally += hurtValuFinally * playerController.PlayerData.PlayerAdditionalAttribute.BackstabAdditionalAttackPowerValue_Fixed;
        }
        //暴击伤害变化
        float critHurtValueMultiply = 2f;
        if (playerController.IsExistPlayerAdditionalAttribute && playerController.PlayerData.PlayerAdditionalAttribute.IsChangeCritHurtValue.IsAttributeItemCheck)
        {
            // The attribute replaces the default multiplier of 2 instead of scaling it.
            critHurtValueMultiply = playerController.PlayerData.PlayerAdditionalAttribute.ChangeCritHurtValue_Fixed;
        }
        //脱战增加速度
        if (playerController.IsExistPlayerAdditionalAttribute && playerController.PlayerData.PlayerAdditionalAttribute.IsOutofFightingAdditionalSpeed.IsAttributeItemCheck)
        {
            // Landing a hit marks the player as fighting for the out-of-combat speed attribute.
            playerController.PlayerData.PlayerAdditionalAttribute.OutofFighting_IsFighting = true;
        }
        #endregion
        #region 造成伤害
        // Crit scaling comes after the backstab bonus; 130 with the default multiplier becomes
        // 260.
        hurtValuFinally *= isCrit ? critHurtValueMultiply : 1f;
        // BeAttackForce mirrors AttackForce.x to the sign of the hit direction. The hurt animation
        // plays when forced or when hurtLevel reaches the enemy's BeHurtLevel.
        enemyController.BeHurt(new CharacterHurtData()
        {
            BeHurter = enemyController,
            HurtValue = hurtValuFinally,
            HurtToughnessValue = hurtToughnessValue,
            BeAttackDirection = beAttackDirection,
            IsBeAttackForce = isAttackAddForce,
            BeAttackForce = isAttackAddForce && !AttackForce.Equals(Vector3.negativeInfinity) ? new Vector3(beAttackDirection.x / Mathf.Abs(beAttackDirection.x) * AttackForce.x, AttackForce.y) : Vector3.zero,
            StopAnimatorTime = 0,
            CameraShakeTime = cameraShakeTime,
            CameraShakeStrength = cameraShakeStrength,
            IsCrit = isCrit,
            HitDizzyTime = hitDizzyTime,
            HitEffectPrefabPath = hitEffectPrefabPath,
            HitSoundPrefabPath = hitSoundPrefabPath,
            HitPosition = hitPos,
            IsPlayBeHurtAnimation = (isMandatoryPlayBeHurtAnimation || hurtLevel >= enemyController.CharacterData.BeHurtLevel)
        });
        //停顿
        if (isAttackDeathStopTime && enemyController.IsDeath)
        {
            // The world-time pause runs only if this hit left the enemy dead.
            TimeExpand.StopRestartWorldTime(0.05f);
        }
        #endregion

        #region 吸血脉冲
        //攻击获得生命值
        if (playerController.IsExistPlayerAdditionalAttribute && playerController.PlayerData.PlayerAdditionalAttribute.IsAttackReturnHP.IsAttributeItemCheck && hurtValuFinally > 0 && !OwnerController.IsDeath && OwnerController.CharacterData.VirtualHP > 0 && OwnerController.CharacterData.HP < OwnerController.CharacterData.MaxHP)
        {
            // Healing is drawn from VirtualHP. HP grows by exactly the amount VirtualHP fell; 260
            // damage at 0.1 moves 26 points across.
            float lastVirtualHP = OwnerController.CharacterData.VirtualHP;
            OwnerController.CharacterData.VirtualHP -= hurtValuFinally * playerController.PlayerData.PlayerAdditionalAttribute.AttackReturnHPValue_Fixed;
            OwnerController.CharacterData.HP += (lastVirtualHP - OwnerController.CharacterData.VirtualHP);
            // Listeners are told the owner's HP rose.
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, OwnerController);
        }
        #endregion

        // The end callback fires after the damage, the pause and the life steal, and before a
        // possible return to the pool.
        hurtEndCallBack?.Invoke(enemyController);
        if (IsTriggerDisappear)
        {
            PushPool();
            return;
        }
    }
    #endregion
}
