/*
 * Runs a three-step melee combo for a pickaxe. Setup stores the weapon settings and item data.
 * GetAttackAnimation wraps the animator's AttackIndex and maps it to a state name.
 * CreateWearItemEffect picks each step's prefab, timings and shake, adds the item's and owner's
 * damage and crit values, and spawns one effect parented to the owner whose collider is switched
 * by frame events scaled by attack speed. Step 3 differs from the other two: it uses the body's
 * rotation instead of a left or right prefab, adds 100 to the crit chance, and plays its own
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class WearWeapon_PickaxeController : PlayerWeaponController
{
    /// <summary>
    /// Sets fixed weapon settings, with a combo length of 3, and stores the item data that the
    /// effect code reads for damage, crit, toughness and hurt level. Returns the controller itself.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 设置武器类型为近战
        WeaponType = WeaponTypeEnum.近战;
        // 武器预制体的路径
        weaponPrefabPath = LoadResourcesPrefabsPath + "Pickaxe/Pickaxe";
        // 武器的攻击附着手的属性：右手
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // 设置攻击范围X的大小
        AttackRangeX = 3;
        // 设置最大攻击序列
        maxAttackIndex = 3;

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
            // An index of 4 is reset to 1, so the combo runs 1, 2, 3, 1. An index of 0 or less
            // matches no case and gives an empty string.
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        // 根据攻击序列来设置动画名称
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.Pickaxe.AttackA";
                break;
            case 2:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.Pickaxe.AttackB";
                break;
            case 3:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.Pickaxe.AttackC";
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

        // Rotation for the spawned effect. It stays identity except in step 3.
        Quaternion quaternion = Quaternion.identity;

        // Extra crit chance added on top of the item's own value. Only step 3 sets it, to 100.
        float FixationCriticalHitProbability = 0;

        // Any index outside 1 to 3 leaves effectPath empty and returns before any damage
        // calculation.
        switch (attackIndex)
        {
            case 1:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "Pickaxe/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 0;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 8;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 5;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;
                break;
            case 2:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "Pickaxe/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 0;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 11;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 5;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;
                break;
            // Step 3 loads one prefab with no left or right suffix. It starts its sound here with
            // soundIndex 2, the only kind of value its sound case accepts.
            case 3:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "Pickaxe/Effect_AttackC";
                // 创建攻击音效
                CreateWearItemSound(attackIndex, 2);
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 3;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 15;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 10;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;

                // The effect takes the body's current rotation instead of identity, and the fixed
                // crit bonus is set.
                quaternion = ownerPlayerController.BodyDirection.rotation;
                FixationCriticalHitProbability = 100;
                break;
        }

        if (string.IsNullOrEmpty(effectPath))
        {
            return;
        }

        // 设置该武器的伤害值
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPercentage = 0;

        // Item crit plus the step bonus, then plus the owner's total. With an item value of 5,
        // step 3 gives 105 before the owner's share is added.
        float critProbability = PlayerWearItemData.ItemCritProbability + FixationCriticalHitProbability;
        if (ownerPlayerController)
        {
            attackPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        // Bonus is a fraction of base damage: 20 with 0.5 gives 30.
        attackPower += attackPower * attackPercentage;

        // 攻击速度倍乘
        float AttackSpeedMultiple = WeaponAttackSpeedMultiple;
        // The character's multiplier is used only when CharacterData exists and the value is above
        // 0.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            AttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // 约束数值
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / AttackSpeedMultiple);
        // The open frame was divided by the speed multiplier. Step 3 at 1.5 gives round(3 / 1.5) =
        // 2, and results below 1 become 0.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        // Step 3 at 1.5 gives round(15 / 1.5) = 10. Both frames are keys in the event dictionary
        // below, and Add throws on equal keys, for example when steps 1 and 2 at a multiplier of
        // 16 or more round their close frame to 0.
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / AttackSpeedMultiple);
        // 创建装备效果
        CreateEffect(effectPath, ownerPlayerController, Vector3.negativeInfinity, quaternion, (effectController) =>
        {
            // 赋值给当前武器特效
            currentWeaponEffect = effectController;
            // 设置装备效果的父对象为该角色，使其跟随该角色移动
            effectController.transform.SetParent(ownerPlayerController.transform);
            // The effect sits at the owner's local origin. Its world rotation is the chosen
            // quaternion: identity, or the body's rotation for step 3.
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = quaternion;
            effectController.transform.localScale = Vector3.one;
            // 设置攻击敌人时的击退力
            effectController.SetAttackBeAddForce(attackBeAddForce);
            // 设置攻击附着的对象
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            // 设置击中效果的路径
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Pickaxe/Effect_Hit");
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
        // Steps 1 and 2 play for any soundIndex. Each step passes its own value to
        // CreateWeaponAttackSound.
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "Pickaxe/AttackA";
                soundRange = 10;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + "Pickaxe/AttackB";
                soundRange = 15;
                break;
            case 3:
                // Step 3's sound plays only for soundIndex 2 or higher. Its call from
                // CreateWearItemEffect passes 2.
                if (soundIndex <= 1)
                {
                    return;
                }
                    path = SoundResourcesPrefabsPath + "Pickaxe/AttackC";
                soundRange = 0;
                break;
        }

        // An index outside 1 to 3 leaves the path empty, so nothing plays.
        if (!string.IsNullOrEmpty(path))
        {
            CreateWeaponAttackSound(path, soundRange);
        }
    }
}
