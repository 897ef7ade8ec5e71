/*
 * Drives a right-hand ranged machine gun that fires on a press and keeps firing while the key is
 * held, with a limited count of uses. The press, hold and release delegates set in
 * InitialPlayerWearItem share the held-time field. Hold adds time once AttackIndex is above 1 and
 * calls the key-down path again after 0.25 seconds have built up. Release clears queued key
 * presses and resets the timer. Each CreateWearItemEffect call updates the use count, spawns a
 * muzzle effect with sound and a bullet from the weapon's ShotPoint, and raises a bonus damage
 * that a one-second countdown clears.
 */
using UnityEngine;
using static ToolExpand;
using DG.Tweening;
/// <summary>
/// 机关枪
/// </summary>
public class WearWeapon_MachineGunController : PlayerWeaponController
{
    /// <summary>
    /// Seconds the key has been held during looping fire, compared with UseWearItemGetKeyTime and
    /// reset to 0 on release.
    /// </summary>
    private float useWearItemGetKeyTime;
    /// <summary>
    /// ShotPoint transform, found under the weapon on the first shot and cached from then on.
    /// </summary>
    private Transform shotPoint;
    /// <summary>
    /// Extra base damage that grows by additionalValue with each shot and drops to 0
    /// resetAdditionalAttackPowerTime seconds after the latest shot.
    /// </summary>
    private float additionalAttackPower;
    private float resetAdditionalAttackPowerTime = 1f;
    private float additionalValue = 5f;

    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;

        weaponPrefabPath = LoadResourcesPrefabsPath + $"{"MachineGun"}/{"MachineGun"}";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;


        AttackRangeX = 20f;
        AttackRangeY = 5f;

        // With maxAttackIndex at -1, GetAttackAnimation does no combo wrap and only switches
        // between the start and looping states.
        maxAttackIndex = -1;

        // Sets the hold interval before repeated fire and the initial number of uses.
        UseWearItemGetKeyTime = 0.25f;
        InitialUseWearItemMaxCount = 10;

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;

        IKAnimation = IKAnimationAction;
        additionalAttackPower = 0;
        return this;
    }

    #region 武器攻击动画
    protected override string GetAttackAnimation()
    {
        string attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"MachineGun"}.{"AttackStart"}";
        // An AttackIndex of 1 or less plays the start clip. Anything above 1 plays the looping
        // clip, and that is also when held time starts counting.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"MachineGun"}.{"AttackLooping"}";
        }
        return attackAnimationName;
    }
    #endregion

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left, presses are ignored before they reach the base handler.
        if (UseWearItemCount <= 0)
            return;

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Running out of uses, or the owner leaving both the attack and idle states, is handled
        // like releasing the key.
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, new[] { CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机 }))
        {
            UseWearItemGetKeyUpAction(null);
            return;
        }
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            // Scaled by the owner's objectTimeScale, so slowed time slows the fire rate.
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }

        // The timer is not reset after firing. Once it reaches 0.25, every later held frame calls
        // the key-down path again until release.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            UseWearItemGetKeyDownAction(null);
        }


    }

    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Queued presses are cleared only when sustained fire was reached and the owner is still
        // attacking, so a quick tap leaves them. ReferenceEquals is a plain reference check that
        // bypasses Unity's destroyed-object comparison.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && !object.ReferenceEquals(ownerPlayerController, null) && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, new[] { CharacterAnimationStatusEnum.攻击 }))
        {
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        useWearItemGetKeyTime = 0;
    }



    #region 创建当前武器攻击特效
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // UpdateUseWearItemCount runs before the ShotPoint lookup, so it still runs when that
        // lookup fails and no bullet is spawned.
        if (UseWearItemCount <= 0)
            return;
        UpdateUseWearItemCount();
        if (!shotPoint)
        {
            if (!currentCreateWeapon) return;
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }

        if (!shotPoint)
            return;



        // Bonus damage is added before the percentage. With an item value of 10, the third rapid
        // shot uses 10 + 10 = 20, which is then multiplied by (1 + strengthen percentage).
        float attackPower = PlayerWearItemData.ItemHurtValue + additionalAttackPower;
        float additionalPercentValue = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            additionalPercentValue += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * additionalPercentValue;


        // The muzzle effect spawns at the ShotPoint's position and rotation and plays the firing
        // sound on its own game object.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + $"{"MachineGun"}/{"Effect_Shot"}", ownerPlayerController, shotPoint.position, shotPoint.rotation, (EffectController ec_Shot) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Shot.gameObject, SoundResourcesPrefabsPath + $"{"MachineGun"}/{"Attack"}", (AudioSource audioSource) =>
            {
                audioSource.Play();
            }, true);
        }, false, true, null, true, true);

        // The bullet lives at most 1 second, disappears on a trigger hit, and has its collider on
        // from spawn. It is pushed by a force of 50 along its right axis. It is its own attack
        // transform, so the hit direction comes from the bullet.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + $"{"MachineGun"}/{"Effect_Bullet"}", ownerPlayerController, shotPoint.position, shotPoint.rotation, (EffectController effectController) =>
        {
            effectController.SetAllowExistTime(1f);
            effectController.SetIsTriggerDisappear(true);
            effectController.OpenClosedCollider(true);
            effectController.AddForce(effectController.transform.right * 50f);

            effectController.SetAttackTransform(effectController.transform);

            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));

            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + $"{"MachineGun"}/{"Effect_Hit"}");
            effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + $"{"MachineGun"}/{"Hit"}");
        }, false, true, null, true, true);



        // Each shot shakes the camera, raises bonus damage by 5 and restarts the reset countdown.
        // Stopping the pending countdown first means the reset runs 1 second after the latest
        // shot.
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 10f);
        additionalAttackPower += additionalValue;
        ToolExpand.TimeExpand.StopCountdownTiming(this, "ResetAdditionalAttackPower");
        ToolExpand.TimeExpand.StartCountdownTiming(this, ownerPlayerController, "ResetAdditionalAttackPower",
            resetAdditionalAttackPowerTime, 0, () =>
            {
                additionalAttackPower = 0;
            });
    }
    #endregion


    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Only base layer 0 is checked. The base IK runs only while that layer is in the gun's
        // start, looping or end state.
        AnimatorStateInfo animatorStateInfo = ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);

        if (animatorStateInfo.IsName($"Base Layer.{"WeaponAnimation"}.{"MachineGun"}.{"AttackLooping"}") ||
            animatorStateInfo.IsName($"Base Layer.{"WeaponAnimation"}.{"MachineGun"}.{"AttackStart"}") ||
            animatorStateInfo.IsName($"Base Layer.{"WeaponAnimation"}.{"MachineGun"}.{"AttackEnd"}"))
        {
            base.IKAnimationAction(layerIndex);
        }
    }


}
