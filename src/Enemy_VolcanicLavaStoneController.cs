/*
 * Drives a slow melee enemy on map index 4 with a close swing, a ground-wave skill and a teleport
 * flash toward distant targets. PlayAttackAnimation starts the skill when a 50% roll passes, the
 * cooldown allows it and ground lies ahead. Otherwise it runs a countdown that walks through
 * MoveToBodyDirection and swings once the enemy is close. MoveToBodyDirection flashes instead of
 * walking when the flash is available and the target is far, and isFlashing blocks both walking
 * and the end of the approach until the flash finishes. Countdown callbacks restore the skill and
 * flash flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_VolcanicLavaStoneController : EnemyController
{
    /// <summary>
    /// PlayAttackAnimation clears the skill flag, and AttackFinish restores it 5 seconds later.
    /// </summary>
    private readonly float skillAttackCDTime = 5f;
    private bool allowSkillAttack = true;

    /// <summary>
    /// allowflashing is the cooldown gate. isFlashing stays true from the start of Flash until the
    /// end effect's event 30.
    /// </summary>
    private float flashingCDTime = 6;
    private bool allowflashing = true;
    private bool isFlashing;
    /// <summary>
    /// Fresh stats scale with AtMapIndex. With random factors of 0.1, MaxHP is 120 + 3 * 120 * 0.1
    /// = 156 and AttackPower is 10 + 3 * 10 * 0.1 = 13.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //初始化参数
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_LavaStone";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/LavaStone/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/LavaStone/";

        Speed = 2.5f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0, 0.75f);
        WaitMoveTime = Random.Range(1f, 2f);
        AllowMovingTime = Random.Range(5f, 10f);//可以非战斗移动时间
        beHurtToDizzyThreshold = 0.9f;

        //初始至第4层
        AtMapIndex = 4;

        // Save data replaces the random rolls; only toughness is restored.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float _maxHP = 120;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = _maxHP + (AtMapIndex - 1) * _maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10f,
                AdditionalAttackPowerPercentage=Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 80,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel=3
            };

            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void PlayAttackAnimation()
    {
        // The skill needs a winning roll, an available cooldown and ground at a point
        // AttackDistance ahead. If the ground check fails, the normal approach runs instead.
        if (ToolExpand.RandomProbability(50) && allowSkillAttack)
        {
            if (GetGround(out _, BodyDirection.position + BodyDirection.right * AttackDistance, default, BodyDirection.localPosition.y + 1))
            {
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f);
                allowSkillAttack = false;
                return;
            }
        }

        // The first callback walks toward the target repeatedly. The last lambda ends the approach
        // once the enemy is close, or when the target is gone, dead or beyond ChaseDistance, or
        // when the enemy is on its move border. It never ends the approach mid-flash.
        this.StartCountdownTiming(this, "MoveToAttack", 0, -1, () =>
        {
            if (targetController != null) MoveToBodyDirection();
        }, () =>
        {
            // On arrival, horizontal velocity is zeroed. The swing plays only within
            // CloseAttackDistance, sped up by time scale and attack speed; otherwise the attack
            // ends without a swing.
            rb.velocity = new Vector3(0, rb.velocity.y);
            if (targetController != null && Mathf.Abs(this.transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
            {
                if (CharacterData != null)
                {
                    CharacterAnimator.speed = objectTimeScale * CharacterData.AttackSpeedMultiple;
                }

                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
            }
            else
            {
                AttackEnd();
            }
        }, null, () =>
        {
            float attackDistance = targetController == null ? float.MaxValue : Mathf.Abs(this.transform.position.x - targetController.transform.position.x);
            return !isFlashing && (attackDistance <= CloseAttackDistance || (targetController == null || targetController.IsDeath || attackDistance >= ChaseDistance || onMoveBorder));
        });
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();

        // Only a used skill starts the cooldown, so normal attacks do not delay it.
        if (!allowSkillAttack)
        {
            this.StartCountdownTiming(this, "SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                allowSkillAttack = true;
            });
        }
    }

    /// <summary>
    /// 创建攻击音效并播放
    /// </summary>
    public void CreateAttackSound()
    {
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, soundResourcesPrefabsPath + "Attack",
        (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建攻击特效(挥向对应朝向)
    /// </summary>
    public void CreateAttackEffect()
    {
        //创建攻击效果
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectName = string.Empty;
        effectName = "Effect_Attack";
        attackForce = new Vector3(10, 0);

        //摄像机抖动
        cameraShakeTime = 0.15f;
        cameraShakeStrength = Vector2.one * 5;

        if (string.IsNullOrEmpty(effectName))
        {
            return;
        }
        // The facing selects the _Right or _Left variant of the swing effect.
        effectName = loadResourcesPrefabsPath + effectName + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(effectName, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            //添加受伤隐藏特效
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(this.transform);
            // Placed at the enemy's position with z dropped.
            effectController.transform.position = (Vector2)this.transform.position;
            // Event 8 opens the hit collider with knockback (10, 0) and the shake values set
            // above. Event 12 adds a stronger shake, and event 30 closes the collider.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                {8, () =>
                {
                    effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength);
                } },
                { 12,()=>{ CameraManage.Instance.Shake(0.15f, new Vector2(5, 40)); } },
                 { 30, () =>
                {
                    effectController.OpenClosedCollider(false, true);
                } },
            });
        }, false, true);
    }

    /// <summary>
    /// 创建技能攻击音效并播放
    /// </summary>
    public void CreateSkillAttackSound()
    {
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, soundResourcesPrefabsPath + "SkillAttack_Attack",
        (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建技能攻击特效
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        //创建数量
        int number = 4;
        //延迟时间
        float loadTime = 0.5f;

        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack";

        //从身前出生
        Vector3 createPosition = (Vector2)this.transform.position;
        //创建朝向
        Vector3 direction = BodyDirection.right;
        //创建旋转角度
        Quaternion quaternion = BodyDirection.rotation;
        // Start, direction and rotation are captured now, so turning during the skill does not
        // bend the line. Each of the 4 ticks, 0.5 seconds apart, steps 5 units forward before
        // checking, giving spots at 5, 10, 15 and 20 units.
        this.StartCountdownTiming(this, "CreateSkillAttackEffect", loadTime, number, () =>
        {
            createPosition += direction * 5;
            // The ground check starts 2 units above the spot with range 2. A failed check skips
            // only this spot, and later ticks still step on.
            if (GetGround(out _, createPosition + Vector3.up * 2, default, 2))
            {
                ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, quaternion, (effectController) =>
                {
                    SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack",
                    (audioSource) =>
                    {
                        if (!audioSource)
                        {
                            return;
                        }

                        audioSource.Play();
                    });

                    // Damage uses the same scaling as AttackPower from a base of 10: with a factor
                    // of 0.1, it is 10 + 3 * 10 * 0.1 = 13.
                    effectController.SetHurtValue(10 + (AtMapIndex - 1) * 10 * CharacterData.AdditionalAttackPowerPercentage);

                    // Event 20 opens the collider with knockback (5, 0), and event 60 closes it.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        {20,()=>
                        {
                              effectController.OpenClosedCollider(true,true,new Vector3(5,0));
                        }},
                        {60,()=>
                        {
                              effectController.OpenClosedCollider(false,true);
                        } },
                    });

                    CameraManage.Instance.Shake(0.35f, new Vector2(10, 50));

                });
            }
        }, null, null, null, null, loadTime);
    }

    protected override void MoveToBodyDirection()
    {
        // Walking is used while the flash is on cooldown or the target is within AttackDistance
        // horizontally. During a flash the method does nothing, so the enemy stays in place.
        float attackDistance = Mathf.Abs(this.transform.position.x - targetController.transform.position.x);
        //如果不允许闪烁或者在攻击范围内则执行父方法
        if (!isFlashing && (!allowflashing || attackDistance <= AttackDistance))
        {
            base.MoveToBodyDirection();
            return;
        }

        //如果在闪烁阶段则返回
        if (isFlashing)
        {
            return;
        }

        // The ray point lies 1.5 units past the target along the line from the enemy, so the flash
        // lands behind the target. For example, an enemy at x 0 and a target at x 10 give a ray at
        // x 11.5. If no ground is found within 3 units, nothing happens and the next call tries
        // again.
        Vector3 normalizedNormal = (Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position;
        Vector3 rayPosition = targetController.BodyDirection.position + normalizedNormal.normalized * 1.5f;
        if (GetGround(out RaycastHit hit, rayPosition, default, 3))
        {
            Flash(hit.point);
        }
    }

    /// <summary>
    /// 闪烁到指定位置
    /// </summary>
    /// <param name="flashPosition">闪烁位置</param>
    private void Flash(Vector3 flashPosition)
    {
        // Both flags are set first, so calls made while the effects play return early and the
        // approach cannot end mid-flash.
        isFlashing = true;
        allowflashing = false;

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashStart" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(effectPrefabPath, this, this.transform.position, Quaternion.identity, (ec_FlashStart) =>
        {
            //创建闪烁音效
            SoundManage.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, this.transform.position, soundResourcesPrefabsPath + "FlashStart", this
            , (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            });

            // The body is reset to idle and hidden while the start effect plays at the old
            // position.
            CharacterAnimator.Play("Base Layer.Idle", 0, 0f);
            ShowHideBody(false);

            ec_FlashStart.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {5, () =>
                    {
                        // At start-effect event 5 the enemy moves and faces the target. The end
                        // effect's side is chosen after that turn.
                        this.transform.position = flashPosition;
                        FaceToTarget((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, false);

                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashEnd" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                        ToolExpand.CreateEffect(effectPrefabPath, this, this.transform.position, Quaternion.identity, (ec_FlashEnd) =>
                        {
                            //创建闪烁音效
                            SoundManage.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, this.transform.position, soundResourcesPrefabsPath + "FlashEnd", this
                            , (audioSource) =>
                            {
                                if (!audioSource)
                                {
                                    return;
                                }

                                audioSource.Play();
                            });

                            ec_FlashEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>
                            {
                                {30, () =>
                                {
                                    // At end-effect event 30 the body reappears, flashing ends,
                                    // the end effect returns to the pool, and the 6-second flash
                                    // cooldown starts.
                                    ShowHideBody(true);
                                    isFlashing = false;

                                    FaceToTarget((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, false);

                                    ec_FlashEnd.PushPool();
                                    this.StartCountdownTiming(this, "FlashingCDTime", flashingCDTime, 0, () =>
                                    {
                                        allowflashing = true;
                                    });
                                } },
                            });
                        }, false, true);
                    } }
                });
        }, false, true);
    }
}
