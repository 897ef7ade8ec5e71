/*
 * Sets up an ice-field bear enemy on top of EnemyController and runs its normal and skill attacks.
 * Initialization sets resource paths and randomized movement timing. It then either takes saved
 * character data or builds new stats scaled by map index, and only then calls the base init.
 * PlayAttackAnimation chooses between the two attacks, and AttackFinish starts a cooldown that
 * turns the skill attack back on. The public Create methods spawn sounds and effect objects whose
 * colliders open and close on event indices given in dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy_IceFieldBearController : EnemyController
{
    /// <summary>
    /// Length passed to the countdown that AttackFinish starts before the skill attack can be
    /// picked again.
    /// </summary>
    readonly float skillAttackCDTime = 2;
    /// <summary>
    /// Gate shared by PlayAttackAnimation and AttackFinish: it is cleared when the skill animation
    /// plays and set again only by the countdown callback.
    /// </summary>
    bool allowSkillAttack = true;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_Bear";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Bear/";
        soundResourcesPrefabsPath = "Enemy/IceField/Bear/";

        // Speed falls in [4.5, 5.5), and fighting movement uses the same value.
        Speed = 5 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0, 0.5f);
        WaitMoveTime = Random.Range(0.5f, 1);
        AllowMovingTime = Random.Range(5f, 10f);

        beHurtToDizzyThreshold = 0.3f;

        // Must be set before the stat formulas below, which scale by AtMapIndex - 1, here 4.
        AtMapIndex = 5;
        if (characterSaveFileData != null)
        {
            // Loaded data replaces generated stats, and only this path calls RestoreToughness.
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float defaultMaxHP = 150;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = defaultMaxHP + (AtMapIndex - 1) * defaultMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 80,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 3
            };
            // Runs after the initializer because it reads the rolled percentage; with 0.2,
            // AttackPower = 15 + 4 * 15 * 0.2 = 27.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            // New enemies start with full HP and toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        // Base init runs last so it sees the CharacterData chosen above.
        base.InitCharacterController(characterSaveFileData);

        CreateBodyBuffEffect(loadResourcesPrefabsPath + "Effect_BodyBuff");
    }

    protected override void PlayAttackAnimation()
    {
        // The skill attack has a 50% chance, but only while it is off cooldown; every other case
        // plays the normal attack.
        if (ToolExpand.RandomProbability(50) && allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f);
            allowSkillAttack = false;
            allowBreakAnimation = true;
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
        }
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();
        // Only the skill path clears the flag, so normal attacks never start this countdown.
        if (!allowSkillAttack)
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                allowSkillAttack = true;
            });
    }

    //播放攻击声效
    public void CreateAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", delegate (AudioSource audioSource)
        {
            // The callback may receive a missing source, so it returns without playing.
            if (!audioSource)
                return;

            audioSource.Play();
        });
    }

    //生成攻击出招时的实体
    public void CreateAttackEffect()
    {
        // Knockback shared by all three hit windows below.
        Vector3 attackForce = new Vector3(17.5f, 0);
        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10;

        // The facing picks the "_Right" or "_Left" prefab when BodyDirection.right.x > 0. The
        // negativeInfinity position is replaced once the effect is created.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            // The Vector2 cast drops z, so the effect sits at the bear's x and y with z set to 0.
            effectController.transform.position = (Vector2)transform.position;
            // The collider opens at keys 0, 30 and 56 and closes at 8, 38 and 65, giving three
            // separate hit windows.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                { 0, ()=>effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength) },
                { 8, ()=>effectController.OpenClosedCollider(false) },

                { 30, ()=>effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength) },
                { 38, ()=>effectController.OpenClosedCollider(false) },

                { 56, ()=>effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength) },
                { 65, ()=>effectController.OpenClosedCollider(false) },
            }
            );
        });
    }

    //生成技能攻击时的实体
    public void CreateSkillAttackEffect()
    {
        //播放声效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", delegate (AudioSource audioSource)
        {
            if (!audioSource)
                return;

            audioSource.Play();
        });
        //创建技能开始的特效
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackStart";
        // The start effect takes the body rotation and stays parented at the bear's local origin.
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, BodyDirection.rotation, delegate (EffectController ec_SkillAttackStart)
        {
            AddBeHurtHideEffect(ec_SkillAttackStart);
            ec_SkillAttackStart.transform.SetParent(transform);
            ec_SkillAttackStart.transform.localPosition = Vector3.zero;
            ec_SkillAttackStart.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                { 5,
                    ()=>
                    {
                        //震动
                        BaseSingleManage<CameraManage>.Instance.Shake(1, new Vector2(20, 10));

                        //创建技能攻击出现的实体
                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack";
                        // The captured effectPreabsPath is reassigned inside these closures before
                        // each CreateEffect call that uses it.
                        int createCount = 5;
                        for (int i = 0; i < createCount; i++)
                        {
                            // createCount / 2 is the integer 2, so i - 2 runs from -2 to 2, and
                            // the x offsets are -15, -7.5, 0, 7.5 and 15. Each spawn point is 2.5
                            // above the top of the camera range.
                            Vector3 createPos = new Vector3(transform.position.x + (i - (createCount / 2)) * 7.5f, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + 2.5f);

                            ToolExpand.CreateEffect(effectPreabsPath, this, createPos, Quaternion.identity, delegate (EffectController ec_SkillAttack)
                            {
                                ec_SkillAttack.SetIsTriggerDisappear(true);
                                // With a percentage of 0.2, the damage is 20 + 4 * 20 * 0.2 = 36.
                                ec_SkillAttack.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                ec_SkillAttack.OpenClosedCollider(true, true, new Vector3(5, 0));
                                //检测命中地面的情况
                                ec_SkillAttack.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other)
                                {
                                    // On ground contact the falling object stops, spawns a
                                    // hit-ground effect where it is and returns to the pool.
                                    if (other.CompareTag("Ground"))
                                    {
                                        //地面在身体上方时不处理
                                        if (other.transform.position.y > BodyDirection.position.y)
                                            return;

                                        ec_SkillAttack.rb.velocity = Vector3.zero;

                                        //创建特效
                                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackHitGround";
                                        ToolExpand.CreateEffect(effectPreabsPath, this, ec_SkillAttack.transform.position);

                                        ec_SkillAttack.PushPool();
                                    }
                                });
                                //命中后检测
                                ec_SkillAttack.SetHurtEndCallBack(delegate (CharacterController playerController)
                                {
                                    // Only a hit target that exists and is still alive gets the
                                    // stun status with value 1.
                                    if (playerController && !playerController.IsDeath)
                                        playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, 1);
                                });
                            }, false, false);
                        }
                    }
                },
            });
        });
    }
}
