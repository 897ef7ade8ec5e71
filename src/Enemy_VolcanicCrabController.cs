/*
 * Sets up a ranged enemy with randomized movement and stats. On each attack it picks a close
 * attack, a skill attack that has a cooldown, or no attack, based only on horizontal distance to
 * the target. Animation events call the public effect methods. The close attack spawns hand
 * effects and a facing-specific slash whose collider opens and closes on set frames. The skill
 * attack launches pairs of arcing projectiles on a repeating timer, and each explodes when it
 * reaches the player or the ground. The allowSkillAttack flag links PlayAttackAnimation, which
 * clears it, and AttackFinish, whose cooldown sets it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_VolcanicCrabController : EnemyController
{
    //特效生成点
    private Transform leftHandPoint;
    private Transform rightHandPoint;

    /// <summary>
    /// Sets resource paths and random timings, then either takes CharacterData from a save or
    /// builds new stats, and calls the base initializer last. With AtMapIndex 4, MaxHP is 80 + 3 *
    /// 80 * r, so r = 0.5 gives 200.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_Crab";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Crab/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/Crab/";

        // Random.Range with floats gives a speed between 6.5 and 7.5, and the fighting speed
        // copies it.
        Speed = 7 + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        //攻击间隔
        AttackIntervalTime = UnityEngine.Random.Range(0, 0.75f);
        //等待移动时间
        WaitMoveTime = UnityEngine.Random.Range(1, 2.0f);
        //可移动时间
        AllowMovingTime = UnityEngine.Random.Range(5, 10.0f);
        //击伤硬直临界值
        beHurtToDizzyThreshold = 0.6f;

        //特效生成点
        leftHandPoint = ToolExpand.FindTransformByName(transform, "LeftHandPoint");
        // Found by child name. If either one is missing, CreateAttackStartEffect spawns nothing.
        rightHandPoint = ToolExpand.FindTransformByName(transform, "RightHandPoint");

        //是否为近战类敌人
        isCloseCombatEnemy = false;
        //当前地图索引
        AtMapIndex = 4;

        // A saved enemy keeps its stored data and only has its toughness restored. Fresh stats are
        // built only when there is no save.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float hp = 80;
            // Attack power then becomes 10 + 3 * 10 * p. For example, p = 0.2 gives 16.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = hp + (AtMapIndex - 1) * hp * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 50,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2,
            };
            //计算攻击力
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            // A new enemy starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // Runs after CharacterData has been set in either branch.
        base.InitCharacterController(characterSaveFileData);
    }

    //播放攻击动画
    protected override void PlayAttackAnimation()
    {
        // Only the x gap is compared, so any height difference is ignored. Inside
        // CloseAttackDistance the normal attack plays whatever the skill cooldown is.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
        }
        else if (allowSkillAttack)
        {
            //播放长距离攻击动画
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);
            //允许打断动画
            allowBreakAnimation = true;
            // Clearing the flag blocks another skill attack until the countdown started in
            // AttackFinish sets it back.
            allowSkillAttack = false;
        }
        else
        {
            // When the target is out of close range and the skill is on cooldown, the attack ends
            // without any animation and the enemy is marked ready to attack again.
            AttackEnd();
            isReadyAttack = true;
        }
    }

    //攻击结束
    protected override void AttackFinish()
    {
        base.AttackFinish();

        // The cooldown is started only when the flag is false, which means a skill attack was
        // used. The timer named SkillAttackCDTime runs for 10 seconds and then re-enables the
        // skill.
        if (!allowSkillAttack)
        {
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                allowSkillAttack = true;
            });
        }
    }

    //播放攻击开始动画特效  该方法被动画事件调用
    public void CreateAttackStartEffect()
    {
        // Both hand points are required, so a missing one skips the effects and the sound.
        if (!leftHandPoint || !rightHandPoint)
        {
            return;
        }

        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackStart_Left", this, leftHandPoint.position, Quaternion.identity, (EffectController effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            // The effect is parented to the hand and its local transform is zeroed, so it stays on
            // the hand while the hand animates.
            effectController.transform.SetParent(leftHandPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        }, false, true, null, true, true);

        // Same as the left hand, but uses the right-hand prefab and anchor.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackStart_Right", this, rightHandPoint.position, Quaternion.identity, (EffectController effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(rightHandPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        }, false, true, null, true, true);

        // The callback checks for a null AudioSource before playing it.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (AudioSource audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }

    //生成攻击特效  该方法被动画事件调用
    public void CreateAttackEffect()
    {
        int startColliderFrame = default;
        int endColliderFrame = default;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        string resourcPrefabsPath = string.Empty;

        resourcPrefabsPath = "Effect_Attack";

        startColliderFrame = 1;
        endColliderFrame = 6;

        if (string.IsNullOrEmpty(resourcPrefabsPath))
        {
            return;
        }

        // Adds a suffix that matches the facing. A positive BodyDirection.right.x gives
        // loadResourcesPrefabsPath + "Effect_Attack_Right".
        resourcPrefabsPath = loadResourcesPrefabsPath + resourcPrefabsPath + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(resourcPrefabsPath, this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            //可以被躲避伤害
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            // Casting to Vector2 sets z to 0 when the value is assigned back to the Vector3
            // position.
            effectController.transform.position = (Vector2)transform.position;

            // With frames 1 and 6 the schedule is registered. The collider opens on frame 1,
            // carrying the force and shake values above, and closes on frame 6.
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }

            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {startColliderFrame, ()=> { effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength); }},
                {endColliderFrame, ()=> { effectController.OpenClosedCollider(false); }}
            });
        }, false, true, null, true, true);
    }

    //当前是否允许释放技能攻击
    private bool allowSkillAttack = true;

    //技能攻击CD时间
    private readonly float skillAttackCDTime = 10;
    //技能攻击停留时间
    private readonly float skillAttackStayTime = 2.5f;


    //创建技能攻击声音
    public void CreateSkillAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (AudioSource audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }

    //创建技能攻击
    public void CreateSkillAttackEffect()
    {
        // The timer fires every 0.35 seconds with a cycle count of 3. Each tick spawns a start
        // effect and two projectiles, and hadCycleCount counts the ticks to widen the spread.
        int everyCycleCount = 3;

        int hadCycleCount = 0;
        int singleCreateCount = 2;
        float createSkillAttackEffectTime = 0.35f;
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttack", createSkillAttackEffectTime, everyCycleCount, () =>
        {
            //如果处于晕眩状态则关闭倒计时
            if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
            {
                // A stun stops the remaining ticks, so no more projectiles are launched.
                ToolExpand.TimeExpand.StopCountdownTiming(this, "SkillAttack");
                return;
            }

            string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackStart";
            ToolExpand.CreateEffect(effectPreabsPath, this, transform.position, BodyDirection.rotation, null);

            for (int i = 0; i < singleCreateCount; i++)
            {
                // Because 2 * i - 1 is -1 and then 1, the two projectiles fly in opposite x
                // directions. Their horizontal speed is ±7.5, ±15 and ±22.5 for ticks 0, 1 and 2,
                // and the upward force is always 20.
                Vector3 force = new Vector3(BodyDirection.right.x * (2 * i - 1) * (7.5f * (hadCycleCount + 1)), 20.0f);

                // Gives the projectile its starting rotation along its launch direction.
                float angle = ToolExpand.ClampAngle(force, Vector3.right, Vector3.forward);
                Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);

                effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack";
                // Damage is 30 + 3 * 30 * p, so p = 0.2 gives 48. The update callback turns the
                // projectile to face its current velocity, so it points along its arc.
                ToolExpand.CreateEffect(effectPreabsPath, this, (Vector2)BodyDirection.position, rotation, (EffectController ec_SkillAttack) =>
                {
                    //设置伤害
                    ec_SkillAttack.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
                    //打开碰撞器
                    ec_SkillAttack.OpenClosedCollider(true, true);
                    //增加力
                    ec_SkillAttack.AddForce(force);
                    //增加更新回调
                    ec_SkillAttack.SetUpdateCallBack(() =>
                    {
                        //根据飞行的方向计算旋转角度
                        angle = ToolExpand.ClampAngle(ec_SkillAttack.rb.velocity, Vector3.right, Vector3.forward);
                        //让飞行物转向
                        ec_SkillAttack.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    });
                    //增加碰撞回调
                    ec_SkillAttack.AddOnTriggerEnterCallBack("Enter_Player_Ground_ThroughGround", (Collider other) =>
                    {
                        // Only the Player, Ground and ThroughGround tags cause an explosion.
                        if (other.CompareTag("Player") || other.CompareTag("Ground") || other.CompareTag("ThroughGround"))
                        {
                            // A player with no PlayerController, or with IsNotBeHurt set, lets the
                            // projectile pass through without exploding.
                            if (other.CompareTag("Player"))
                            {
                                PlayerController playerController = other.transform.GetComponent<PlayerController>();
                                if (!playerController || playerController.IsNotBeHurt)
                                {
                                    return;
                                }
                            }

                            //销毁飞行物
                            effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackExplosion";

                            // The explosion path is written into the captured effectPreabsPath,
                            // and the loop sets that variable again before it creates each
                            // projectile.
                            Vector2 createPos = ec_SkillAttack.transform.position;
                            // On ground hits the explosion is placed at the projectile's x on the
                            // top edge of the collider's bounds.
                            if (other.CompareTag("Ground") || other.CompareTag("ThroughGround"))
                            {
                                createPos = new Vector3(createPos.x, other.bounds.max.y);
                            }
                            // Plays the explosion sound. The explosion's collider opens at frame 0
                            // and closes at frame 18.
                            ToolExpand.CreateEffect(effectPreabsPath, this, createPos, Quaternion.identity, (EffectController ec_SkillAttackExplosion) =>
                            {
                                //播放音效
                                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SkillAttackExplosion.gameObject, soundResourcesPrefabsPath + "SkillAttackExplosion", (AudioSource audioSource) =>
                                 {
                                     if (!audioSource)
                                     {
                                         return;
                                     }
                                     audioSource.Play();
                                 }, true);
                                //打开碰撞器
                                ec_SkillAttackExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                {
                                    {0, ()=> { ec_SkillAttackExplosion.OpenClosedCollider(true, true); }},
                                    {18, ()=> { ec_SkillAttackExplosion.OpenClosedCollider(false, true); }}
                                }
                                );
                            }, false, false, null, true, true);

                            // After the explosion is requested, the projectile goes back to the
                            // pool.
                            ec_SkillAttack.PushPool();
                        }
                    });
                }, false, false, null, true, true);
            }

            // Incremented after spawning, so the first tick uses a multiplier of 1 and the third
            // uses 3.
            hadCycleCount++;

        }, null, null, null, null, createSkillAttackEffectTime);
    }
}
