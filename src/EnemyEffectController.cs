/*
 * Gives trap and enemy effects their contact damage: InitialEffect registers collision and trigger
 * handlers that pass a player to Hurt, and Hurt builds one CharacterHurtData for BeHurt. Enter
 * contact hurts whenever hurtValue is zero or more; stay contact also needs isTriggerStayHurt.
 * Subclasses call this InitialEffect first and then add their own callbacks under other keys, and
 * set IsTriggerDisappear to have Hurt pool them after a hit.
 */
using System;
using System.Linq;
using UnityEngine;

public class EnemyEffectController : EffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        AddOnCollisionEnterCallBack("Base_OnCollisionEnter", OnCollisionEnterCallBack);
        AddOnCollisionStayCallBack("Base_OnCollisionStay", OnCollisionStayCallBack);
        AddOnTriggerEnterCallBack("Base_OnTriggerEnter", OnTriggerEnterCallBack);
        AddOnTriggerStayCallBack("Base_OnTriggerStay", OnTriggerStayCallBack);
    }

    void OnCollisionEnterCallBack(Collision other) {
        if (other.transform.tag == "Player" && hurtValue >= 0) {
            // GetComponent may find no PlayerController; Hurt then returns early on the null.
            PlayerController pc = other.transform.GetComponent<PlayerController>();
            Hurt(pc);
        }
    }
    void OnCollisionStayCallBack(Collision other) {
        if (other.transform.tag == "Player") {
            if (isTriggerStayHurt == false) {
                return;
            }
            if (hurtValue >= 0) {
                PlayerController pc = other.transform.GetComponent<PlayerController>();
                Hurt(pc);
            }
        }
    }
    void OnTriggerEnterCallBack(Collider other) {
        if (other.transform.tag == "Player" && hurtValue >= 0) {
            PlayerController pc = other.transform.GetComponent<PlayerController>();
            Hurt(pc);
        }
    }
    void OnTriggerStayCallBack(Collider other) {
        if (other.transform.tag == "Player") {
            if (this.isTriggerStayHurt == false) {
                return;
            }
            if (hurtValue >= 0) {
                PlayerController pc = other.transform.GetComponent<PlayerController>();
                Hurt(pc);
            }
        }
    }

    public override void Hurt(CharacterController characterController) {
        if (characterController == false) {
            return;
        }
        if (characterController is PlayerController) {
            if ((characterController as PlayerController).IsNotBeHurt) {
                return;
            }
        }
        Transform attackPosition_Transform = this.attackTransform != null ? this.attackTransform : transform;
        // Stepping back by velocity times 0.02 moves the transform itself, not a copy: velocity
        // (25, 0) shifts it 0.5 along -x.
        if (rb) {
            attackPosition_Transform.position -= rb.velocity * 0.02f;
        }
        Vector3 attackPosition = attackPosition_Transform.position;
        Vector3 attackedPosition = characterController.transform.position;
        if (characterController.rb) {
            attackedPosition = characterController.rb.ClosestPointOnBounds(attackPosition_Transform.position);
        }
        hurtStartCallBack?.Invoke(characterController);

        float iHurtValue = hurtValue;

        // Direction is taken in XY from the attack point to the target; a target straight above or
        // below gives x of 0, and the target's BodyDirection.right is used instead.
        Vector3 attackDirection = ((Vector2)characterController.transform.position - (Vector2)attackPosition_Transform.position).normalized;
        if (attackDirection.x == 0) {
            if (characterController.BodyDirection) {
                attackDirection = characterController.BodyDirection.right;
            }
        }
        // Damage doubles on crit, so 10 becomes 20; only the direction's x is kept; force is
        // (dir.x times AttackForce.x, AttackForce.y), so x -0.8 with (25, 10) gives (-20, 10), or
        // zero when force is off or AttackForce is negativeInfinity; shake time is at least 0.1
        // and each strength axis at least 5.
        characterController.BeHurt(new CharacterHurtData{
            BeHurter = characterController,
            HurtValue = iHurtValue * (this.isCrit ? 2 : 1),
            BeAttackDirection = new Vector3(attackDirection.x, 0f),
            BeAttackForce = this.isAttackAddForce && !this.AttackForce.Equals(Vector3.negativeInfinity) ? new Vector3(attackDirection.x * this.AttackForce.x, AttackForce.y) : Vector3.zero,
            IsBeAttackForce = this.isAttackAddForce,
            IsCrit = this.isCrit,
            CameraShakeTime = Mathf.Max(0.1f, this.cameraShakeTime),
            CameraShakeStrength = new Vector3(Mathf.Max(5f, this.cameraShakeStrength.x), Mathf.Max(5f, this.cameraShakeStrength.y)),
            HitEffectPrefabPath = this.hitEffectPrefabPath,
            HitDizzyTime = this.hitDizzyTime,
            IsPlayBeHurtAnimation = true,
        });
        hurtEndCallBack?.Invoke(characterController);

        // Pooling comes after both callbacks, so the end callback runs before the effect is
        // returned to the pool.
        if (IsTriggerDisappear) {
            PushPool();
        }
    }
}
