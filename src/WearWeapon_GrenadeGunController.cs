/*
 * Drives a grenade-launcher weapon whose shots are limited by a use count: holding the use key
 * past a short threshold repeats the key-down action, and animation events call
 * CreateWearItemEffect to fire. Each shot spawns a pooled bullet effect at the weapon's
 * "ShotPoint" and pushes it forward. The bullet's trigger callback spawns an explosion effect that
 * carries the damage, then returns the bullet to the pool. Damage and crit chance are worked out
 * once per shot and captured by the callbacks. The hold timer field is shared by the three key
 * handlers.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 玩家佩戴物控制器类
/// --投掷手雷枪
/// </summary>
public class WearWeapon_GrenadeGunController : PlayerWeaponController
{
    /// <summary>
    /// 使用计时
    /// </summary>
    private float useWearItemGetKeyTime;

    /// <summary>
    ///  射击点
    /// </summary>
    private Transform shotPoint;

    /// <summary>
    /// 初始化玩家佩戴物
    /// </summary>
    /// <param name="playerWearItemData">玩家佩戴物属性</param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // Ranged weapon: maxAttackIndex -1 means GetAttackAnimation does not cycle through
        // numbered combo clips; it chooses only between start and loop.
        WeaponType = WeaponTypeEnum.远程;

        weaponPrefabPath = LoadResourcesPrefabsPath + "GrenadeGun/GrenadeGun";

        AttackRangeX = 20;
        AttackRangeY = 5f;
        maxAttackIndex = -1;
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        // A hold of 0.25s starts repeat firing; 6 is the initial use count that the
        // UseWearItemCount checks below guard.
        UseWearItemGetKeyTime = 0.25f;
        InitialUseWearItemMaxCount = 6;

        bulletCDTime = 2f;

        PlayerWearItemData = playerWearItemData;

        // Only the handlers are set here; IKAnimation gets an empty override, so this weapon
        // applies no IK adjustment.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        UseWearItemGetKey = UseWearItemGetKeyAction;

        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;

        IKAnimation = IKAnimationAction;

        return this;
    }

    /// <summary>
    /// 获取攻击动画
    /// </summary>
    /// <returns></returns>
    protected override string GetAttackAnimation()
    {
        // An AttackIndex of 0 or 1 plays the start clip; 2 or more means a shot has already gone,
        // so the looping clip plays instead.
        string attackAnimation = "Base Layer.WeaponAnimation.GrenadeGun.AttackStart";
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1) attackAnimation = "Base Layer.WeaponAnimation.GrenadeGun.AttackLooping";
        return attackAnimation;
    }

    /// <summary>
    /// 使用佩戴物按键按下后的操作
    /// </summary>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left, a key press does nothing and never reaches the base attack logic.
        if (UseWearItemCount <= 0) return;

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    /// <summary>
    /// 使用佩戴物按键长按后的操作
    /// </summary>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Running out of uses, or leaving both attack and idle states, ends the hold as if the key
        // had been released, which also resets the timer.
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus,
            CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            UseWearItemGetKeyUpAction();
            return;
        }

        // The timer only advances after the first shot has raised AttackIndex above 1. It uses the
        // frame time scaled by the owner's time scale, so slow motion lengthens the hold
        // needed.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;

        // The timer is not reset here, so once it passes 0.25s each later frame of the hold calls
        // the key-down action again until release.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime) UseWearItemGetKeyDownAction();
    }

    /// <summary>
    /// 使用佩戴物按键松开后的操作
    /// </summary>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        // The key-down queue is cleared only when a real repeat-fire hold (at least 0.25s) ends
        // during an attack. A short tap keeps its queued input.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null &&
            ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
        {
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        // The timer is always reset, so every hold starts counting from zero.
        useWearItemGetKeyTime = 0f;
    }

    /// <summary>
    /// IK动画修改后的操作
    /// </summary>
    /// <param name="layerIndex">动画层索引</param>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null) { }

    /// <summary>
    /// 创建玩家佩戴物特效
    /// --由动画事件进行触发
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="effectIndex">特效索引</param>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // UpdateUseWearItemCount runs before the shot point lookup, so it is called even if the
        // lookup below fails and no bullet spawns.
        if (UseWearItemCount <= 0) return;
        UpdateUseWearItemCount();

        if (!shotPoint)
        {
            if (!currentCreateWeapon) return;
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }
        if (!shotPoint) return;

        if (currentCreateWeapon)
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound
                (SoundTypeEnum.特效音效, currentCreateWeapon.gameObject, SoundResourcesPrefabsPath + "GrenadeGun/Attack", (audioSource) =>
                {
                    audioSource.Play();
                });
        }

        // Example: ItemHurtValue 10 with a total strengthen of 0.2 gives 10 + 10 × 0.2 = 12. Crit
        // chance is the item's value plus the owner's bonus.
        float attackPower = PlayerWearItemData.ItemHurtValue, totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += (attackPower * totalAttackPowerStrengthenPercentage);

        string effectPrefabPath = LoadResourcesPrefabsPath + "GrenadeGun/Effect_Bullet";
        // The bullet starts at the shot point, turned to the body direction, so its local right
        // axis points the way the player faces.
        ToolExpand.CreateEffect(effectPrefabPath,
            ownerPlayerController, shotPoint.position, ownerPlayerController.BodyDirection.rotation,
            (effectController) =>
            {
                effectController.SetIsTriggerDisappear(true);
                effectController.OpenClosedCollider(true, true);
                // A single force of 35 along the bullet's right axis. After that its physics body
                // moves it, and the update callback only turns it to follow its velocity.
                effectController.AddForce(effectController.transform.right * 35f);
                effectController.SetUpdateCallBack(() =>
                {
                    float angle = ToolExpand.ClampAngle(effectController.rb.velocity, Vector3.right, Vector3.forward);
                    effectController.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                });
                effectController.SetOnTriggerEnterCallBack((Collider other) =>
                {
                    // Only these five tags trigger an explosion. Any other collider lets the
                    // bullet pass through.
                    if (other.transform.CompareTag("InteractiveItem") || other.transform.CompareTag("Enemy") ||
                    other.transform.CompareTag("Wall") || other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround"))
                    {
                        Vector3 position;
                        if (other.transform.CompareTag("InteractiveItem"))
                        {
                            DoorInteractiveController doorInteractiveController = other.transform.GetComponent<DoorInteractiveController>();
                            if (!doorInteractiveController) return;
                            doorInteractiveController.DoorBeDestroy(transform.position);
                        }
                        if (other.transform.CompareTag("Enemy"))
                        {
                            EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                            if (!enemyController) enemyController = other.GetComponentInParent<EnemyController>();
                            // A missing or dead enemy ends the callback before any explosion, so
                            // the bullet goes on flying.
                            if (!enemyController || enemyController.IsDeath) return;
                        }
                        position = effectController.transform.position;
                        if (effectController.rb)
                        {
                            // Steps back along the velocity before snapping to the bounds.
                            // Example: velocity (35,0,0) moves the point back 0.7 units, to
                            // roughly where contact began.
                            position -= (effectController.rb.velocity * 0.02f);
                        }
                        // Snaps to the nearest point on the hit collider's bounds. The Vector2
                        // cast below then sets z to 0.
                        position = other.ClosestPointOnBounds(position);
                        effectPrefabPath = LoadResourcesPrefabsPath + "GrenadeGun/Effect_Explosion";
                        ToolExpand.CreateEffect(effectPrefabPath,
                            ownerPlayerController, (Vector2)position, Quaternion.identity,
                            (ec_Hit) =>
                            {
                                BaseSingleManage<SoundManage>.Instance.CreateSound
                                  (SoundTypeEnum.特效音效, ec_Hit.gameObject, SoundResourcesPrefabsPath + "GrenadeGun/Attack_Explosion", (audioSource) =>
                                  {
                                      audioSource.Play();
                                  });

                                // attackPower and critProbability come from the closure of the
                                // moment of firing. The crit roll itself only happens when the
                                // explosion spawns.
                                ec_Hit.SetHurtValue(attackPower);
                                ec_Hit.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                                ec_Hit.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                                ec_Hit.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                                ec_Hit.SetHitDizzyTime(defaultHitDizzyTime);

                                // The explosion's damage collider is open from event frame 7 to
                                // 20, so targets get hit only inside that window.
                                ec_Hit.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                {
                                    {7,()=>{ ec_Hit.OpenClosedCollider(true,true); } },
                                    {20,()=>{ ec_Hit.OpenClosedCollider(false,true); } }
                                });
                            }, false, true);
                        // The bullet is pooled only after the explosion is requested, so one
                        // bullet causes at most one explosion.
                        effectController.PushPool();
                    }
                });
            },false,true);

        // The camera shakes once when the shot fires, whatever the bullet hits later.
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 20f);
    }
}
