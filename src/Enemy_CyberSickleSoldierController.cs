/*
 * Defines a melee enemy whose setup randomizes its movement and timing, then builds or restores
 * its stats scaled by the map index before handing over to the base controller. Animation events
 * drive its attacks. CreateAttackEffect spawns one of three direction-specific slash effects
 * parented to the body; their collider opens and closes at set frames, and each character they
 * finish hurting gets a 控制反转 status. CreateSkillAttackEffect fires six shurikens from a ring
 * around the body, and each one is recycled once it passes the ring's center.
 * CreatePassiveSkillEffect keeps two colliding effects orbiting the body with no time limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class Enemy_CyberSickleSoldierController : EnemyController
{
    /// <summary>
    /// 初始化角色
    /// </summary>
    /// <param name="characterSaveFileData">角色存档(没有则为null)</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //基础初始化，不做修改
        this.ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_SickleSoldier";
        // Effect prefab names and sound names built later in this class are appended directly to
        // these two prefixes, so each keeps its trailing slash.
        this.loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/SickleSoldier/";
        this.soundResourcesPrefabsPath = "Enemy/Cyber/SickleSoldier/";

        //此角色的特殊初始化
        this.Speed = 3.5f + UnityEngine.Random.Range(-0.5f, 0.5f);
        // Float Random.Range returns a value between both bounds, so each enemy gets its own
        // speeds and timings; for example, Speed lands between 3.0 and 4.0.
        this.FightingMoveSpeed = 15.0f + UnityEngine.Random.Range(-0.5f, 0.5f);
        this.AttackIntervalTime = UnityEngine.Random.Range(0, 0.5f);
        this.WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        this.AllowMovingTime = UnityEngine.Random.Range(5.0f, 10.0f);
        this.fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        this.beHurtToDizzyThreshold = 0.3f; //受伤虚弱阈值

        // This is set before the stat block because every scaled value is multiplied by AtMapIndex
        // - 1, which is 5 here.
        this.AtMapIndex = 6;
        // A save supplies the stored data as it is, so none of the random stat rolls below apply
        // to a restored enemy.
        if (characterSaveFileData != null)
        {//如果是恢复角色
            this.CharacterData = characterSaveFileData.CharacterData;
            this.RestoreToughness();//恢复韧性状态的正常逻辑
        }
        else
        {//如果是新建角色
            //角色数据
            float maxHp = 150;
            // Worked example for HP: with a rolled extra of 0.1, MaxHP = 150 + 5 * 150 * 0.1 =
            // 225.
            this.CharacterData = new CharacterDataClass
            {
                MaxHP = maxHp + (this.AtMapIndex - 1) * maxHp * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15.0f,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 80f, //最大韧性值
                RestoreToughnessTime = 20f, //每隔20s恢复10韧性值
                RestoreToughnessValue = 10f,
                BeHurtLevel = 2,
            };
            // Attack power scales by the percentage stored on the data: with 0.2, 15 + 5 * 15 *
            // 0.2 = 30. Current HP and toughness then start full.
            this.CharacterData.AttackPower += (this.AtMapIndex - 1) * this.CharacterData.AttackPower * this.CharacterData.AdditionalAttackPowerPercentage;
            this.CharacterData.HP = this.CharacterData.MaxHP;
            this.CharacterData.Toughness = this.CharacterData.MaxToughness;
        }

        // Runs only after CharacterData is assigned, so the base setup sees the final stats on
        // both the new and the restored path.
        base.InitCharacterController(characterSaveFileData);

        //创建身体增益特效
        this.CreateBodyBuffEffect(loadResourcesPrefabsPath + "Effect_BodyBuff");
    }
    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // Crossfades to the attack state over 0.25 seconds of fixed time, starting it at
        // normalized time 0 on the base layer.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, (int)LayerEnum.Base_Layer, 0);
    }
    /// <summary>
    /// 动画事件（攻击结束）
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish();
    }

    /// <summary>
    /// 生成其他攻击特效1（动画事件）
    /// </summary>
    /// <param name="attackIndex"></param>
    public void CreateAttackEffect(int attackIndex)
    {
        // These defaults stay in place for any attackIndex outside 1 to 3, and the empty prefab
        // name then makes the method return without spawning anything.
        int startColliderFrame = 0, endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPrefabFileName = string.Empty;
        string soundPrefabPath = string.Empty;
        switch (attackIndex)
        {
            case 1:
                // The suffix follows the facing direction: a positive x on BodyDirection.right
                // selects the _Right prefab.
                effectPrefabFileName = $"Effect_AttackA" + (this.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                soundPrefabPath = "AttackA";
                startColliderFrame = 1;
                endColliderFrame = 6;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                break;
            case 2:
                effectPrefabFileName = $"Effect_AttackB" + (this.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                soundPrefabPath = "AttackB";
                startColliderFrame = 1;
                endColliderFrame = 6;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                break;
            case 3:
                effectPrefabFileName = $"Effect_AttackC" + (this.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                soundPrefabPath = "AttackC";
                startColliderFrame = 1;
                // The third attack keeps its collider open until frame 8 instead of 6, which gives
                // it a longer hit window than the first two.
                endColliderFrame = 8;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                break;
        }
        if (string.IsNullOrEmpty(effectPrefabFileName))
        {
            return;
        }
        effectPrefabFileName = this.loadResourcesPrefabsPath + effectPrefabFileName;
        // The position is passed as negative infinity; the callback below parents the effect and
        // moves it onto the enemy's x and y, and the Vector2 cast sets z to 0.
        ToolExpand.CreateEffect(effectPrefabFileName, this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            this.AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(this.transform);
            effectController.transform.position = (Vector2)this.transform.position;
            effectController.SetAttackTransform(this.transform);
            //设置特效碰撞体在动画特定帧开启
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                { startColliderFrame, ()=>
                    {
                        // Opening the collider passes the knockback, shake time and shake strength
                        // chosen in the switch; closing it at the end frame passes none of them.
                        effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength);
                    }
                },
                { endColliderFrame, ()=>
                    {
                        effectController.OpenClosedCollider(false,true);
                    }
                }
            });
            // Each character this effect finishes hurting receives the 控制反转 status with the value
            // 10, but only if it still exists and is not dead.
            effectController.SetHurtEndCallBack((CharacterController playerController) =>
            {
                if (playerController && !playerController.IsDeath)
                {
                    playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.控制反转, 10);
                }
            });
            if (!string.IsNullOrEmpty(soundPrefabPath))
            { //创建攻击音效
                // The sound is attached to the effect's game object, and the callback plays it
                // only when an AudioSource actually came back.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, this.soundResourcesPrefabsPath + soundPrefabPath, (AudioSource audioSource) =>
                {
                    if (!audioSource)
                    {
                        return;
                    }
                    audioSource.Play();
                }, true);
            }
        }, false, true);
    }

    /// <summary>
    /// 创建技能攻击特效（动画事件）
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // Six shurikens are spaced 360 / 6 = 60 degrees apart on a 12.5-unit circle around the
        // body; for example, the one with i = 1 starts 60 degrees from the right axis.
        int count = 6;
        float anglePass = 360f / count;
        // The center is captured once at cast time, so the shurikens aim at where the body was,
        // not where it moves afterwards.
        Vector3 attackCenter = (Vector2)this.BodyDirection.position;
        string effectPrefabPath = this.loadResourcesPrefabsPath + "Effect_Shuriken";
        for (int i = 0; i < count; i++)
        {
            Vector3 startPosition = (Vector2)attackCenter + (Vector2)(Quaternion.AngleAxis(i * anglePass, Vector3.forward) * Vector3.right * 12.5f);
            // The rotation uses the angle that ToolExpand.ClampAngle returns for the vector from
            // the start point back to the center.
            Quaternion rot = Quaternion.AngleAxis(ToolExpand.ClampAngle(attackCenter - startPosition, Vector3.right, Vector3.forward, -360, 360, false), Vector3.forward);
            ToolExpand.CreateEffect(effectPrefabPath, this, startPosition, rot, effectController =>
            {
                // Damage scales like attack power: with an extra percentage of 0.2, 10 + 5 * 10 *
                // 0.2 = 20.
                effectController.SetHurtValue(10 + (this.AtMapIndex - 1) * 10f * this.CharacterData.AdditionalAttackPowerPercentage);
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                    { 50, ()=>
                        {//施加力
                            // The push of 25 along the shuriken's right axis is applied only at
                            // frame 50 of the effect.
                            effectController.AddForce(effectController.transform.right * 25f);//施加力
                        }
                    }
                });
                // Each update spins the first child by 5 degrees. The shuriken goes back to the
                // pool once the vector to the captured center no longer points along its right
                // axis, that is, once it has moved past that center.
                effectController.SetUpdateCallBack(() =>
                {
                    Transform mainBody = effectController.transform.GetChild(0);
                    if (mainBody)
                    {
                        mainBody.localRotation *= Quaternion.AngleAxis(5, Vector3.forward);
                    }
                    if (Vector3.Dot((Vector2)attackCenter - (Vector2)effectController.transform.position, effectController.transform.right) <= 0)
                    {//回收
                        effectController.PushPool();
                    }
                });
            }, false, false);
        }
    }

    /// <summary>
    /// 创建被动技能特效
    /// </summary>
    private void CreatePassiveSkillEffect()
    {
        // Two orbs: i = 0 gives an x offset of -12 and i = 1 gives +12, so they start on opposite
        // sides of the body.
        int count = 2;
        string effectPrefabPath = this.loadResourcesPrefabsPath + "Effect_PassiveSkill";
        for (int i = 0; i < count; i++)
        {
            Vector3 direction = (2 * i - 1) * Vector3.right * 12;
            Vector3 startPosition = (Vector2)this.BodyDirection.position + (Vector2)direction;
            ToolExpand.CreateEffect(effectPrefabPath, this, startPosition, Quaternion.identity, effectController =>
            {
                // Each effect keeps its own angle in the closure. Every update re-places the
                // effect at the offset rotated by that angle around the current body position and
                // then adds 2 degrees, so the pair circles the body as it moves.
                float angle = 0;
                effectController.SetAllowExistTime(-1);//永久存活
                effectController.OpenClosedCollider(true, true);//开启碰撞体
                effectController.SetUpdateCallBack(() =>
                {
                    effectController.transform.position = (Vector2)this.BodyDirection.position + (Vector2)(Quaternion.AngleAxis(angle, Vector3.forward) * direction);
                    angle += 2;
                });
            }, false, true);
        }
    }
}
