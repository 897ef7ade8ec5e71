/*
 * Drives a ranged twin-gun weapon whose shots draw on a use count that starts at six.
 * InitialPlayerWearItem binds the key-down, key-hold, key-up and IK handlers to this class's
 * overrides. A press reaches the base key-down action only while count remains. Holding through
 * the looping attack animation builds a timer that, once it reaches 0.25, repeats the key-down
 * action on each later call, and a release zeroes it. Each shot goes through CreateWearItemEffect,
 * which spends one count, finds the ShotPoint on the chosen weapon model, and spawns a muzzle
 * flash with sound plus a damaging bullet that removes itself on level geometry.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 装备武器双枪控制器
/// </summary>
public class WearWeapon_DoubleGunController : PlayerWeaponController
{
    #region 字段、属性

    /// <summary>
    /// 使用装备道具按键时间（按输出弹药）
    /// </summary>
    private float useWearItemGetKeyTime = 0f;
    /// <summary>
    /// 射击点（枪头）
    /// </summary>
    private Transform shotPoint = null;

    #endregion

    #region 方法




    /// <summary>
    /// 初始化玩家装备道具（包含一次加默认配置数据，与动态数据无关的内容）
    /// </summary>
    /// <param name="playerWearItemData">玩家装备道具数据</param>
    /// <return></return>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        //配置武器类型
        WeaponType = WeaponTypeEnum.远程;
        //武器预设件路径
        weaponPrefabPath = LoadResourcesPrefabsPath + "DoubleGun/DoubleGun_Right";
        //武器击中手属性
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        //攻击范围X
        AttackRangeX = 20f;
        //攻击范围Y
        AttackRangeY = 5f;
        //最大攻击索引
        maxAttackIndex = -1;

        //使用装备道具按键时间（按输出道具）
        UseWearItemGetKeyTime = 0.25f;
        //初始化使用装备道具数量
        InitialUseWearItemMaxCount = 6;

        //配置武器数据
        this.PlayerWearItemData = playerWearItemData;

        //使用装备道具按键按下
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        //使用装备道具按键获取
        UseWearItemGetKey = UseWearItemGetKeyAction;
        //使用装备道具按键抬起
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;

        //IK动画
        IKAnimation = IKAnimationAction;

        return this;
    }




    /// <summary>
    /// 获取攻击动画
    /// </summary>
    /// <return></return>
    protected override string GetAttackAnimation()
    {
        // AttackIndex 0 or 1 keeps the start animation; any value above 1, e.g. 2 or 3, switches
        // to the looping animation.
        string animation = "Base Layer.WeaponAnimation.DoubleGun.AttackStart";

        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            animation = "Base Layer.WeaponAnimation.DoubleGun.AttackLooping";
        }

        return animation;
    }










    /// <summary>
    /// 使用装备道具按键按下行为（用于道具内部已经制作的Getkey机制）（该方法会执行一次，而其它方法是多次的）
    /// </summary>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        //检查使用装备道具按键按下行为（该方法会执行一次，而其它方法是多次的）
        if (UseWearItemCount <= 0)
        {
            // With no count left the press is dropped, so the base key-down action never runs on
            // an empty gun.
            return;
        }

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }
    /// <summary>
    /// 使用装备道具按键获取行为（用于道具内部已经制作的Getkey机制）
    /// </summary>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        //检查是否不可使用装备道具
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(this.ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            // An empty count, or any animation status other than attack or idle, is treated as a
            // release: the hold timer resets and the held key cannot fire this call.
            this.UseWearItemGetKeyUpAction();
            return;
        }

        //是否循环状态
        if (this.ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            // The hold timer only advances once the looping animation is reached. It uses the
            // frame time scaled by the owner's time scale, so at objectTimeScale 0.5 and a 0.02
            // frame it grows by 0.01 per call and needs 25 calls to reach 0.25.
            useWearItemGetKeyTime += Time.deltaTime * this.ownerPlayerController.objectTimeScale;
        }

        //使用道具
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            // The timer is not reset here, so once it reaches the threshold every further call
            // while the key is held repeats the key-down action, which itself stops once the count
            // reaches zero.
            this.UseWearItemGetKeyDownAction();
        }
    }
    /// <summary>
    /// 使用装备道具按键抬起行为（用于道具内部已经制作的Getkey机制）
    /// </summary>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Only a hold that reached the threshold and ends while the owner is in the attack status
        // clears the owner's queued weapon key presses; a short tap leaves the queue alone.
        if (this.useWearItemGetKeyTime >= UseWearItemGetKeyTime
&& !(this.ownerPlayerController is null)
&& ToolExpand.IsInEnumParams(this.ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
        {
            this.ownerPlayerController.ClearWeaponKeyDownStack();
        }
        // Reset in every case so the next hold starts again from zero.
        this.useWearItemGetKeyTime = 0f;
    }










    /// <summary>
    /// 创建装备道具特效
    /// </summary>
    /// <param name="attackIndex">攻击索引（当前索引下配置特效，如AttackA、AttackB）</param>
    /// <param name="effectIndex">特效索引（分多个特效设置，如动画中有两个特效）</param>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // With an empty count there is no shot, no count change, no effects and no camera shake.
        if (UseWearItemCount <= 0)
        {
            return;
        }

        //更新使用装备道具计数
        UpdateUseWearItemCount();

        //判断当前武器是普通武器还是张开武器
        Transform createWeapon = effectIndex == 1 ? currentCreateWeapon : currentCreateWeaponSheath;
        //检查当前武器是否为null
        if (!createWeapon)
        {
            // Effect index 1 fires from the normal weapon model and any other index from the
            // sheath model; without that model there is no muzzle to fire from.
            return;
        }

        //查找到射击点（枪头）
        shotPoint = createWeapon.FindTransformByName("ShotPoint");
        //检查射击点（枪头）是否为null
        if (!shotPoint)
        {
            return;
        }

        //伤害值
        float attackPower = this.PlayerWearItemData.ItemHurtValue;
        // Owner bonuses start at zero, so without an owner the item's own damage and crit chance
        // are used; with one, damage becomes base plus base times the owner's strengthen
        // percentage, e.g. 10 with 0.2 gives 12, and crit chance is item plus owner chance.
        float totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = this.PlayerWearItemData.ItemCritProbability;

        //检查异常
        if (ownerPlayerController)
        {
            //总攻击力加强百分比
            totalAttackPowerStrengthenPercentage += this.ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            //暴击概率
            critProbability += this.ownerPlayerController.TotalCritProbability;
        }

        //叠加总攻击力加强百分比
        attackPower += attackPower * totalAttackPowerStrengthenPercentage;

        // The muzzle flash and its sound follow the muzzle position and rotation. The sound is
        // attached to the effect object.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "DoubleGun/Effect_Shot", ownerPlayerController,
            shotPoint.position, shotPoint.rotation, delegate (EffectController _effectController)
            {
                //创建子弹声音
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, _effectController.gameObject, soundPath: SoundResourcesPrefabsPath + "DoubleGun/Attack",
                    callBack: delegate (AudioSource audioSource) { audioSource.Play(); });
            }, false, true, null, true, true);
        // The bullet spawns at the same muzzle pose, lives at most 1 second, is pushed along its
        // own right axis with a force of 50, and carries damage, toughness, hurt level, a crit
        // result rolled once at spawn, and the default dizzy time.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "DoubleGun/Effect_Bullet", ownerPlayerController,
            shotPoint.position, shotPoint.rotation, delegate (EffectController _effectController) {
                //设置允许存在时长
                _effectController.SetAllowExistTime(1f);
                //设置是否需要伤害落地、墙壁特效
                _effectController.SetIsNeedHitGoundWallEffect(false);
                //开关后碰撞器
                _effectController.OpenClosedCollider(isOpen: true, isAttackAddForce: true);
                //增加力
                _effectController.AddForce(_effectController.transform.right * 50f);

                //配置伤害
                //设置攻击变换（朝向）
                _effectController.SetAttackTransform(_effectController.transform);
                //设置伤害上的变量
                _effectController.SetHurtValue(attackPower);
                _effectController.SetHurtToughnessValue(this.PlayerWearItemData.ItemHurtToughnessValue);
                _effectController.SetHurtLevel(this.PlayerWearItemData.ItemHurtLevel);
                _effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                _effectController.SetHitDizzyTime(defaultHitDizzyTime);
                //设置击中特效预设件路径
                _effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "DoubleGun/Effect_Hit");
                //设置击中声音预设件路径
                _effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "DoubleGun/Hit");

                //增加触发进入回调
                _effectController.AddOnTriggerEnterCallBack("Enter_WallGroundGroundSlopeCeilingThroughGround", delegate (Collider other) {
                    // Only colliders tagged Wall, Ground, GroundSlope, Ceiling or ThroughGround
                    // run this removal; other colliders do not end the bullet here.
                    if (other.transform.CompareTag("Wall") || other.transform.CompareTag("Ground") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Ceiling") || other.transform.CompareTag("ThroughGround"))
                    {
                        //获取变量
                        Transform effectControllerTransform = _effectController.transform;
                        Rigidbody rb = _effectController.GetComponent<Rigidbody>();

                        //特效位置偏移（减少重叠，但仍有微量重叠）//特效穿墙情况
                        if (rb)
                        {
                            // Stepping back by one 0.02-second slice of velocity pulls the bullet
                            // out of the surface before the hit point is taken, e.g. velocity (40,
                            // 0, 0) moves it back 0.8 units.
                            effectControllerTransform.position -= rb.velocity * 0.02f;
                        }

                        //创建特效
                        Vector3 hitPosition = other.ClosestPointOnBounds(effectControllerTransform.position);
                        // The impact effect spawns with no owner and identity rotation at the
                        // point on the hit collider's bounds nearest the pulled-back bullet, and
                        // the bullet then goes back to its pool.
                        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "DoubleGun/Effect_Hit", null, hitPosition, Quaternion.identity, null, false, true, null, true, true);
                        //压回对象池
                        _effectController.PushPool();
                    }
                });
            }, false, true, null, true, true);


        //攻击地面墙壁摄像机抖动
        BaseSingleManage<CameraManage>.Instance.Shake(ShakeDuration: 0.1f, ShakeStrength: Vector3.right * 10f);
    }










    /// <summary>
    /// IK动画行为
    /// </summary>
    /// <param name="layerIndex">图层索引</param>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Layer 0 state is read whatever layerIndex is passed; IK runs only while one of the three
        // twin-gun attack states is current and nothing happens otherwise.
        AnimatorStateInfo InAnimatorStateInfo = this.ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        if (InAnimatorStateInfo.IsName("Base Layer.WeaponAnimation.DoubleGun.AttackLooping") ||
            InAnimatorStateInfo.IsName("Base Layer.WeaponAnimation.DoubleGun.AttackStart") ||
            InAnimatorStateInfo.IsName("Base Layer.WeaponAnimation.DoubleGun.AttackEnd"))
        {
            base.IKAnimationAction(layerIndex);
        }
    }

    #endregion
}
