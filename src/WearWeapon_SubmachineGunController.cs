/*
 * Implements a ranged automatic weapon. A press fires once, and holding the key keeps firing after
 * the start animation gives way to the looping one. Hold time builds up in useWearItemGetKeyTime
 * and is cleared on release, while the use count gates every path into firing. Each shot spawns a
 * muzzle flash with its sound and a bullet pushed from a cached ShotPoint transform, then shakes
 * the camera. Equipping adds 2 to the owner's extra speed and raises the speed-increase event;
 * removing the weapon takes the 2 back and raises the decrease event.
 */
using UnityEngine;

/// <summary>
/// 冲锋枪
/// </summary>
public class WearWeapon_SubmachineGunController : PlayerWeaponController
{
    /// <summary>
    /// 冲锋枪攻击持续判断时间
    /// </summary>
    private float useWearItemGetKeyTime = 0f;
    /// <summary>
    /// 枪头点
    /// </summary>
    private Transform shotPoint;

    /// <summary>
    /// 初始佩戴的武器
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "SubmachineGun/SubmachineGun";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 20f;
        AttackRangeY = 5;

        // A negative maximum means there is no melee combo; the animation is chosen by whether
        // AttackIndex has passed 1 instead.
        maxAttackIndex = -1;
        // This is the hold time in seconds that must build up in the looping stage before the hold
        // handler fires again.
        UseWearItemGetKeyTime = 0.1f;
        // The handlers below refuse to fire once UseWearItemCount reaches 0.
        InitialUseWearItemMaxCount = 10;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;
        IKAnimation = IKAnimationAction;
        return this;
    }

    /// <summary>
    /// 当前攻击动画状态栈顶值获取
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string animation = "Base Layer.WeaponAnimation.SubmachineGun.AttackStart";
        // Index 1 plays the start animation, and any higher index switches to the looping one.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            animation = "Base Layer.WeaponAnimation.SubmachineGun.AttackLooping";
        }
        return animation;
    }

    /// <summary>
    /// 武器攻击键到达按下瞬时执行的动画
    /// </summary>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left the press does nothing, and the base attack start is skipped.
        if (UseWearItemCount <= 0) { return; }
        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    /// <summary>
    /// 武器攻击键中间按下时执行的动画
    /// </summary>
    protected override void UseWearItemGetKeyAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        //武器使用次数小于0判断
        //判断当前动画状态是否在允许释放技能范围里
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            // Leaving the allowed states is handled like a release, so the hold timer is cleared.
            UseWearItemGetKeyUpAction();
            return;
        }

        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            // Uses the frame time scaled by the owner's time scale, so slow motion also slows the
            // fire rate.
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }
        // The timer is not reset here. Once it reaches 0.1 s, every later call of this hold
        // handler calls the press handler again, until release or the guard above stops it.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            UseWearItemGetKeyDownAction();
        }
    }

    /// <summary>
    /// 武器攻击键在抬起时执行的动画
    /// </summary>
    protected override void UseWearItemGetKeyUpAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        //释放技能按键判断持续时间大于0.1s时退出动画状态
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
        {
            // Only a hold long enough to reach the threshold clears the queued weapon presses; a
            // quick tap leaves them in place.
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        useWearItemGetKeyTime = 0f;
    }

    /// <summary>
    /// 创建技能器件特效
    /// </summary>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        //武器使用次数小于0判断
        if (UseWearItemCount <= 0) { return; }

        // The count update runs before the shot point checks, so it happens even when no bullet is
        // spawned.
        UpdateUseWearItemCount();

        // The muzzle transform is looked up by name on the spawned weapon once and then cached for
        // later shots.
        if (!shotPoint)
        {
            if (!currentCreateWeapon) { return; }
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }
        if (!shotPoint) { return; }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;

        if (ownerPlayerController)
        {
            totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // This is the same damage rule as the melee weapons: 20 base with a 0.5 total bonus gives
        // 30.
        attackPower += attackPower * totalAttackPowerStrengthenPercentage;

        //攻击的炮火特效和攻击特效
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "SubmachineGun/Effect_Shot", ownerPlayerController, shotPoint.position, shotPoint.rotation, (ec_Shot) =>
        {
            // The shot sound is attached to the muzzle effect's object and starts as soon as its
            // AudioSource is handed back.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Shot.gameObject, SoundResourcesPrefabsPath + "SubmachineGun/Shot", (AudioSource audioSource) =>
            {
                audioSource.Play();
            }, true);
        });

        // The bullet is a separate effect from the flash. It lives at most 1 second, disappears on
        // its first trigger contact and is pushed with force 50 along the muzzle's right axis.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "SubmachineGun/Effect_Bullet", ownerPlayerController, shotPoint.position, shotPoint.rotation, (effectController) =>
        {
            effectController.SetAllowExistTime(1f);
            effectController.SetIsTriggerDisappear(true);
            effectController.OpenClosedCollider(true, true);
            effectController.AddForce(effectController.transform.right * 50f);
            // The bullet itself is the attack transform, so the hit direction follows the bullet
            // rather than the player's body.
            effectController.SetAttackTransform(effectController.transform);
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SubmachineGun/Effect_Hit");
            effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "SubmachineGun/Hit");
        });

        //攻击威力镜头震动效果
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 10);
    }

    /// <summary>
    /// IK设置
    /// </summary>
    protected override void IKAnimationAction(int layerIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // The current state of layer 0 is checked, so arm IK is applied only during the three gun
        // attack states and skipped in any other state.
        AnimatorStateInfo currentBaseStateInfo = ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        if (currentBaseStateInfo.IsName("Base Layer.WeaponAnimation.SubmachineGun.AttackLooping") ||
            currentBaseStateInfo.IsName("Base Layer.WeaponAnimation.SubmachineGun.AttackStart") ||
            currentBaseStateInfo.IsName("Base Layer.WeaponAnimation.SubmachineGun.AttackEnd"))
        {
            base.IKAnimationAction(layerIndex);
        }
    }

    /// <summary>
    /// 安装佩戴物品后执行事件
    /// </summary>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        if (ownerPlayerController)
        {
            // The swift knife listens for this event to grant its speed-based attack bonus. The
            // uninstall step removes exactly the same 2.
            ownerPlayerController.AdditionalSpeed += 2;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, ownerPlayerController);
        }
    }

    /// <summary>
    /// 卸载佩戴物品后执行事件
    /// </summary>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (ownerPlayerController)
        {
            ownerPlayerController.AdditionalSpeed -= 2;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, ownerPlayerController);
        }
    }
}
