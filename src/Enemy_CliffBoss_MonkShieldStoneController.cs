/*
 * A stationary shield-stone enemy with four jobs: set up its resource paths, take damage, tear
 * itself down on death, and run a multi-stage "popcorn ball" attack for an owner character. Init
 * starts an endless up-and-down tween on the "Effect_ShieldStone" child and fills in default data
 * when no save is given. BeHurt applies percentage reduction, drains shield before HP, shows
 * feedback and calls Death at zero HP. Death and DeathAnimationEnd share the cleanup that ends in
 * OpenCloseShieldStone(false), which removes the shield effect that OpenCloseShieldStone(true)
 * adds along with the collider. CreatePopcornBallShootingEffect chains a line effect, a guide ball
 * and a timed radial burst through nested callbacks that share captured locals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.Rendering;
using static ToolExpand;

/// <summary>
/// Enemy_CliffBoss_MonkShieldStoneController 敌人BOSS_僧人护盾石
/// </summary>
public class Enemy_CliffBoss_MonkShieldStoneController : EnemyController
{
    /// <summary>
    /// 特效变换
    /// </summary>
    Transform effect_ShieldStone;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // The two prefix paths below are concatenated with effect and sound names later, e.g.
        // loadResourcesPrefabsPath + "Effect_Shield" and soundResourcesPrefabsPath + "ShieldMode".
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Cliff_Monk/BossPrefab/Cliff_Boss_Monk";

        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Boss_Monk/";
        soundResourcesPrefabsPath = "Enemy/Cliff/Boss_Monk/";

        effect_ShieldStone = ToolExpand.FindTransformByName(transform, "Effect_ShieldStone");

        // The bob only starts if the child was found. It uses a random height offset of 0.25–0.5
        // and a random duration of 1.5–1.75 s. Loops of -1 with Yoyo mean it swings between the
        // start height and start height plus the offset forever, so stones spawned together do not
        // move in step.
        if (effect_ShieldStone) effect_ShieldStone.DOLocalMoveY(effect_ShieldStone.localPosition.y + Random.Range(0.25f, 0.5f), Random.Range(1.5f, 1.75f)).SetLoops(-1, LoopType.Yoyo);

        IsNotMovePosition = true;  

        if (characterSaveFileData != null) CharacterData = characterSaveFileData.CharacterData;
        else
        {
            // Without save data only MaxHP is set. HP is then copied from it so the stone starts
            // at full health.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = 100,
            };
            CharacterData.HP = CharacterData.MaxHP;
        }

        // The base init runs last, after CharacterData and the paths are in place.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// The empty override stops the base class Update from running for this stone.
    /// </summary>
    protected override void Update()
    {

    }

    public override void BeHurt(CharacterHurtData characterHurtData)
    {
        // Hits are ignored once the stone is in the death animation state or while IsAvoidBeHurt
        // is set.
        if (CurrentAnimationStatus == CharacterAnimationStatusEnum.死亡 || IsAvoidBeHurt) return;

        // The damage is scaled down by the reduction percentage. For example, 40 damage at 25%
        // reduction becomes 40 - 40 * 0.25 = 30.
        characterHurtData.HurtValue -= characterHurtData.HurtValue * (CharacterData.DamageReductionPercentage / 100);

        // Shield absorbs first and only the overflow reaches HP. With 20 damage and 15 shield:
        // shield goes to 0 and HP loses 5. With 20 damage and 30 shield: shield drops to 10 and
        // HP loses nothing.
        float temp = characterHurtData.HurtValue;
        float shieldValue = CharacterData.ShieldValue;
        CharacterData.ShieldValue -= temp;
        temp = Mathf.Max(temp - shieldValue, 0);
        CharacterData.HP -= temp;

        // The hurt number and the hurt event fire even when the shield soaked the whole hit.
        BaseSingleManage<UI_HurtNumberTextManage>.Instance.CreateHurtNumberText(characterHurtData);
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色受伤, this);

        AddMainMeshBeHurtMaterial();

        if (!string.IsNullOrEmpty(characterHurtData.HitEffectPrefabPath))
        {
            string effectPath = characterHurtData.HitEffectPrefabPath;
            // Vector3.negativeInfinity marks a hit with no position, in which case the effect
            // spawns at the body's position.
            Vector3 createPosition = !characterHurtData.HitPosition.Equals(Vector3.negativeInfinity) ? characterHurtData.HitPosition : BodyDirection.position;
            // Vector3.Angle is unsigned, giving 0–180 degrees from the right axis, which becomes a
            // rotation about Z.
            float angle = Vector3.Angle(Vector3.right, characterHurtData.BeAttackDirection);
            Quaternion rotaion = Quaternion.AngleAxis(angle, Vector3.forward);

            ToolExpand.CreateEffect(effectPath, null, createPosition, default, (EffectController effectController) =>
            {
                // A killing blow leaves the effect unparented so it is not tied to the dying
                // stone.
                Transform parentTransform = CharacterData.HP <= 0 ? null : transform;

                effectController.transform.SetParent(parentTransform);
                effectController.transform.rotation = rotaion;

                // At effect event frame 10 the effect detaches, so the rest of its playback stays
                // in world space instead of following the stone.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    { 10,() => effectController.transform.SetParent(null) }
                });
            });
        }

        // The death check comes after the hit effect, so the killing blow still shows its effect.
        if (CharacterData.HP <= 0)
        {
            CurrentAnimationStatus = CharacterAnimationStatusEnum.死亡;

            Death();
            return;
        }
    }   

    /// <summary>
    /// Runs the death effect and shield removal, then deactivates the whole GameObject.
    /// </summary>
    public void DeathHide()
    {
        DeathAnimationEnd();

        gameObject.SetActive(false);
    }

    protected override void Death()
    {
        // Action is disabled first, then the death event is broadcast. After that, the timer and
        // UI entries keyed by this stone are removed before its effects are pooled.
        AllowAction = false;

        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色死亡, this);
        TimeExpand.RemoveDictionaryKey(this);
        BaseSingleManage<UIManage>.Instance.RemoveDictionaryKey(transform);

        if (ExistCreateEffectList != null)
            while (ExistCreateEffectList.Count > 0) ExistCreateEffectList[ExistCreateEffectList.Count - 1].PushPool();

        DeathAnimationEnd();
    }

    public override void DeathAnimationEnd()
    {
        // The death effect spawns at the stone's 2D position, with z dropped to 0.
        ToolExpand.CreateEffect("Prefabs/CommonEffect/Effect_EnemyDeath", null, (Vector2)transform.position, default);

        OpenCloseShieldStone(false);
    }

    public void OpenCloseShieldStone(bool isOpen)
    {
        // The collider is toggled together with the shield effect, so an open shield can be hit
        // and a closed one cannot.
        OpenCloseCollider(isOpen);

        if (isOpen)
        {
            // The effect is renamed "Effect_Shield" so the close branch below can find it by that
            // name under this transform. Opening twice creates two of them.
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Shield", this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
            {
                effectController.SetAllowExistTime(-1);
                effectController.transform.name = "Effect_Shield";
                effectController.transform.SetParent(transform);
                effectController.transform.localPosition = Vector3.zero;

                // The shield sound is created on the effect's own GameObject, so it belongs to
                // that effect.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "ShieldMode", (AudioSource audioSource) => { audioSource.Play(); }, true);
            });
        }
        else CancelAdditionalEffectController(CharacterEffectStatusEnum.无, transform, "Effect_Shield");
    }

    /// <summary>
    /// 创造爆米花球发射特效
    /// </summary>
    public void CreatePopcornBallShootingEffect(CharacterController ownerController)
    {
        // Nothing happens for a missing or dead owner.
        if (!ownerController || ownerController.IsDeath) return;

        Vector3 createPosition = BodyDirection ? BodyDirection.position : transform.position;
        // This is the XY direction from the owner toward the stone. The same variable is captured
        // and reassigned later by the guide ball's update callback.
        Vector3 direction = ((Vector2)createPosition - (Vector2)ownerController.BodyDirection.position).normalized;
        Quaternion lineRotation = Quaternion.AngleAxis(ToolExpand.ClampAngle(direction, Vector3.right, Vector3.forward), Vector3.forward);

        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_ShieldStonePopcornBallShooting_Line";
        // The line effect spawns at the owner, rotated to point toward the stone.
        ToolExpand.CreateEffect(effectPreabsPath, ownerController, ownerController.BodyDirection.position, lineRotation, (EffectController ec_Line) =>
        {
            ec_Line.SetAllowExistTime(-1);
            ec_Line.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {50,() =>
                {
                    // The owner may be destroyed by the time frame 50 fires, so it is checked
                    // again.
                    if (!ownerController) return;
                    effectPreabsPath = loadResourcesPrefabsPath + "Effect_ShieldStonePopcornBallShooting_GuideBall";
                    ToolExpand.CreateEffect(effectPreabsPath, ownerController, ownerController.BodyDirection.position, Quaternion.identity, (EffectController ec_GuideBall) =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_GuideBall.gameObject, soundResourcesPrefabsPath + "ShieldStonePopcornBallShooting_Ball", (AudioSource audioSource) => { audioSource.loop = true;audioSource.Play(); }, true);

                        ec_GuideBall.SetAllowExistTime(-1);
                        // The guide ball is pushed from the owner toward the stone with force 25.
                        ec_GuideBall.AddForce(direction * 25);

                        ec_GuideBall.SetUpdateCallBack(() =>
                        {
                            // Each update re-aims at the stone. Once the velocity no longer points
                            // toward it (dot ≤ 0), the ball has passed or stalled, and both the
                            // line and the ball are pooled.
                            direction = ((Vector2)createPosition - (Vector2)ec_GuideBall.transform.position).normalized;

                            if (Vector3.Dot(direction, ec_GuideBall.rb.velocity) <= 0)
                            {
                                ec_Line.PushPool();
                                ec_GuideBall.PushPool();
                            }
                        });

                        ec_GuideBall.SetStopCallBack(() =>
                        {
                            // The burst is ten balls spaced 360 / 10 = 36 degrees apart, starting
                            // from a random angle.
                            int createCount = 10;
                            int time = 2;
                            float interval = 1;
                            float intervalAngle = 360f / createCount;
                            float startAngle = Random.Range(0f, 360f);

                            // The countdown is keyed by this stone, the owner and
                            // "PopcornBallShooting". It runs with interval 1 and time 2.
                            ToolExpand.TimeExpand.StartCountdownTiming(this, ownerController, "PopcornBallShooting", interval, time, () =>
                            {
                                effectPreabsPath = loadResourcesPrefabsPath + "Effect_ShieldStonePopcornBallShooting_StoneFlash";
                                ToolExpand.CreateEffect(effectPreabsPath, ownerController, Vector3.negativeInfinity, Quaternion.identity, (EffectController ec_StoneFlash) =>
                                {
                                    if (effect_ShieldStone)
                                    {
                                        // The flash is attached to the bobbing stone child so it
                                        // follows that child's motion. If the child is missing,
                                        // the flash stays where it spawned.
                                        ec_StoneFlash.transform.SetParent(effect_ShieldStone);
                                        ec_StoneFlash.transform.localPosition = Vector3.zero;
                                    }
                                });

                                effectPreabsPath = loadResourcesPrefabsPath + "Effect_ShieldStonePopcornBallShooting_Start";
                                ToolExpand.CreateEffect(effectPreabsPath, ownerController, createPosition, Quaternion.identity, (EffectController ec_Start) =>
                                {
                                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Start.gameObject, soundResourcesPrefabsPath + "ShieldStonePopcornBallShooting_Start", (AudioSource audioSource) => { audioSource.Play(); }, true);

                                    // At frame 50 of the start effect the burst fires.
                                    ec_Start.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                    {
                                        {50,() =>
                                        {
                                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Start.gameObject, soundResourcesPrefabsPath + "ShieldStonePopcornBallShooting_Shooting", (AudioSource audioSource) => { audioSource.Play(); }, true);

                                            effectPreabsPath = loadResourcesPrefabsPath + "Effect_ShieldStonePopcornBallShooting_Ball";
                                            for (int i = 0; i < createCount; i++)
                                            {
                                                // With startAngle 100 the balls point at 100, 136,
                                                // 172 … 424 degrees.
                                                Quaternion createRotation = Quaternion.AngleAxis(startAngle + i * intervalAngle, Vector3.forward);

                                                ToolExpand.CreateEffect(effectPreabsPath, ownerController, createPosition, createRotation, (EffectController ec_Ball) =>
                                                {
                                                    // Damage is 20 plus 20 × (AtMapIndex − 1) × the
                                                    // owner's extra attack percentage. For example, map
                                                    // 2 at 0.5 gives 20 + 1 × 20 × 0.5 = 30. The owner
                                                    // must be an EnemyController for this cast to give a
                                                    // usable value.
                                                    ec_Ball.SetHurtValue(20 + ((ownerController as EnemyController).AtMapIndex - 1) * 20 * ownerController.CharacterData.AdditionalAttackPowerPercentage);
                                                    ec_Ball.OpenClosedCollider(true, true, default, 0, default, true);
                                                    // Each ball's right axis follows its rotation, so
                                                    // the balls fly outward radially with force 25.
                                                    ec_Ball.AddForce(ec_Ball.transform.right * 25);
                                                    
                                                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_GuideBall.gameObject, soundResourcesPrefabsPath + "ShieldStonePopcornBallShooting_Ball", (AudioSource audioSource) => { audioSource.Play(); }, true);
                                                });
                                            }

                                            // The next burst is turned by 60 degrees. Since 60 is
                                            // not a multiple of 36, it lands between the previous
                                            // directions, e.g. 100 then 160.
                                            startAngle += 60;
                                        } }
                                    });
                                });
                            }, null, null, null, null, interval, TimeEnum.deltaTime);
                        });
                    });
                } }
            });
        });
    }

    /// <summary>
    /// The empty overrides drop the base class collision handling.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision) { }

    protected override void OnCollisionStay(Collision collision) { }

    protected override void OnCollisionExit(Collision collision) { }

    protected override void OnTriggerEnter(Collider other)
    {
        // On entering a trigger, the stone is placed against ground or wall using its own
        // collider.
        SetTransformOnGroundWall(other, characterCollider);
    }

    protected override void OnTriggerStay(Collider other)
    {
        // Other characters overlapping the stone are pushed away with strength 1.5 each physics
        // step.
        RepelOther(other, 1.5f);
    }

    protected override void OnTriggerExit(Collider other) { }

    /// <summary>
    /// The stone never turns its body.
    /// </summary>
    public override void ChangeBodyRotation(bool isChange = false, bool needDOTween = true) { return; }
}
