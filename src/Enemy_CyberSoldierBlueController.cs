/*
 * Defines a ranged enemy that switches between a burst of gunfire and a thrown grenade.
 * PlayAttackAnimation picks the grenade skill half the time while it is off cooldown; otherwise it
 * starts a burst of 3 to 5 shots, and AttackEnd counts these down by replaying the shot state
 * under a timer. AttackFinish cancels that timer and, after a skill, hides the grenade and
 * restarts its 2-second cooldown. While shooting, OnAnimatorIK leans the spine toward the target
 * by up to 30 degrees, and CreateAttackEffect fires each bullet at that same angle.
 * CreateSkillAttackEffect throws a grenade in an arc that explodes on landing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class Enemy_CyberSoldierBlueController : EnemyController
{
    /// <summary>
    /// 技能攻击的冷却时间
    /// </summary>
    private readonly float skillAttackCDTime = 2f;
    /// <summary>
    /// 允许技能攻击
    /// </summary>
    private bool allowSkillAttack = true;
    /// <summary>
    /// 单次攻击次数
    /// </summary>
    private int singleAttackCount = 1;
    /// <summary>
    /// 单次攻击间隔时间
    /// </summary>
    private float singleAttackIntervalTime;
    /// <summary>
    /// 远程武器发射点
    /// </summary>
    private Transform firePoint;
    /// <summary>
    /// 手雷
    /// </summary>
    private Transform weapon_Grenade;

    /// <summary>
    /// 初始化角色
    /// </summary>
    /// <param name="characterSaveFileData">角色存档(没有则为null)</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //基础初始化，不做修改
        this.ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_SoldierBlue";
        // Effect and sound names are appended directly to these prefixes.
        this.loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/SoldierBlue/";
        this.soundResourcesPrefabsPath = "Enemy/Cyber/SoldierBlue/";

        //此角色的特殊初始化
        this.Speed = 4.0f + UnityEngine.Random.Range(-0.5f, 0.5f);
        // Uses the same rolled value as Speed, so this enemy keeps its walking speed in combat.
        this.FightingMoveSpeed = this.Speed;
        this.AttackIntervalTime = UnityEngine.Random.Range(0, 0.5f);
        this.WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        this.AllowMovingTime = UnityEngine.Random.Range(5.0f, 10.0f);

        this.beHurtToDizzyThreshold = 0.6f; //受伤虚弱阈值
        this.isCloseCombatEnemy = false;
        this.fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // Integer Random.Range excludes its upper bound, so the burst size is 3, 4 or 5.
        this.singleAttackCount = UnityEngine.Random.Range(3, 6);
        // Both transforms are searched by name under this object before HideWeaponGrenade uses the
        // grenade reference.
        this.firePoint = ToolExpand.FindTransformByName(this.transform, "FirePoint");
        this.weapon_Grenade = ToolExpand.FindTransformByName(this.transform, "Cyber_SoldierBlue_Grenade");
        this.HideWeaponGrenade();
        // The factor AtMapIndex - 1 = 5 multiplies the random extras below.
        this.AtMapIndex = 6;
        if (characterSaveFileData != null)
        {//如果是恢复角色
            this.CharacterData = characterSaveFileData.CharacterData;
            this.RestoreToughness();//恢复韧性状态的正常逻辑
        }
        else
        {//如果是新建角色
            //角色数据
            float maxHp = 80;
            // Worked example for HP: with a rolled extra of 0.1, MaxHP = 80 + 5 * 80 * 0.1 = 120.
            this.CharacterData = new CharacterDataClass
            {
                MaxHP = maxHp + (this.AtMapIndex - 1) * maxHp * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10.0f,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10f, //最大韧性值
                RestoreToughnessTime = 20f, //每隔20s恢复10韧性值
                RestoreToughnessValue = 10f,
                BeHurtLevel = 1,
            };
            // With a percentage of 0.2, attack power becomes 10 + 5 * 10 * 0.2 = 20.
            this.CharacterData.AttackPower += (this.AtMapIndex - 1) * this.CharacterData.AttackPower * this.CharacterData.AdditionalAttackPowerPercentage;
            this.CharacterData.HP = this.CharacterData.MaxHP;
            this.CharacterData.Toughness = this.CharacterData.MaxToughness;
        }

        // Called only after CharacterData is set on both paths.
        base.InitCharacterController(characterSaveFileData);
    }

    protected override void PlayAttackAnimation()
    {
        // The 50% roll is checked first, but the skill is taken only while allowSkillAttack is
        // true. The other branch rolls the burst count again before the AttackReady state starts.
        if (ToolExpand.RandomProbability(50) && this.allowSkillAttack)
        {//播放技能攻击动画
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, (int)LayerEnum.Base_Layer, 0);
            // Cleared at once, so every later PlayAttackAnimation takes the shooting branch until
            // the cooldown in AttackFinish sets it back.
            this.allowSkillAttack = false;
        }
        else
        {//播放攻击动画
            this.singleAttackCount = UnityEngine.Random.Range(3, 6);
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackReady", 0.25f, (int)LayerEnum.Base_Layer, 0);
        }
    }

    /// <summary>
    /// 设置角色状态到空闲并播放动画
    /// </summary>
    /// <param name="immediately">（可选参数）true：瞬间切换动作（默认false）</param>
    protected override void ResetToIdle(bool immediately = false)
    {
        // Only when the last state was walking does IdleIndex get a 50% chance of being 1;
        // otherwise it is set to 0 before the base class switches to idle.
        float idleBlendIndex = 0;
        if (this.lastAnimationStatus == CharacterAnimationStatusEnum.行走)
        {
            idleBlendIndex = ToolExpand.RandomProbability(50) ? 1 : 0;
        }
        this.CharacterAnimator.SetFloat("IdleIndex", idleBlendIndex);
        base.ResetToIdle(immediately);
    }

    /// <summary>
    /// 动画IK
    /// </summary>
    /// <param name="layerIndex"></param>
    private void OnAnimatorIK(int layerIndex)
    {
        if (!this.AllowAction)
        {
            return;
        }
        // The spine lean applies only while layer 0 is in the Attack state, a target exists, and
        // the target is not behind the facing direction (a negative dot product).
        if (this.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            if (!this.targetController)
            {
                return;
            }
            if (Vector3.Dot(this.BodyDirection.right, this.targetController.transform.position - this.transform.position) < 0)
            {
                return;
            }
            Transform spine = this.CharacterAnimator.GetBoneTransform(HumanBodyBones.Spine);
            // ToolExpand.ClampAngle limits the angle toward the target's body to the range 0 to 30
            // degrees, and it is applied as a z rotation of the spine bone.
            float angle = ToolExpand.ClampAngle((Vector2)this.targetController.BodyDirection.position - (Vector2)this.BodyDirection.position, this.BodyDirection.right, this.BodyDirection.forward, 0, 30, true);
            this.CharacterAnimator.SetBoneLocalRotation(HumanBodyBones.Spine, Quaternion.Euler(0, 0, angle));
        }
    }

    /// <summary>
    /// 动画事件（单次攻击结束）
    /// </summary>
    public override void AttackEnd()
    {
        // Each shot's end uses up one from the burst. With a count of 3, the first two ends
        // schedule another shot and the third calls AttackFinish.
        this.singleAttackCount--;
        if (this.singleAttackCount > 0)
        {
            this.StartCountdownTiming(this, "SingleAttack", this.singleAttackIntervalTime, 0, ()=>
            {
                // The replay is skipped if the character entered the 受伤 state while the timer ran,
                // so a hit cuts the burst short.
                if (!CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤))
                {
                    this.CharacterAnimator.Play("Base Layer.Attack.Attack", (int)LayerEnum.Base_Layer, 0);
                }
            });
        }
        else
        {
            this.AttackFinish();
        }
    }

    /// <summary>
    /// 攻击完成（用于收尾工作）
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish();
        // Stops any pending "SingleAttack" replay, so no shot starts after the attack has been
        // wrapped up.
        this.StopCountdownTiming("SingleAttack");
        // While the skill is unavailable, each finish hides the grenade and starts the cooldown
        // timer, which sets allowSkillAttack back to true.
        if (!this.allowSkillAttack)
        {
            this.HideWeaponGrenade();
            this.StartCountdownTiming(this, "SkillAttackCDTime", this.skillAttackCDTime, 0, () =>
            {
                this.allowSkillAttack = true;
            });
        }
    }

    /// <summary>
    /// 动画事件（技能攻击结束）
    /// </summary>
    public void SkillAttackEnd()
    {
        // Calls the base AttackEnd directly, so the skill leaves this class's burst counter
        // untouched.
        base.AttackEnd();
    }

    /// <summary>
    /// 生成攻击特效1（用于动画事件）
    /// </summary>
    public void CreateAttackEffect()
    {
        // Without a fire point, neither the muzzle effect nor the bullet is created.
        if (!this.firePoint)
        {
            return;
        }
        //生成射击特效
        ToolExpand.CreateEffect(this.loadResourcesPrefabsPath + "Effect_AttackStart", this, this.firePoint.position, this.BodyDirection.rotation, (EffectController effectController) =>
        {
            // The muzzle effect sits at the fire point with the body's rotation, and its shot
            // sound is attached to it.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, this.soundResourcesPrefabsPath + "Attack", (AudioSource audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }
                audioSource.Play();
            }, true);
        }, false, true);
        //生成子弹
        ToolExpand.CreateEffect(this.loadResourcesPrefabsPath + "Effect_Attack", this, (Vector2)this.firePoint.position, Quaternion.identity, (EffectController effectController) =>
        {
            // Uses the same 0 to 30 degree clamped angle as the spine lean in OnAnimatorIK, so the
            // bullet leaves along the leaned aim. It is then pushed by 25 along its right axis and
            // disappears on trigger contact.
            float angle = ToolExpand.ClampAngle((Vector2)this.targetController.BodyDirection.position - (Vector2)this.BodyDirection.position, this.BodyDirection.right, this.BodyDirection.forward, 0, 30, true);
            effectController.transform.rotation = this.BodyDirection.rotation * Quaternion.AngleAxis(angle, Vector3.forward);
            effectController.OpenClosedCollider(true, true);
            effectController.SetIsTriggerDisappear(true);
            effectController.AddForce(effectController.transform.right * 25.0f);
        }, false, true);
    }

    /// <summary>
    /// 显示武器 Grenade（用于动画事件）
    /// </summary>
    public void ShowWeaponGrenade()
    {
        if (!this.weapon_Grenade)
        {
            return;
        }
        // Called from an animation event to show the grenade in hand before the throw.
        this.weapon_Grenade.gameObject.SetActive(true);
    }
    /// <summary>
    /// 隐藏武器 Grenade
    /// </summary>
    private void HideWeaponGrenade()
    {
        if (!this.weapon_Grenade)
        {
            return;
        }
        this.weapon_Grenade.gameObject.SetActive(false);
    }

    /// <summary>
    /// 生成技能攻击特效（动画事件）
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // The thrown grenade starts from the in-hand model's position, so nothing is thrown
        // without that model, and the model is hidden once the separate effect takes over.
        if (!this.weapon_Grenade)
        {
            return;
        }
        this.HideWeaponGrenade();
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, this.soundResourcesPrefabsPath + "SkillAttack", (AudioSource audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
        string effectPrefabPath = this.loadResourcesPrefabsPath + "Effect_SkillAttack";
        Transform grenadePos = this.weapon_Grenade ? this.weapon_Grenade : BodyDirection.right.x > 0 ? this.CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder).FindTransformByTag("WeaponTake_LeftHand") : this.CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder).FindTransformByTag("WeaponTake_RightHand");
        // Only the x and y of the grenade's position are used; the cast sets z to 0.
        Vector3 pos = (Vector2)grenadePos.position;
        ToolExpand.CreateEffect(effectPrefabPath, this, pos, new Quaternion(), (EffectController ec_SkillAttack) =>
        {
            this.allowBreakAnimation = false;
            // With -1 the grenade has no lifetime limit and leaves only through PushPool after it
            // lands.
            ec_SkillAttack.SetAllowExistTime(-1);
            // Damage scales with the map: 15 + 5 * 15 * 0.2 = 30 for a percentage of 0.2.
            ec_SkillAttack.SetHurtValue(15 + (this.AtMapIndex - 1) * 15f * this.CharacterData.AdditionalAttackPowerPercentage);
            ec_SkillAttack.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
            { 0, ()=>
                {
                    // At frame 0 the collider opens and the launch force is worked out from the
                    // gap to the target.
                    ec_SkillAttack.OpenClosedCollider(true, true);
                    float distanceX = Mathf.Abs(ec_SkillAttack.transform.position.x - this.targetController.transform.position.x);//距离
                    // Worked example for a grenade 3 units below the target and 10 units away:
                    // maxHeight = sqrt((3 + 5) / 0.02) = 20, jumpHeight = 20 + 10 = 30 because it
                    // starts lower, and jumpForceX = 10 / ((30 + 20) * 0.02) = 10. From above the
                    // target, jumpHeight is fixed at 15.
                    float maxHeight = Mathf.Sqrt((Mathf.Abs(ec_SkillAttack.transform.position.y - this.targetController.transform.position.y) + 5) / 0.02f);//最高高度初速度
                    float jumpHeight = ec_SkillAttack.transform.position.y < this.targetController.transform.position.y ? maxHeight + 10 : 15;//跳跃高度初速度
                    float jumpForceX = distanceX / ((jumpHeight + maxHeight) * 0.02f);//x轴上的速度
                    // The horizontal part takes the sign of the facing direction's x, so the throw
                    // goes the way the body faces.
                    ec_SkillAttack.AddForce(new Vector3(jumpForceX * this.BodyDirection.right.x, jumpHeight));
                }
            }
        });
            // The callback is registered under the key "Enter_Ground_ThroughGround" and reacts
            // only to colliders tagged Ground or ThroughGround.
            ec_SkillAttack.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", (Collider other_Ground) =>
            {
                if (other_Ground.transform.tag == "Ground"
                || other_Ground.transform.tag == "ThroughGround")
                {
                    if (!ec_SkillAttack)
                    {
                        return;
                    }
                    // Only landing while falling, at or below the target's body height (or with no
                    // target left), sets it off, so ground hit on the way up is ignored.
                    if ((!this.targetController || ec_SkillAttack.transform.position.y <= this.targetController.BodyDirection.position.y)
                    && ec_SkillAttack.rb.velocity.y < 0)
                    {
                        // The velocity is zeroed and the grenade is snapped to the surface it hit
                        // using its first collider, so the explosion spawns at the contact point.
                        ec_SkillAttack.rb.velocity = Vector3.zero;
                        ToolExpand.SetTransformOnGroundWallCeiling(ec_SkillAttack.transform, other_Ground, ec_SkillAttack.Colliders[0]);
                        //生成特效
                        effectPrefabPath = this.loadResourcesPrefabsPath + "Effect_SkillAttackExplosion";
                        ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)ec_SkillAttack.transform.position, new Quaternion(), (EffectController ec_SkillAttackExplosion) =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SkillAttackExplosion.gameObject, soundResourcesPrefabsPath + "SkillAttackExplosion", (AudioSource audioSource) =>
                            {
                                if (!audioSource)
                                {
                                    return;
                                }
                                audioSource.Play();
                            }, true);
                            // The explosion shakes the camera for 0.25 seconds with strength (10,
                            // 50), and its damage collider is open from frame 10 to frame 34.
                            BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(10, 50));
                            ec_SkillAttackExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                                { 10, ()=>
                                    {
                                        ec_SkillAttackExplosion.OpenClosedCollider(true, true);
                                    }
                                },
                                { 34, ()=>
                                    {
                                        ec_SkillAttackExplosion.OpenClosedCollider(false, true);
                                    }
                                },
                            });
                        }, false, false);
                        // Pooling the grenade after the explosion spawns ends its life, since
                        // SetAllowExistTime(-1) gave it no time limit.
                        ec_SkillAttack.PushPool();//回收
                    }
                }
            });
        }, false, false);
    }
}
