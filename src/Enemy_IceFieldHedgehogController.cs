/*
 * Sets up the hedgehog enemy of the fifth map and runs its attacks through animation events.
 * InitCharacterController either takes CharacterData from a save or rolls new values, then hands
 * over to the base init. PlayAttackAnimation picks an animator state from the horizontal distance
 * to the target. Those clips call the public methods below as keyframe events, and each method
 * spawns an effect whose collider, sound and position changes are keyed to frame numbers through
 * SetEventActionDictionary. The charged skill has two halves: a start effect hides the body and
 * drops it to the ground, and an end effect brings it back beside the target. DeathAnimationEnd
 * swaps the body for an explosion that throws ice thorns and then runs CreateBounty.
 */
using DG.Tweening; // 注意使用到了DoTween动画插件
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class Enemy_IceFieldHedgehogController : EnemyController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //设置资源加载路径(包括特效和声音)
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_Hedgehog";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Hedgehog/";
        soundResourcesPrefabsPath = "Enemy/IceField/Hedgehog/";

        // Each instance rolls its own values, so a group of hedgehogs does not move or attack in
        // lockstep. Float Random.Range includes both ends, so Speed lands in 4.0–5.0 and
        // FightingMoveSpeed in 14.5–15.5.
        Speed = 4.5f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 15f + UnityEngine.Random.Range(-0.5f, 0.5f);    //攻击的时候速度更快
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.5f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);  //随机等待移动的时间
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);

        beHurtToDizzyThreshold = 0.3f;

        //初始化当前的地图编号(设置为第5张地图)
        AtMapIndex = 5;

        //如果提供了存储文件数据(如果没有提供存储文件,则设置为默认值)
        if (characterSaveFileData != null)
        {
            // A save keeps the HP, attack and toughness it rolled earlier, so nothing is
            // re-rolled. Only toughness is topped up, through RestoreToughness.
            CharacterData = characterSaveFileData.CharacterData;

            //恢复眩晕条
            RestoreToughness();
        }
        else
        {
            //基础血量(随机+-0.15血量)
            float baseHP = 60;
            // Worked case at AtMapIndex 5: a health roll of 0.1 gives MaxHP = 60 + 4 * 60 * 0.1 =
            // 84. An attack roll of 0.1 then raises AttackPower below from 10 to 10 + 4 * 10 * 0.1
            // = 14. HP and Toughness are set only after these lines, so both start full.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = baseHP + (AtMapIndex - 1) * baseHP * UnityEngine.Random.Range(randomAdditionalHPMin,randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),  //随机+-0.15攻击力
                MaxToughness = 30,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1,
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
            //如果自身的正下方是地面,则有X%概率后跳(注意是位于自身背部的瞬间位置,后面可以根据实际情况进行后续调整)
            if (GetGround(out _, BodyDirection.position + BodyDirection.right * -10, default, BodyDirection.localPosition.y + 2) && ToolExpand.RandomProbability(50))
            {
                //设置后跳动画
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack_BackJump", 0.25f, 0);

                //允许打断动画(不需要等待攻击间隔)
                allowBreakAnimation = true;
            }
            else
            {
                //否则设置默认攻击动画(左对角线攻击)
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0);
            }
        }
        else
        {
            //否则走技能攻击动画
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackStart", 0.25f, 0);
        }
    }


    /// <summary>
    /// 当死亡动画结束调用
    /// </summary>
    public override void DeathAnimationEnd()
    {
        //死亡位置(当前的位置,且高度贴地面)
        Vector3 deathPosition = (Vector2)transform.position;
        // Drops the death point onto the ground found within 100 units. The Vector2 cast above has
        // already set z to 0, and with no hit the current height is kept.
        if (GetGround(out groundHitInfo, default, default, 100))
        {
            deathPosition.y = groundHitInfo.point.y;
        }

        //生成死亡爆炸的特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_DeathExplosion";
        // Everything after death hangs off this explosion effect. Its frame events hide the body,
        // play the sound and throw the thorns, and its stop callback runs CreateBounty.
        ToolExpand.CreateEffect(effectPrefabPath, null, deathPosition, BodyDirection.rotation, ec_DeathExplosion =>
        {
            //设置动画触发函数
            EffectController effectController = ec_DeathExplosion;
            Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
            // Frame 0 deactivates the whole character, so the sound at frame 20 is attached to the
            // explosion object instead of this one.
            keyFrameFunctionDictinary.Add(0, () =>
            {
                //先隐藏角色
                gameObject.SetActive(false);
            });
            keyFrameFunctionDictinary.Add(20, () =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_DeathExplosion.gameObject, soundResourcesPrefabsPath + "DeathExplosion", (audioSource) =>
                {
                    // CreateSound hands the source back through the callback; a missing source is
                    // skipped rather than played.
                    if (!audioSource)
                        return;

                    audioSource.Play();
                });
            });
            keyFrameFunctionDictinary.Add(40, () =>
            {
                //创建一圈的冰刺特效(5个)
                int createIcThornCount = 5;    //固定5个
                float createFanAngle = 160;     //径向投掷的扇形角度
                float createFanAngleOffset = 10;    //角度的偏移
                float angleLength = createFanAngle / (createIcThornCount - 1);   //角度长度
                // Overwrites the captured effectPrefabPath. The explosion was already created from
                // the earlier value, so only the thorn spawns use this path.
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DeathExplosion_IceThorn";
                for (int i = 0; i < createIcThornCount; i++)
                {
                    Quaternion rotation = Quaternion.AngleAxis(createFanAngleOffset + i * angleLength, Vector3.forward);
                    // The thorns start at the body's flattened position, not the ground-snapped
                    // deathPosition. The inactive transform still holds where the character died.
                    ToolExpand.CreateEffect(effectPrefabPath, null, (Vector2)transform.position, rotation, ec_IceThorn =>
                    {
                        //设置伤害值
                        ec_IceThorn.SetHurtValue(CharacterData.AttackPower);

                        //设置存在时间(2秒)
                        ec_IceThorn.SetAllowExistTime(2f);

                        //碰撞到子弹时自动消失
                        ec_IceThorn.SetIsTriggerDisappear(true);

                        //开启碰撞体
                        ec_IceThorn.OpenClosedCollider(true, true);


                        //给冰刺添加向右的力
                        ec_IceThorn.AddForce(25f * ec_IceThorn.transform.right);

                        //当碰撞到墙壁或者天花板时,自动消除
                        ec_IceThorn.AddOnTriggerEnterCallBack("Enter_WallCeiling", (other) =>
                        {
                            //碰到墙壁或天花板时,自动消除
                            if (other.transform.CompareTag("Wall") || other.transform.CompareTag("Ceiling"))
                            {
                                // A wall or ceiling hit returns the thorn to the pool, so it does
                                // not wait out its 2 second lifetime.
                                ec_IceThorn.PushPool();
                            }
                        });
                    }, false, false);
                }
            });
            effectController.SetEventActionDictionary(keyFrameFunctionDictinary);

            //特效停止回调(收集死亡资源,并关闭激活)
            ec_DeathExplosion.SetStopCallBack(CreateBounty);
        });
    }

    /// <summary>
    /// 创建攻击的声音(动画关键帧调用)
    /// </summary>
    public void CreateAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
        {
            if (!audioSource)
                return;

            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建攻击特效(动画关键帧调用)
    /// </summary>
    public void CreateAttackEffect()
    {
        //生成攻击的特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            //添加受伤闪烁的特效
            AddBeHurtHideEffect(effectController);

            //设置父物体为自己
            effectController.transform.SetParent(transform);

            //设置位置==自身
            effectController.transform.position = (Vector2)transform.position;

            //设置动画触发函数
            Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
            // The collider opens at frame 0 with an attack force of (50, 0), a shake time of 0.15
            // and a shake strength of 5 on both axes. It closes at frame 30.
            keyFrameFunctionDictinary.Add(0, () =>
            {
                effectController.OpenClosedCollider(true, true, new Vector3(50, 0), 0.15f, Vector2.one * 5);
            });

            keyFrameFunctionDictinary.Add(30, () =>
            {
                effectController.OpenClosedCollider(false, true);
            });

            effectController.SetEventActionDictionary(keyFrameFunctionDictinary);
        });
    }
    /// <summary>
    /// First half of the charged skill. If no ground lies within 100 units straight below, nothing
    /// happens and the body stays visible.
    /// </summary>
    public void CreateSkillAttackStartEffect()
    {
        //往自身的位置发射一条射线,确定实际生成特效的地面的位置
        RaycastHit hitInfo;
        if (!GetGround(out hitInfo, default, default, 100))
            return;

        // A hit that has no transform counts as no ground.
        if (!hitInfo.transform)
            return;

        //创建蓄力攻击的预警特效(开始)
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackStart";
        // Places the warning effect at the character's x on the ground surface; z defaults to 0.
        Vector3 createStartPosition = new Vector3(transform.position.x, hitInfo.point.y);
        ToolExpand.CreateEffect(effectPreabsPath, this, createStartPosition, Quaternion.identity, (effectController) =>
        {
            //设置动画触发函数
            Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
            // At frame 0 the body, its vertical force and the HP and toughness bars are put away.
            // The character is then placed on the ground point, so CreateSkillAttackEndEffect
            // later reads a ground-level y.
            keyFrameFunctionDictinary.Add(0, () =>
            {
                //隐藏角色
                ShowHideBody(false);

                //取消角色的Y轴力(角色下足重力0,并且如果角色的Y轴为负数时,重力会减速上升)
                CancelAttackForceY();

                //隐藏HP和眩晕条条
                ShowHideUIList(false);

                //特效中间位置固定在地面上
                transform.position = new Vector3(transform.position.x, hitInfo.point.y, transform.position.z);
            });
            effectController.SetEventActionDictionary(keyFrameFunctionDictinary);

            //播放蓄力攻击的声音
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttackStart", (audioSource) =>
            {
                if (!audioSource)
                    return;

                audioSource.Play();
            });
        });
    }
    /// <summary>
    /// Keyframe wrapper that passes false to OpenCloseCollider.
    /// </summary>
    public void ClosedCollider()
    {
        OpenCloseCollider(false);
    }
    /// <summary>
    /// Second half of the charged skill. The landing point is fixed when this is called: 0.1 units
    /// to a random side of the target's x, at the character's own height and z. A target that moves
    /// afterwards is not followed.
    /// </summary>
    public void CreateSkillAttackEndEffect()
    {
        //创建蓄力攻击的预警特效(结束)
        //发射点(目标x位置正负0.1)
        Vector3 endPosition = new Vector3(targetController.transform.position.x + (ToolExpand.RandomProbability(50) ? 1 : -1)* 0.1f, transform.position.y, transform.position.z);
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttackEnd", this, (Vector2)endPosition, Quaternion.identity, (effectController) =>
        {
            //设置动画触发函数
            Dictionary<int, UnityAction> keyFrameFunctionDictinary = new Dictionary<int, UnityAction>();
            // At frame 50 the hidden character moves to that point, turns toward the target,
            // becomes visible and restarts SkillAttackEnd from its first frame. The hit window
            // then runs from frame 54 to 72.
            keyFrameFunctionDictinary.Add(50, () =>
            {
                transform.position = endPosition;   //思路就是把自己抬起到40帧,展示一个懒散-突然攻击的视觉效果
                FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);
                //显示角色
                ShowHideBody(true);
                CharacterAnimator.Play("Base Layer.SkillAttack.SkillAttackEnd", 0, 0f);
            });
            keyFrameFunctionDictinary.Add(54, () =>
            {
                effectController.OpenClosedCollider(true, true);
            });
            keyFrameFunctionDictinary.Add(72, () =>
            {
                effectController.OpenClosedCollider(false, true);
            });
            effectController.SetEventActionDictionary(keyFrameFunctionDictinary);

            //播放蓄力攻击的声音
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttackEnd", (audioSource) =>
            {
                if (!audioSource)
                    return;

                audioSource.Play();
            });
        });

    }

}
