/*
 * Runs a ranged weapon with two effect modes: a shield that cancels enemy effects and a shot that
 * deals damage. InitialPlayerWearItem fills the inherited settings and routes key down, hold and
 * release to the overrides here. During the looping attack the hold handler builds up a timer, and
 * after 0.25 s it re-enters the key-down path; release resets the timer. The animator's
 * AttackIndex picks the start or looping clip, and the effectIndex passed to CreateWearItemEffect
 * chooses shield or shot. Presses, shots and shields are all refused when UseWearItemCount is zero
 * or less.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// 冰霜枪-盾
/// </summary>
public class WearWeapon_FrostGunShieldController : PlayerWeaponController
{
    /// <summary>
    /// 使用装备获取键时间
    /// </summary>
    private float useWearItemGetKeyTime;
    /// <summary>
    /// 射击点
    /// </summary>
    private Transform shotPoint;

    /// <summary>
    /// 初始化当前玩家装备控制器
    /// </summary>
    /// <param name="playerWearItemData">装配物品数据类</param>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "FrostGunShield/FrostGunShield_Gun";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 20f;
        AttackRangeY = 5f;
        maxAttackIndex = -1;
        // A hold must build up this many seconds before the hold handler starts repeating the
        // key-down action.
        UseWearItemGetKeyTime = 0.25f;
        InitialUseWearItemMaxCount = 2;
        bulletCDTime = 5f;
        PlayerWearItemData = playerWearItemData;
        // Without these assignments the overrides below are never reached through the delegates.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;
        IKAnimation = IKAnimationAction;
        return this;
    }

    /// <summary>
    /// 通过角色动画状态和武器状态获取到武器动画
    /// </summary>
    protected override string GetAttackAnimation()
    {
        // An AttackIndex of 1 or lower plays the start clip, and any higher value switches to the
        // looping clip.
        string weaponAnimationString = "Base Layer.WeaponAnimation.FrostGunShield.AttackStart";
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            weaponAnimationString = "Base Layer.WeaponAnimation.FrostGunShield.AttackLooping";
        }
        return weaponAnimationString;
    }
    /// <summary>
    /// 使用装备获取键按下执行方法
    /// </summary>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left the press is dropped before the base handler, so no attack starts.
        if (UseWearItemCount <= 0)
        {
            return;
        }
        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }
    /// <summary>
    /// 使用装备获取键执行方法
    /// </summary>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        //不可用事件
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus,
            CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            // When out of uses, or in any state other than attack or idle, the hold is treated as
            // a release, so the timer resets instead of piling up.
            UseWearItemGetKeyUpAction();
            return;
        }
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            // Scaled by the owner's objectTimeScale, so slowed time also slows how fast a hold
            // reaches the repeat threshold.
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }
        // The timer is not reset here, so once it passes 0.25 s every further frame of the hold
        // calls the key-down action again until release. At 60 fps and time scale 1 that takes
        // about 15 frames of looping attack.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            UseWearItemGetKeyDownAction();
        }
    }
    /// <summary>
    /// 使用装备获取键抬起执行方法
    /// </summary>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Only a release after repeating has begun, while still in the attack state, clears the
        // owner's stacked weapon key presses. A quick tap leaves them alone.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
        {
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        // Reset on every release, including the forced release issued by the hold handler.
        useWearItemGetKeyTime = 0f;
    }
    /// <summary>
    /// 创建装备效果
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="effectIndex">效果索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Both the shield and the shot are skipped when no uses are left.
        if (UseWearItemCount <= 0)
        {
            return;
        }
        //盾出现效果
        if (effectIndex >= 1)
        {
            // An effectIndex of 1 or more spawns the shield, parented to the player at local zero
            // so it follows them, and lasting 1 s.
            CreateEffect(LoadResourcesPrefabsPath + "FrostGunShield/Effect_Shield", ownerPlayerController, ownerPlayerController.transform.position, ownerPlayerController.BodyDirection.rotation, (effectController) =>
            {
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.rotation = ownerPlayerController.BodyDirection.rotation;
                effectController.SetAllowExistTime(1f);
                effectController.SetUpdateCallBack(() =>
                {
                    if (!ownerPlayerController)
                    {
                        return;
                    }
                    // On each update the shield's collider is on only while the owner is
                    // attacking.
                    effectController.OpenClosedCollider(ownerPlayerController.IsAttack);
                });
                effectController.AddOnTriggerStayCallBack("Stay_Every", other =>
                {
                    // Any enemy effect overlapping the shield has its collider switched off, and
                    // it goes back to the pool if it is set to disappear on trigger.
                    EnemyEffectController enemyEffectController = ToolExpand.GetChildComponent<EnemyEffectController>(other.transform);
                    if (enemyEffectController)
                    {
                        enemyEffectController.OpenClosedCollider(false);
                        if (enemyEffectController.IsTriggerDisappear)
                        {
                            enemyEffectController.PushPool();
                        }
                    }
                });
            }, false, true, null);
        }
        //射击效果
        else
        {
            // Runs before the shot point lookup, so it happens even when the method then returns
            // without firing.
            UpdateUseWearItemCount();
            if (!shotPoint)
            {
                if (!currentCreateWeapon)
                {
                    return;
                }
                // The lookup by name runs only while the cache is empty and a weapon model exists,
                // and a failed lookup is retried on the next shot.
                shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
            }
            if (!shotPoint)
            {
                return;
            }
            float attackPower = PlayerWearItemData.ItemHurtValue;
            float strengthenPercentage = 0f;
            float critProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController)
            {
                strengthenPercentage = strengthenPercentage +
                    ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                critProbability += ownerPlayerController.TotalCritProbability;
            }
            // Damage is base hurt times one plus the owner's strengthen percentage, so 20 with 0.5
            // gives 30. Crit chance is the item's value plus the owner's, rolled once per shot.
            attackPower = attackPower + attackPower * strengthenPercentage;
            CreateEffect(LoadResourcesPrefabsPath + "FrostGunShield/Effect_Attack", ownerPlayerController, ownerPlayerController.transform.position, ownerPlayerController.BodyDirection.rotation, (effectController) =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "FrostGunShield/Attack", (audioSource) =>
                {
                    if (!audioSource)
                    {
                        return;
                    }
                    audioSource.Play();
                });
                effectController.SetHurtValue(attackPower);
                effectController.SetIsCrit(RandomProbability(critProbability));
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FrostGunShield/Effect_Hit");
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetHitDizzyTime(defaultHitDizzyTime);
                // The shot's collider opens at event frame 12 and closes at frame 30. These fixed
                // frames are not rescaled by attack speed.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { 12, () =>
                    {
                        effectController.OpenClosedCollider();
                    } },
                    { 30, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    } }
                });
            }, false, true, null);
            BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 10f);
        }
    }
    /// <summary>
    /// 设置角色视觉IK动态执行方法
    /// </summary>
    /// <param name="layerIndex">层级索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {

    }
    /// <summary>
    /// 创建装备声音
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="soundIndex">声音索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }
        string attackSoundPath = string.Empty;
        int attackEndFrameCount = 0;
        // Only attack index 1 has a sound, with 16 as its end frame; any other index plays
        // nothing.
        if (attackIndex == 1)
        {
            attackSoundPath = SoundResourcesPrefabsPath + "FrostGunShield/AttackStart";
            attackEndFrameCount = 16;
        }
        if (!string.IsNullOrEmpty(attackSoundPath))
        {
            CreateWeaponAttackSound(attackSoundPath, attackEndFrameCount);
        }
    }
}
