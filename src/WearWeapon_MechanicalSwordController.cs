/*
 * Runs a two-step melee combo for a mechanical sword. Setup stores the weapon settings and item
 * data. GetAttackAnimation wraps the animator's AttackIndex and maps it to a state name.
 * CreateWearItemEffect picks the step's prefab and frame timings, combines the item's damage and
 * crit with the owner's bonuses, and spawns one effect parented to the owner, whose collider is
 * switched by frame events scaled by attack speed. Step 2 also starts its own sound from inside
 * the effect method. While equipped, the owner has 4 extra move speed, announced through the event
 * center.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class WearWeapon_MechanicalSwordController : PlayerWeaponController
{
    /// <summary>
    /// Sets fixed weapon settings, with a combo length of 2, and stores the item data. The effect
    /// code later reads damage, crit, toughness and hurt level from that data. Returns the
    /// controller itself.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 设置武器类型为近战
        WeaponType = WeaponTypeEnum.近战;
        // 武器预制体的路径
        weaponPrefabPath = LoadResourcesPrefabsPath + "MechanicalSword/MechanicalSword";
        // 武器的攻击附着手的属性：右手
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // 设置攻击范围X的大小
        AttackRangeX = 3;
        // 设置最大攻击序列
        maxAttackIndex = 2;

        // 存储初始玩家装备数据
        PlayerWearItemData = playerWearItemData;
        // 装备按键按下时的回调方法
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    /// <summary>
    /// 获取攻击动画的名称
    /// </summary>
    protected override string GetAttackAnimation()
    {
        // 最终返回结果
        string animationName = string.Empty;
        // 如果动画管理器参数中的AttackIndex大于最大攻击序列，则AttackIndex变为1
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            // An index of 3 or higher is reset to 1, so the combo runs 1, 2, 1 and so on. An index
            // of 0 or less matches no case and returns an empty string.
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        // 根据攻击序列来设置动画名称
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.MechanicalSword.AttackA";
                break;
            case 2:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.MechanicalSword.AttackB";
                break;
        }

        return animationName;
    }

    /// <summary>
    /// 创建装备效果
    /// </summary>
    /// <param name="attackIndex">攻击序列</param>
    /// <param name="effectIndex">效果序列</param>
    /// <param name="playerWearItemController">装备控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // 创建攻击效果的路径
        string effectPath = string.Empty;
        // 创建攻击效果的碰撞体打开的帧数
        int openColliderFrame = 0;
        // 创建攻击效果的碰撞体关闭的帧数
        int closedColliderFrame = 0;
        // 镜头抖动的时间大小
        float cameraShakeTime = 0;
        // 攻击敌人时的击退力
        float attackBeAddForce = 0;
        // 镜头抖动的力度
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        // Only attack indices 1 and 2 set a path. Any other index returns at the empty-path check
        // before damage is calculated.
        switch (attackIndex)
        {
            case 1:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "MechanicalSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 0;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 7;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 10;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;
                break;
            case 2:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "MechanicalSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // 创建攻击音效
                CreateWearItemSound(attackIndex, 2);
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 0;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 11;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 10;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;
                break;
        }

        // An unknown attack index ends the method here, before damage or timing is calculated.
        if (string.IsNullOrEmpty(effectPath))
        {
            return;
        }

        // 设置该武器的伤害值
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPercentage = 0;

        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        // Bonus is a fraction of base damage: a base of 20 with a 0.5 bonus gives 20 + 20 × 0.5 =
        // 30.
        attackPower += attackPower * attackPercentage;

        // 攻击速度倍乘
        float AttackSpeedMultiple = WeaponAttackSpeedMultiple;
        // The character's multiplier is used only when CharacterData exists and the value is above
        // 0. Otherwise only the weapon multiplier applies.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            AttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // 约束数值
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / AttackSpeedMultiple);
        // With open frames at 0, only the close frame changes in practice. Step 1 at a multiplier
        // of 1.4 gives round(7 / 1.4) = 5, and step 2 gives round(11 / 1.4) = round(7.86) = 8.
        // Both frames are keys in the event dictionary below, added with Add, which throws on
        // equal keys. Step 1 at 14 or more rounds 7 down to 0.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / AttackSpeedMultiple);
        // 创建装备效果
        CreateEffect(effectPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            // 赋值给当前武器特效
            currentWeaponEffect = effectController;
            // 设置装备效果的父对象为该角色，使其跟随该角色移动
            effectController.transform.SetParent(ownerPlayerController.transform);
            // The effect sits exactly on the owner's origin in local space. Its world rotation is
            // reset to identity whatever the owner's rotation is.
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            // 设置攻击敌人时的击退力
            effectController.SetAttackBeAddForce(attackBeAddForce);
            // 设置攻击附着的对象
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            // 设置击中效果的路径
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "MechanicalSword/Effect_Hit");
            // 设置伤害值
            effectController.SetHurtValue(attackPower);
            // 设置韧性受伤值
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            // 设置受伤种类
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // 设置本装备的暴击几率
            effectController.SetIsCrit(RandomProbability(critProbability));
            // 设置本次攻击造成的受击角色的眩晕时间
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // 设置事件触发
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                // 攻击特效的打开碰撞体事件，开启伤害判定
                {openColliderFrame, ()=>
                    {
                        // On the open frame, the collider turns on with the weapon's push force
                        // and camera shake. On the close frame, the collider turns off and the
                        // push force is cancelled.
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength,true);
                    }
                },
                // 攻击特效公用的关闭碰撞体事件
                {closedColliderFrame, ()=>
                    {
                        // 关闭碰撞体开关
                        effectController.OpenClosedCollider(false, true);
                        // 取消武器攻击推力
                        CancelWeaponAttackForce();
                    }
                }
            });
        },false,true);
    }
    /// <summary>
    /// 装备在角色上
    /// </summary>
    /// <param name="ownerController">拥有者</param>
    /// <param name="isShow">是否显示</param>
    /// <param name="CDTime">CD冷却时间</param>
    /// <param name="effectiveUsingTime">有效使用时长</param>
    /// <param name="iconPanel">装备图标放置的具体位置</param>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        // The base install runs first. The speed bonus is added only if an owner is set
        // afterwards.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        if (ownerPlayerController)
        {
            // Adds 4 extra move speed and raises the speed-increase event. UninstallPlayerWearItem
            // removes the same 4, so the two values must match.
            ownerPlayerController.AdditionalSpeed += 4;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, ownerPlayerController);
        }
    }

    /// <summary>
    /// 卸载装备
    /// </summary>
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Base uninstall runs first, then the install bonus is reversed and the speed-decrease
        // event is raised.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        if (ownerPlayerController)
        {
            ownerPlayerController.AdditionalSpeed -= 4;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, ownerPlayerController);
        }
    }

    /// <summary>
    /// 创建装备音效
    /// </summary>
    /// <param name="attackIndex">攻击序列</param>
    /// <param name="soundIndex">音效序列</param>
    /// <param name="playerWearItemController">装备控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // No sound is created when there is no owner.
        if (!ownerPlayerController)
        {
            return;
        }

        string path = string.Empty;
        int soundRange = 0;
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "MechanicalSword/AttackA";
                // This value is passed to CreateWeaponAttackSound with the step 1 clip.
                soundRange = 6;
                break;
            case 2:
                // Step 2's sound plays only for soundIndex 2 or higher. The call inside
                // CreateWearItemEffect passes 2, so callers passing 1 or less are skipped.
                if (soundIndex <= 1)
                {
                    return;
                }
                path = SoundResourcesPrefabsPath + "MechanicalSword/AttackB";
                soundRange = 0;
                break;
        }

        // Any attack index other than 1 or 2 leaves the path empty, so nothing plays.
        if (!string.IsNullOrEmpty(path))
        {
            CreateWeaponAttackSound(path, soundRange);
        }
    }
}
