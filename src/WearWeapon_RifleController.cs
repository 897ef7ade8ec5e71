/*
 * Sets up a right-hand ranged rifle that fires from a limited use count and keeps firing while the
 * use key is held. Initialisation sets a hold threshold of 0.25, 10 initial uses, and the down,
 * held, up and IK delegates. The held handler adds up time once AttackIndex is above 1, and calls
 * the key-down action after the threshold. The up handler clears the owner's queued weapon key
 * presses after a real hold, then resets the timer. Each shot spawns a muzzle effect with its
 * sound and a bullet, then shakes the camera.
 */
using UnityEngine;

/// <summary>
/// 枪
/// </summary>
public class WearWeapon_RifleController : PlayerWeaponController
{
    /// <summary>
    /// 使用佩戴物品按键按下的计时
    /// </summary>
    private float useWearItemGetKeyTime;

    /// <summary>
    /// 射击点
    /// </summary>
    private Transform shotPoint;


    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null) {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "Rifle/Rifle";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 20f;
        AttackRangeY = 5f;
        maxAttackIndex = -1;
        UseWearItemGetKeyTime = 0.25f;

        InitialUseWearItemMaxCount = 10;

        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;
        IKAnimation = IKAnimationAction;
        return this;
    }

    protected override string GetAttackAnimation() {
        // AttackIndex 1 or below plays AttackStart; any higher value plays AttackLooping, and
        // nothing wraps the index here.
        string animationName = "Base Layer.WeaponAnimation.Rifle.AttackStart";
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1) {
            animationName = "Base Layer.WeaponAnimation.Rifle.AttackLooping";
        }
        return animationName;
    }

    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        // With no uses left, a key press starts no attack.
        if (UseWearItemCount <= 0) {
            return;
        }
        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    protected override void UseWearItemGetKeyAction(ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        // Holding ends as if the key were released when uses run out or the owner is neither
        // attacking nor idle; this also resets the timer.
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机)) {
            UseWearItemGetKeyUpAction();
            return;
        }
        // At 60 frames per second and time scale 1, the 0.25 threshold is reached after about 15
        // frames.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1) {
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }
        // The timer is not reset here, so once past the threshold every held frame calls the
        // key-down action again.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime) {
            UseWearItemGetKeyDownAction();
        }
    }

    protected override void UseWearItemGetKeyUpAction(ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        // A short tap never reaches the threshold, so it leaves the owner's key queue alone.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController is object && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击)) {
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        useWearItemGetKeyTime = 0;
    }

    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        // The count is updated before the shot point is resolved, so a shot that fails below still
        // changes it.
        if (UseWearItemCount <= 0) {
            return;
        }
        UpdateUseWearItemCount();
        // The muzzle is the child named ShotPoint on the created weapon; with no created weapon or
        // no such child, nothing is fired.
        if (!shotPoint) {
            if (!currentCreateWeapon) {
                return;
            }
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }
        if (!shotPoint) {
            return;
        }
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController) {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;

        // The muzzle flash carries the attack sound, which plays as soon as it is created.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Rifle/Effect_Shot", ownerPlayerController, shotPoint.position, shotPoint.rotation, delegate (EffectController ec_Shot) {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Shot.gameObject, SoundResourcesPrefabsPath + "Rifle/Attack", delegate (AudioSource audioSource) {
                audioSource.Play();
            }, true);
        });
        // The bullet lives 1 second, vanishes on trigger, and has its collider on at once. It is
        // pushed along its own right axis with force 50.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Rifle/Effect_Bullet", ownerPlayerController, shotPoint.position, shotPoint.rotation, delegate (EffectController effectController) {
            effectController.SetAllowExistTime(1f);
            effectController.SetIsTriggerDisappear(true);
            effectController.OpenClosedCollider();
            effectController.AddForce(effectController.transform.right * 50);
            effectController.SetAttackTransform(effectController.transform);
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Rifle/Effect_Hit");
            effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "Rifle/Hit");
        });
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 10);
    }

    /// <summary>
    /// IK is applied only while base layer 0 is in one of the three rifle attack states.
    /// </summary>
    protected override void IKAnimationAction(int layerIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        AnimatorStateInfo animatorStateInfo = ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        if (animatorStateInfo.IsName("Base Layer.WeaponAnimation.Rifle.AttackLooping") || animatorStateInfo.IsName("Base Layer.WeaponAnimation.Rifle.AttackStart") || animatorStateInfo.IsName("Base Layer.WeaponAnimation.Rifle.AttackEnd")) {
            base.IKAnimationAction(layerIndex);
        }
    }
}
