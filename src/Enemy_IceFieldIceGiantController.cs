/*
 * Sets up the ice giant enemy of the fifth map, a sturdier enemy whose attacks run through
 * animation events. InitCharacterController rolls speeds and CharacterData, or takes them from a
 * save, before calling the base init. PlayAttackAnimation chooses a back jump, one of two melee
 * swings recorded in the animator float AttackWayIndex, or a ranged skill. The back jump is gated
 * by allowSkillAttackBack, which AttackFinish re-enables after a cooldown. The keyframe methods
 * read that animator state to pick effect prefabs, and the skill effect starts a timer that plants
 * ice thorns step by step to both sides until walls stop them.
 */
using DG.Tweening; // 注意使用到了DoTween动画插件
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_IceFieldIceGiantController : EnemyController
{
    //技能攻击行为-后跳往后间隔时间
    private readonly float skillAttackBackCDTime = 6f;

    //允许技能攻击往后跳攻击
    private bool allowSkillAttackBack = true;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //设置资源加载路径(包括特效和声音)
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_IceGiant";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/IceGiant/";
        soundResourcesPrefabsPath = "Enemy/IceField/IceGiant/";


        // Speed rolls in 4.5–5.5 and FightingMoveSpeed copies that same roll, so the giant keeps
        // its speed when fighting.
        Speed = 5 + UnityEngine.Random.Range(-0.5f, 0.5f);    //移动速度比黄色猪人慢
        FightingMoveSpeed = Speed;    //攻击时移动速度
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.5f);   //攻击间隔
        WaitMoveTime = UnityEngine.Random.Range(1f, 2f);     //等待数值(会在第一次越过玩家时,会触发一个移动到背部的位置)
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);     //冲刺

        //初始化当前的地图编号(设置为第5张地图)
        AtMapIndex = 5;

        //如果提供了存储文件数据(如果没有提供存储文件,则设置为默认值)
        if (characterSaveFileData != null)
        {
            // A save supplies the rolled stats unchanged; only toughness is refilled through
            // RestoreToughness.
            CharacterData = characterSaveFileData.CharacterData;

            //恢复眩晕条
            RestoreToughness();
        }
        else
        {
            //基础血量(随机+-0.15血量)
            float baseHP = 120;
            // Same map scaling as the hedgehog but with a base of 120: a health roll of 0.1 gives
            // 120 + 4 * 120 * 0.1 = 168 MaxHP. MaxToughness 80 and BeHurtLevel 3 make the giant
            // hard to stagger.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = baseHP + (AtMapIndex - 1) * baseHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),  //随机+-0.15攻击力
                MaxToughness = 80,  //极难被击倒
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 3,
            };

            //根据当前地图计算额外攻击力(与第一张地图相比增加X倍攻击力)
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            //重置血量
            CharacterData.HP = CharacterData.MaxHP;
            //重置眩晕条
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        //调用父类的初始化方法(部分地方需要依赖Data来进行初始化)
        base.InitCharacterController(characterSaveFileData);
    }


    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        //如果自身的位置与目标的距离小于等于近战攻击距离
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            //如果自身的正下方是地面,且允许攻击后跳,并且当前攻击中没有触发过后跳,则有50%概率后跳(注意是位于自身背部的瞬间位置,后面可以根据实际情况进行后续调整)
            if (ToolExpand.RandomProbability(50) && allowSkillAttackBack && GetGround(out _, BodyDirection.position + BodyDirection.right * -10, Vector3.down, BodyDirection.localPosition.y + 2))
            {
                //设置后跳动画
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack_BackJump", 0.25f, 0);

                //使用了技能攻击后跳
                allowSkillAttackBack = false;
            }
            else
            {
                //否则设置默认攻击动画
                CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);

                //设置默认攻击动画(左对角线攻击)
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0);
            }
        }
        else
        {
            //否则走技能攻击动画
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack", 0.25f, 0);
        }
    }

    /// <summary>
    /// 攻击结束处理
    /// </summary>
    protected override void AttackFinish()
    {
        //调用父类的攻击结束
        base.AttackFinish();

        //如果不允许技能攻击后跳
        if (allowSkillAttackBack==false)
        {
            //开始技能攻击后跳倒计时
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackBackCDTime", skillAttackBackCDTime, 0, () =>
            {
                // Runs when the countdown of skillAttackBackCDTime (6) ends and reopens the back
                // jump. Until then a close-range attack always takes the swing branch.
                allowSkillAttackBack = true;
            }
            );
        }
    }


    #region 动画关键帧调用

    #region 创建攻击的特效

    /// <summary>
    /// 创建攻击特效(动画关键帧调用)
    /// </summary>
    public void CreateAttackEffect()
    {
        // The defaults leave the effect path empty, so an AttackWayIndex other than 1 or 2
        // produces nothing.
        int startColliderFrame=0;
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPreabsPath = string.Empty;
        string soundPreabsPath = string.Empty;
        // PlayAttackAnimation writes AttackWayIndex as 1 or 2 before entering the Attack state, so
        // this call must come from that state. The float is compared against the integer case
        // labels.
        switch (CharacterAnimator.GetFloat("AttackWayIndex"))
        {
            case 1:
                effectPreabsPath = "Effect_AttackWayA";
                soundPreabsPath = "Attack";

                // Way A's hitbox is live from frame 2 to 8, and way B's below from frame 4 to 10.
                // Both push by 10 to the right and shake with strength 5 for 0.15.
                startColliderFrame = 2;
                endColliderFrame = 8;
                attackForce = Vector3.right * 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                break;
            case 2:
                effectPreabsPath = "Effect_AttackWayB";
                soundPreabsPath = "Attack";

                startColliderFrame = 4;
                endColliderFrame = 10;
                attackForce = Vector3.right * 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                break;
            default:
                break;
        }

        if (string.IsNullOrEmpty(effectPreabsPath))
            return;

        //附加当前朝向的路径
        effectPreabsPath = loadResourcesPrefabsPath + effectPreabsPath + ( BodyDirection.right.x > 0 ? "_Right" : "_Left");

        //生成攻击的特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            //添加受伤闪烁的特效
            AddBeHurtHideEffect(effectController);

            //设置父物体为自己
            effectController.transform.SetParent(transform);

            //设置位置==自身
            effectController.transform.position = (Vector2)transform.position;

            //如果开启时间和结束时间一致,直接退出函数
            if (startColliderFrame == endColliderFrame)
                return;

            //设置动画触发函数
            Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
            keyFrameFunctionDictinary.Add(startColliderFrame, () =>
            {
                effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength);
            });

            keyFrameFunctionDictinary.Add(endColliderFrame, () =>
            {
                effectController.OpenClosedCollider(false, true);
            });

            effectController.SetEventActionDictionary(keyFrameFunctionDictinary);


            //判断声音的路径
            if (!string.IsNullOrEmpty(soundPreabsPath))
            {
                //播放攻击声音
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + soundPreabsPath, (audioSource) =>
                {
                    if (!audioSource)
                        return;

                    audioSource.Play();
                });
            }
        });
    }

    #endregion

    #region 技能攻击特效

    /// <summary>
    /// 创建攻击的声音(动画关键帧调用)
    /// </summary>
    public void CreateSkillAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (!audioSource)
                return;

            audioSource.Play();
        });
    }

    #region 创建技能攻击的特效
    /// <summary>
    /// Uses the same facing suffix. Its hurt value scales like attack power but from a base of 15:
    /// a roll of 0.1 gives 15 + 4 * 15 * 0.1 = 21.
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        //技能攻击-创建的路径
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        //生成攻击的特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity, (ec_SkillAttack) =>
        {

            //添加受伤闪烁的特效
            AddBeHurtHideEffect(ec_SkillAttack);

            //设置父物体为自己
            ec_SkillAttack.transform.SetParent(transform);

            //设置位置==自身
            ec_SkillAttack.transform.position = (Vector2)transform.position;

            //设置伤害值
            ec_SkillAttack.SetHurtValue(15 + (AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage);

            //设置动画触发函数
            Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
            // The slam is harmful from frame 5 to 21, and the thorn rows launch at frame 8 while
            // it is still active.
            keyFrameFunctionDictinary.Add(5, () =>
            {
                ec_SkillAttack.OpenClosedCollider(true, true);
            });
            keyFrameFunctionDictinary.Add(8, () =>
            {
                CreateSkillAttackEffectIcThorn();
            });
            keyFrameFunctionDictinary.Add(21, () =>
            {
                ec_SkillAttack.OpenClosedCollider(false, true);
            });
            ec_SkillAttack.SetEventActionDictionary(keyFrameFunctionDictinary);
        },false
        );
    }

    /// <summary>
    /// 创建技能攻击的冰刺
    /// </summary>
    private void CreateSkillAttackEffectIcThorn()
    {
        //05.07：摄像机抖动
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, new Vector3(10, 55));


        // The closure shares createIndex and the two direction flags across timer ticks, so a side
        // blocked once stays blocked for the rest of the run.
        float createOffsetTime = 0.1f;
        int createIndex = 0;

        //往两个方向射击,如果当前方向存在墙壁,就不再继续射击
        bool noCreateLeftDirection = false;
        bool noCreateRightDirection = false;

        //设置创建的位置
        Vector3 originalCreatePosition = (Vector2)transform.position + (Vector2)BodyDirection.right * 2.43f;

        //创建蓄力攻击的预警特效(开始)
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_IceThorn";
        // Each tick, spaced by createOffsetTime, increments createIndex before use. The first pair
        // lands 1.5 units either side of the origin, the next pair at 3, and so on.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateSkillAttackEffectIcThorn", createOffsetTime, 5, () =>
        {
            //每5帧增加一个间隔
            createIndex++;

            for (int i = 0; i < 2; i++)
            {
                //如果当前方向不生成(例如遇到了墙壁)
                if ((i == 0 && noCreateLeftDirection) || (i == 1 && noCreateRightDirection))
                {
                    continue;
                }

                // i = 0 gives (-1, 0, 0) for the left row and i = 1 gives (1, 0, 0) for the right
                // row.
                Vector3 direction = Vector3.right * (2 * i - 1);

                //计算当前的生成索引的位置(每次递加0.x的偏移)
                Vector3 createPosition = originalCreatePosition + (1.5f * createIndex * direction);

                //碰撞到地面才创建
                bool allowCreate = false;
                // Probes a sphere of radius 0.5 in SceneObjectLayer. A Wall hit blocks this side
                // for good and cancels the spawn even if ground was already found. Otherwise any
                // Ground or ThroughGround collider allows it, so a point over a gap spawns nothing
                // but the row still continues.
                foreach (var item in Physics.OverlapSphere(createPosition, 0.5f, LayerMask.GetMask("SceneObjectLayer")))
                {
                    //碰撞到墙壁直接退出
                    if (item.transform.tag == "Wall")
                    {
                        //设置当前方向不允许生成
                        if (i == 0)
                        {
                            noCreateLeftDirection = true;
                        }
                        else
                        {
                            noCreateRightDirection = true;
                        }

                        allowCreate = false;
                        break;
                    }

                    if (item.transform.tag == "Ground" || item.transform.tag == "ThroughGround")
                    {
                        allowCreate = true;
                    }
                }

                if (allowCreate)
                {
                    // Each thorn gives a lighter camera shake, deals the same hurt value as the
                    // slam and is harmful from frame 1 to 23.
                    ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, Quaternion.identity, (ec_IcThorn) =>
                    {
                        //05.07：摄像机抖动
                        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, new Vector3(5, 15));

                        //设置伤害值
                        ec_IcThorn.SetHurtValue(15 + (AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage);
                        //设置动画触发函数
                        Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
                        keyFrameFunctionDictinary.Add(1, () =>
                        {
                            ec_IcThorn.OpenClosedCollider(true, true);
                        });
                        keyFrameFunctionDictinary.Add(23, () =>
                        {
                            ec_IcThorn.OpenClosedCollider(false, true);
                        });
                        ec_IcThorn.SetEventActionDictionary(keyFrameFunctionDictinary);
                    });
                }
            }
        }
        );
    }
    #endregion

    #endregion
    #endregion
}
