/*
 * Drives a goblin enemy that fights with a wine barrel. It rolls or restores its stats, takes the
 * player as target from raycast hits, chooses between a close swing and a barrel throw, and spawns
 * the effects, colliders and sounds that animation events request. PlayAttackAnimation writes the
 * AttackWayIndex animator float, and CreateAttackEffect reads it back to choose the effect for
 * that swing. The throw launches a barrel toward where the target stood at throw time; on landing,
 * CreateExplosionEffect plays a wind-up effect that spawns the damaging explosion.
 * InitCharacterController must run first, because it sets the resource paths and the barrel
 * transform the other methods use.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.Events;



public class Enemy_ForestBigGoblinController : EnemyController

{

    //武器_酒桶 变换组件

    private Transform weapon_WineBarrel;



    //初始化角色属性

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)

    {

        ResourcePrefabPath = "Prefabs/RandomMap/Forest/EnemyPrefabs/Forest_BigGoblin";



        loadResourcesPrefabsPath = "Prefabs/Enemy/Forest/BigGoblin/";//加载资源预制体路径

        soundResourcesPrefabsPath = "Enemy/Forest/BigGoblin/";//音效资源预制体路径



        // Random.Range on floats includes both ends, so Speed falls between 5.0 and 6.0, and the
        // chase speed copies it.
        Speed = 5.5f + Random.Range(-0.5f, 0.5f);

        FightingMoveSpeed = Speed;//追击目标移速等于速度

        AttackIntervalTime = Random.Range(0.25f, 1f);

        WaitMoveTime = Random.Range(0.5f, 1f);

        AllowMovingTime = Random.Range(5f, 10f);

        beHurtToDizzyThreshold = 0.9f;//被击眩晕阈值

        isCloseCombatEnemy = false;

        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;//固定武器攻击手相关属性为右手



        // Looked up by name on each initialization; when it is missing, the swing trail and the
        // throw fall back to the hand bone on the facing side.
        weapon_WineBarrel = ToolExpand.FindTransformByName(transform, "Forest_BigGoblin_WineBarrel");



        // With AtMapIndex set to 1, every (AtMapIndex - 1) bonus term below is zero, so MaxHP is
        // exactly 60 and AttackPower stays 10 whatever the percentages roll.
        AtMapIndex = 1;

        // A saved record, such as the one EnemyManage.LoadEnemyListData passes, replaces the stats
        // wholesale; its HP is kept as saved and RestoreToughness is called instead.
        if (characterSaveFileData != null)

        {

            CharacterData = characterSaveFileData.CharacterData;

            RestoreToughness();//恢复韧性值

        }

        else

        {

            float baseMaxHP = 60f;

            CharacterData = new CharacterDataClass

            {

                MaxHP = baseMaxHP + ((AtMapIndex - 1) * baseMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax)),//最大生命值

                AttackPower = 10,

                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),//额外攻击力百分比

                MaxToughness = 40,//最大韧性值(参考艾尔登法环初始40)

                RestoreToughnessTime = 20,//恢复韧性值时间

                RestoreToughnessValue = 10,//恢复韧性值数值

                BeHurtLevel = 2,//受伤等级

            };

            // The bonus scales with map index and the rolled percentage; for example, index 3 with
            // 0.2 gives 10 + 2 × 10 × 0.2 = 14.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;



            // Only freshly rolled enemies start with full HP and toughness.
            CharacterData.HP = CharacterData.MaxHP;

            CharacterData.Toughness = CharacterData.MaxToughness;

        }



        // The base call comes last so it sees the paths, timings and CharacterData set above.
        base.InitCharacterController(characterSaveFileData);

    }



    /// <summary>

    /// 通过射线击中对象获取目标变换组件

    /// </summary>

    /// <param name="hitInfos">射线击中对象</param>

    /// <returns>目标变换组件</returns>

    protected override Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)

    {

        if (hitInfos is not null && hitInfos.Length > 0)

        {

            List<RaycastHit> hitInfoList = new List<RaycastHit>();

            hitInfoList.AddRange(hitInfos);

            // Nearest hit first, so the walk below meets blockers in order of distance.
            hitInfoList.Sort((hitA, hitB) => (hitA.distance > hitB.distance) ? 1 : -1);



            foreach (RaycastHit hitInfo in hitInfoList)

            {

                if (hitInfo.transform)

                {

                    // An InteractiveItem in front ends the search with no target, so a player
                    // behind one is not picked; hits with no transform or with other tags are
                    // passed over.
                    if (hitInfo.transform.tag == "InteractiveItem")

                    {

                        break;

                    }

                    else if (hitInfo.transform.tag == "Player")

                    {

                        return hitInfo.transform;

                    }

                }

            }

        }

        

        return null;

    }



    //播放攻击动画

    protected override void PlayAttackAnimation()

    {

        // OnlySkillAttackDetect probes for ground below both bodies, with a reach of body height
        // plus 2. It returns true when both probes hit and the ground heights differ by at least
        // 2, or when onMoveBorder is set. The second probe runs only if the first one hit.
        if (OnlySkillAttackDetect())

        {

            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0f);

            allowBreakAnimation = true;

        }

        else if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)

        {

            // The close check compares x only. Way 1 is chosen when
            // ToolExpand.RandomProbability(50) returns true, otherwise way 2, and
            // CreateAttackEffect reads this value back.
            CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);

            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0f);

        }

        else

        {

            // Out of close range the goblin throws instead; both skill branches set
            // allowBreakAnimation, which CreateSkillAttackEffect clears once the barrel exists.
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0f);

            allowBreakAnimation = true;

        }

    }



    //攻击完成

    protected override void AttackFinish()

    {

        base.AttackFinish();

    }



    //仅使用技能攻击检测

    private bool OnlySkillAttackDetect()

    {

        //创建两条射线（检测是否在地面上）

        bool isOnGround = GetGround(out RaycastHit hitInfo1, BodyDirection.position, default, BodyDirection.localPosition.y + 2f);



        //若挨着边线 或 高低位置相差超过2 则仅使用技能攻击

        return ((isOnGround && GetGround(out RaycastHit hitInfo2, targetController.BodyDirection.position, default, targetController.BodyDirection.localPosition.y + 2f) && Mathf.Abs(hitInfo1.point.y - hitInfo2.point.y) >= 2f) || onMoveBorder);

    }



    /// <summary>

    /// 攻击结束后退（动画事件）

    /// </summary>

    public void AttackEndBackJump()

    {

        // Facing is forced toward the target first, so the ground probe 10 units behind the body
        // looks on the side away from the target.
        FaceToTarget(((Vector2)targetController.transform.position - (Vector2)transform.position), isAttacking, true);//面向目标（强制转向）



        //若已获取敌对目标

        if (targetController)

        {

            //创建射线（检测在地面上）

            bool isOnGround = GetGround(out RaycastHit hitInfo1, BodyDirection.position - (BodyDirection.right * 10), default, BodyDirection.localPosition.y + 2f);



            // The back jump plays only when there is ground to land on behind.
            if (isOnGround)

            {

                allowBreakAnimation = true;



                CharacterAnimator.Play("Base Layer.BackJump", 0, 0f);

            }

        }

    }



    /// <summary>

    /// 创建攻击特效（动画事件）

    /// </summary>

    /// <param name="effectIndex">特效索引(1=酒桶,2=地面)</param>

    public void CreateAttackEffect(int effectIndex)

    {

        // The callbacks below capture these locals by reference and run later, so they see the
        // values the switch assigns after the callbacks are built.
        int createColliderFrame = 0;//创建碰撞器帧

        int destroyColliderFrame = 0;//摧毁碰撞器帧

        Vector3 attackForce = Vector3.zero;//攻击力

        float cameraShakeTime = 0;//摄像机震动时间

        Vector3 cameraShakeStrength = Vector3.negativeInfinity;//摄像机震动力度

        string effectPrefabPath = string.Empty;//特效预制体路径

        string soundPrefabPath = string.Empty;//音效预制体路径



        //创建特效回调事件



        UnityAction<EffectController> createCallBack = new UnityAction<EffectController>((EffectController ec) =>

        {

            // Default placement: a child of the enemy at its x and y, with z zeroed by the Vector2
            // cast, and rotated like the body.
            ec.transform.SetParent(transform);

            ec.transform.position = (Vector2)transform.position;

            ec.transform.rotation = BodyDirection.rotation;



            // Equal frames mean no hit window, and returning here also keeps Dictionary.Add from
            // throwing on a duplicate key.
            if (createColliderFrame == destroyColliderFrame)

            {

                return;

            }



            Dictionary<int, UnityAction> actionDictionary = new Dictionary<int, UnityAction>();

            // The collider opens at the create frame with the captured force and shake values and
            // closes at the destroy frame.
            actionDictionary.Add(createColliderFrame, () => { ec.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true); });//碰撞器

            actionDictionary.Add(destroyColliderFrame, () => { ec.OpenClosedCollider(false, true); });//碰撞器

            ec.SetEventActionDictionary(actionDictionary);

        });



        //根据攻击方式索引切换攻击方式

        if (CharacterAnimator.GetFloat("AttackWayIndex") == 1)

        {

            effectPrefabPath = "Effect_AttackWayA";



            switch (effectIndex)

            {

                case 1://攻击WayA_酒桶特效(拖尾攻击酒桶特效)



                    effectPrefabPath += "_WineBarrel";



                    // Plain assignment replaces the default callback. The trail is parented to the
                    // barrel, or to the facing-side hand bone, and it gets no collider window from
                    // here.
                    createCallBack = (ec) =>

                    {

                        Transform weaponTransform = weapon_WineBarrel ? weapon_WineBarrel : (BodyDirection.right.x > 0) ? ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand") : ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand");

                        ec.transform.SetParent(weaponTransform);

                        ec.transform.localPosition = Vector3.zero;

                        ec.transform.localRotation = Quaternion.identity;

                    };



                    // This sound is created on the enemy right away, before the effect itself is
                    // loaded.
                    SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "AttackWayA", (audioSource) =>

                    {

                        if (!audioSource)

                        {

                            return;

                        }



                        audioSource.Play();

                    });

                    break;

                case 2://攻击WayA_地面特效



                    effectPrefabPath += "_Ground";



                    // A hit window from frame 0 to 5; += keeps the default callback, so the slam
                    // effect starts attached to the enemy.
                    createColliderFrame = 0;

                    destroyColliderFrame = 5;

                    attackForce = new Vector3(15, 0);



                    createCallBack += (ec) =>

                    {

                        //脱离敌人

                        ec.AddEventAction(1, () =>

                        {

                            // At event 1 the effect detaches and keeps its world position instead
                            // of following the enemy.
                            ec.transform.SetParent(null);



                            CameraManage.Instance.Shake(0.15f, Vector2.one * 35);

                        });



                        //生成酒桶爆炸特效

                        ec.AddEventAction(2, () =>

                        {

                            // The explosion sits under the barrel on x but at the enemy's own
                            // height.
                            Vector3 createPosition = new Vector3(weapon_WineBarrel.position.x, transform.position.y);

                            CreateExplosionEffect(createPosition);//创建特效

                        });

                    };

                    break;

            }

        }

        else if (CharacterAnimator.GetFloat("AttackWayIndex") == 2)

        {

            effectPrefabPath = "Effect_AttackWayB";

            soundPrefabPath = soundResourcesPrefabsPath + "AttackWayB";



            // Way B's window runs from frame 3 to 8, and its sound is attached to the effect
            // object rather than the enemy.
            createColliderFrame = 3;

            destroyColliderFrame = 8;

            attackForce = new Vector3(15, 0);



            cameraShakeTime = 0.15f;

            cameraShakeStrength = Vector2.one * 10;

        }



        // The path is empty here only when AttackWayIndex is neither 1 nor 2.
        if (string.IsNullOrEmpty(effectPrefabPath))

        {

            return;

        }



        //创建特效

        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;

        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (ec) =>

        {

            // The effect is passed to AddBeHurtHideEffect before the chosen callback positions it.
            AddBeHurtHideEffect(ec);



            createCallBack?.Invoke(ec);



            if (!string.IsNullOrEmpty(soundPrefabPath))

            {

                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec.gameObject, soundPrefabPath, (audioSource) =>

                {

                    if (!audioSource)

                    {

                        return;

                    }



                    audioSource.Play();

                });

            }

        }, false, true, null, true, true);

    }



    /// <summary>

    /// 创建技能攻击音效（动画事件）

    /// </summary>

    public void CreateSkillAttackSound()

    {

        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>

        {

            if (!audioSource)

            {

                return;

            }



            audioSource.Play();

        });

    }



    /// <summary>

    /// 创建技能攻击特效（动画事件）

    /// </summary>

    public void CreateSkillAttackEffect()

    {

        //创建 酒桶技能攻击 特效



        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_WineBarrel";

        // Same fallback as the way A trail: the barrel transform if found, otherwise the hand bone
        // on the facing side.
        Transform weaponTransform = weapon_WineBarrel ? weapon_WineBarrel : (BodyDirection.right.x > 0) ? ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand") : ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand");



        Vector3 createPosition = (Vector2)weaponTransform.position;//生成位置初定为武器变换组件位置

        // Captured at this moment, so both the throw force and the landing test aim at where the
        // target stood when the throw began.
        Vector3 targetPosition = targetController.transform.position;//目标位置得到玩家变换组件位置



        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_WineBarrel) =>

        {

            // Cleared once the barrel exists, which ends the interrupt window that
            // PlayAttackAnimation opened.
            allowBreakAnimation = false;



            ec_WineBarrel.SetAllowExistTime(-1);//永驻时间为-1



            Dictionary<int, UnityAction> actionDictionary = new Dictionary<int, UnityAction>();

            actionDictionary.Add(0, () =>

            {

                // Gravity and the collider are switched on only at event 0, so the barrel flies
                // from that event onward.
                ec_WineBarrel.rb.useGravity = true;



                ec_WineBarrel.OpenClosedCollider(true, true);//打开碰撞器



                //根据当前 酒桶 与玩家的y和x值间的距离去确定受到向上抛掷的力



                //计算x方向受力



                float distance_X = Mathf.Abs(ec_WineBarrel.transform.position.x - targetPosition.x);//x方向距离等于（本体x方向）绝对值（（酒桶.x - 目标点值.x））



                //计算y方向受力



                float distance_Y1 = Mathf.Abs(ec_WineBarrel.transform.position.y - targetPosition.y) + 5f;//y方向距离等于（本体y方向）绝对值（（酒桶.y - 目标点值.y + 5））

                // Example: a barrel at y 2 and a target at y 0 give distance_Y1 7 and speed_upward
                // sqrt(350) ≈ 18.71. Because the barrel is not below the target, the vertical
                // force is 15 and velocity_Y is (15 + 18.71) × 0.02 ≈ 0.674, so a 6 unit x gap
                // yields a horizontal force of about 8.9.
                float speed_upward = Mathf.Sqrt((distance_Y1) / (0.02f));//向上速度(y) = 取平方根（y方向距离 / 0.02）


                // A barrel below the target gets speed_upward + 10 of vertical force; otherwise a
                // fixed 15.
                float distance_Y2_ofAddHeight = (ec_WineBarrel.transform.position.y < targetController.transform.position.y) ?
                    speed_upward + 10f : 15f;//累计上升高度


                float velocity_Y = (distance_Y2_ofAddHeight + speed_upward) * 0.02f;//（累计上升高度 + 向上速度） * 0.02



                //得到结果

                float scatterRange_X = distance_X / (velocity_Y);//x方向散布范围 = x方向距离 / ((累计上升高度 + 向上速度) * 0.02)

                // The horizontal sign comes from the body's facing, not from which side the target
                // is on.
                ec_WineBarrel.AddForce(new Vector3(scatterRange_X * BodyDirection.right.x, distance_Y2_ofAddHeight));
            });

            ec_WineBarrel.SetEventActionDictionary(actionDictionary);



            effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_WineBarrelTailing";

            ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (ec_WineBarrelTailing) =>

            {

                // The trail follows the barrel at zero offset until the stop callback detaches it.
                ec_WineBarrelTailing.transform.SetParent(ec_WineBarrel.transform);

                ec_WineBarrelTailing.transform.localPosition = Vector3.zero;



                ec_WineBarrel.SetStopCallBack(() =>

                {

                    ec_WineBarrelTailing.transform.SetParent(null);

                });

                ec_WineBarrel.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", (other) =>

                {

                    if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround")

                    {

                        // Contacts made while rising, or above the throw-time target height, are
                        // ignored; only a falling barrel at or below that height lands.
                        if (ec_WineBarrel && ec_WineBarrel.transform.position.y <= targetPosition.y && ec_WineBarrel.rb.velocity.y < 0)

                        {

                            ec_WineBarrel.rb.velocity = Vector3.zero;

                            ec_WineBarrel.rb.useGravity = false;



                            // Once stopped, the barrel is snapped onto the touched surface, and
                            // that position becomes the explosion origin.
                            ToolExpand.SetTransformOnGroundWallCeiling(ec_WineBarrel.transform, other, ec_WineBarrel.Colliders[0]);//设置变换组件在 地面/墙面/天花板



                            createPosition = (Vector2)ec_WineBarrel.transform.position;//创建位置等于创建特效位置

                            CreateExplosionEffect(createPosition);//创建爆炸前期特效



                            // The barrel goes back to the pool after the explosion wind-up has
                            // been requested.
                            ec_WineBarrel.PushPool();

                        }

                    }

                });

            }, false, false, null, true, true);

        }, false, false, null, true, true);

    }



    //创建爆炸特效

    private void CreateExplosionEffect(Vector3 createPosition)

    {

        // Runs in two stages: a wind-up effect with its impact sound, then at its event 55 the
        // damaging explosion at the same spot, after which the wind-up returns to the pool.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_WineBarrelExplosionStart";



        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_WineBarrelExplosionStart) =>

        {

            SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_WineBarrelExplosionStart.gameObject, soundResourcesPrefabsPath + "WineBarrelCollisionGround", (audioSource) =>

            {

                if (!audioSource)

                {

                    return;

                }



                audioSource.Play();

            });



            Dictionary<int, UnityAction> explosionStartActionDictionary = new Dictionary<int, UnityAction>();

            explosionStartActionDictionary.Add(55, () =>

            {

                effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_WineBarrelExplosion";



                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_WineBarrelExplosion) =>

                {

                    CameraManage.Instance.Shake(0.15f, new Vector2(15, 90));



                    // Damage uses the same map scaling as attack power: 15 at index 1, or 15 + 15
                    // × 0.5 = 22.5 at index 2 with a 0.5 percentage.
                    ec_WineBarrelExplosion.SetHurtValue(15 + ((AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage));



                    Dictionary<int, UnityAction> explosionActionDictionary = new Dictionary<int, UnityAction>();

                    // The hit window runs from event 5 to 25 and applies a horizontal force of 10.
                    explosionActionDictionary.Add(5, () =>

                    {

                        ec_WineBarrelExplosion.OpenClosedCollider(true, true, new Vector3(10, 0));

                    });

                    explosionActionDictionary.Add(25, () =>

                    {

                        ec_WineBarrelExplosion.OpenClosedCollider(false, true);

                    });

                    ec_WineBarrelExplosion.SetEventActionDictionary(explosionActionDictionary);

                    SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_WineBarrelExplosion.gameObject, soundResourcesPrefabsPath + "WineBarrelExplosion", (audioSource) =>

                    {

                        if (!audioSource)

                        {

                            return;

                        }



                        audioSource.Play();

                    });

                }, false, false, null, true, true);



                // The wind-up is pooled right after the explosion is requested; the explosion
                // callback uses only createPosition, not the wind-up object.
                ec_WineBarrelExplosionStart.PushPool();

            });

            ec_WineBarrelExplosionStart.SetEventActionDictionary(explosionStartActionDictionary);

        }, false, false, null, true, true);

    }

}
