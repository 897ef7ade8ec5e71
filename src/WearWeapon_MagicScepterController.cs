/*
 * Runs a three-step melee combo for a scepter weapon. Setup stores fixed weapon settings and the
 * item data. GetAttackAnimation turns the animator's AttackIndex into an animation state name. For
 * steps 1 and 2, CreateWearItemEffect combines the item's base damage and crit chance with the
 * owner's totals and builds one effect parented to the owner, whose collider opens and closes on
 * frame events scaled by attack speed. Step 3 instead fires a ring of eight projectiles from the
 * weapon's TopPoint, which is looked up once and kept in a field. While equipped, the owner gets 4
 * extra move speed, announced through the event center.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class WearWeapon_MagicScepterController : PlayerWeaponController
{
    /// <summary>
    /// Child of the spawned weapon named TopPoint, where step 3 spawns its effects. It is empty
    /// until the first step-3 attack finds it, and is then reused by later attacks.
    /// </summary>
    Transform topPoint;

    /// <summary>
    /// Sets the fixed weapon settings and stores the item data. CreateWearItemEffect later reads
    /// damage, crit, toughness and hurt level from that data, so this has to run before any attack.
    /// Returns the controller itself so the call can be chained.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 设置武器类型为近战
        WeaponType = WeaponTypeEnum.近战;
        // 武器预制体的路径
        weaponPrefabPath = LoadResourcesPrefabsPath + "MagicScepter/MagicScepter";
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
            // Wraps the combo: an index of 4 is above maxAttackIndex 3, so it is reset to 1 and
            // read again below. Indices of 0 or less are left unchanged, match no case, and make
            // the method return an empty string.
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        // 根据攻击序列来设置动画名称
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.MagicScepter.AttackA";
                break;
            case 2:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.MagicScepter.AttackB";
                break;
            case 3:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.MagicScepter.AttackC";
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
        // 设置该武器的伤害值
        float attackPower = PlayerWearItemData.ItemHurtValue;
        // Bonus damage as a fraction of base damage. It stays 0 when there is no owner.
        float attackPercentage = 0;

        float critProbability = PlayerWearItemData.ItemCritProbability;
        // Owner bonuses to damage and crit are added only when an owner is present.
        if (ownerPlayerController)
        {
            attackPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        // Scales damage by the bonus fraction: a base of 20 with a total bonus of 0.5 gives 20 +
        // 20 × 0.5 = 30. This runs before the switch because step 3 returns inside it and its
        // projectiles also use attackPower.
        attackPower += attackPower * attackPercentage;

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

        // Rotation given to the parented effect below. No step changes it, so it stays identity.
        Quaternion quaternion= Quaternion.identity;

        // attackIndex selects each step's prefab, collider frames and camera shake. Any index
        // other than 1, 2 or 3 leaves effectPath empty, so the method returns at the empty-path
        // check.
        switch (attackIndex)
        {
            case 1:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "MagicScepter/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 1;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 11;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 5;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;
                break;
            case 2:
                // 创建攻击效果的路径
                effectPath = LoadResourcesPrefabsPath + "MagicScepter/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // 创建攻击效果的碰撞体打开的帧数
                openColliderFrame = 3;
                // 创建攻击效果的碰撞体关闭的帧数
                closedColliderFrame = 11;
                // 镜头抖动的时间大小
                cameraShakeTime = 0.15f;
                // 镜头抖动的力度
                cameraShakeStrength = Vector3.one * 5;
                // 攻击敌人时的击退力
                attackBeAddForce = 0;
                break;
            case 3:
                // Step 3 needs the spawned weapon object to find its tip. If there is no weapon
                // object, nothing is created.
                if (!currentCreateWeapon)
                {
                    return;
                }

                // Unity's overloaded null test also treats a destroyed Transform as missing, so a
                // cached point from a destroyed weapon is looked up again.
                if (!topPoint)
                {
                    topPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "TopPoint");
                }
                // If the weapon has no child named TopPoint, step 3 creates nothing at all, not
                // even the summon effect.
                if (!topPoint)
                {
                    return;
                }

                // 万象大召唤效果
                effectPath = LoadResourcesPrefabsPath + "MagicScepter/Effect_AttackC";
                // The summon effect is placed at the tip with a null setup callback, so none of
                // the damage values are set on it here.
                CreateEffect(effectPath, ownerPlayerController, topPoint.position, Quaternion.identity, null);

                // Spreads the projectiles evenly around a full circle. 360 / 8 is integer division
                // and gives exactly 45 degrees. A count that does not divide 360 would lose the
                // remainder, for example 360 / 7 = 51.
                int num = 8;
                float degreeRange = 360 / num;
                // The Vector2 cast drops z, so every projectile starts at the tip's x and y with z
                // set to 0.
                Vector3 wayDirection = (Vector2)topPoint.position;

                // 创建落下的陨石
                effectPath = LoadResourcesPrefabsPath + "MagicScepter/Effect_AttackC_FlyingObject";

                for (int i = 0; i < num; i++)
                {
                    // Projectile i is turned i × 45 degrees about the z axis, giving 0, 45, 90 and
                    // so on up to 315.
                    Quaternion rotation = Quaternion.AngleAxis(i * degreeRange, Vector3.forward);

                    // Each projectile uses its own transform as the attack transform, opens its
                    // collider at once, disappears on its first trigger, and is pushed along its
                    // own right vector with force 25, so the eight fly outward in a ring. The crit
                    // roll runs inside the callback, so each projectile rolls separately.
                    CreateEffect(effectPath, ownerPlayerController, wayDirection, rotation, (effectController) =>
                    {
                        effectController.SetAttackTransform(effectController.transform);
                        // 设置击中效果的路径
                        effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "MagicScepter/Effect_Hit");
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
                        // 攻击触发时是否消失
                        effectController.SetIsTriggerDisappear(true);
                        // 开关碰撞体，用于设置造成伤害
                        effectController.OpenClosedCollider(true, true);
                        // 效果预制体的力(分量)
                        effectController.AddForce(effectController.transform.right * 25);
                    },false,true);
                }

                // Step 3 ends here, so the speed scaling and the parented effect below only apply
                // to steps 1 and 2.
                return;
        }

        // Reached only when attackIndex matched no case.
        if (string.IsNullOrEmpty(effectPath))
        {
            return;
        }

        // 攻击速度倍乘
        float AttackSpeedMultiple = WeaponAttackSpeedMultiple;
        // The character's multiplier applies only if CharacterData exists and its value is above
        // 0. A value of 0 or below leaves the weapon's own multiplier unchanged.
        if (ownerPlayerController.CharacterData!=null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            AttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // 约束数值
        openColliderFrame = Mathf.RoundToInt(openColliderFrame/AttackSpeedMultiple);
        // Dividing the frame numbers by the multiplier makes faster attacks open and close their
        // colliders sooner. For step 2 at 1.5: round(3 / 1.5) = 2. Mathf.RoundToInt rounds .5 to
        // the even neighbour, so step 1 at 2 gives round(0.5) = 0. Results below 1 are set to 0.
        openColliderFrame = openColliderFrame<1 ? 0 : openColliderFrame;
        // Same scaling for the close frame: step 2 at 1.5 gives round(11 / 1.5) = round(7.33) = 7.
        // Both frames become keys of the event dictionary below, and its initializer uses Add,
        // which throws on equal keys. At a multiplier of 30, step 1's frames 1 and 11 both round
        // to 0.
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame/AttackSpeedMultiple);
        // 创建装备效果
        CreateEffect(effectPath, ownerPlayerController, Vector3.negativeInfinity, quaternion, (effectController) =>
        {
            // 赋值给当前武器特效
            currentWeaponEffect = effectController;
            // 设置装备效果的父对象为该角色，使其跟随该角色移动
            effectController.transform.SetParent(ownerPlayerController.transform);
            // After parenting, the position is set to the owner's x and y with z at 0, and the
            // rotation to the chosen quaternion. The effect therefore starts on the owner and then
            // moves with it.
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = quaternion;
            effectController.transform.localScale = Vector3.one;
            // 设置攻击敌人时的击退力
            effectController.SetAttackBeAddForce(attackBeAddForce);
            // 设置攻击附着的对象
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            // 设置击中效果的路径
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "MagicScepter/Effect_Hit");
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
                        // and this step's camera shake. On the close frame, the collider turns off
                        // and the push force is cancelled.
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
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0,Transform iconPanel=null)
    {
        // The base install runs first. The speed bonus below is added only if an owner is set
        // after it.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        if (ownerPlayerController)
        {
            // Adds 4 extra move speed while equipped and raises the speed-increase event with the
            // owner. UninstallPlayerWearItem subtracts the same 4, so the two amounts must stay
            // equal for the owner's speed to return to where it was.
            ownerPlayerController.AdditionalSpeed += 4;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, ownerPlayerController);
        }
    }

    /// <summary>
    /// 卸载装备
    /// </summary>
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Base uninstall runs first, then the 4 speed added at install is removed and the
        // speed-decrease event is raised.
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
        // Each step passes its own value here to CreateWeaponAttackSound along with the clip path:
        // 1, 5 or 16.
        int soundRange = 0;
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "MagicScepter/AttackA";
                soundRange = 1;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + "MagicScepter/AttackB";
                soundRange = 5;
                break;
            case 3:
                path = SoundResourcesPrefabsPath + "MagicScepter/AttackC";
                soundRange = 16;
                break;
        }

        // An attack index outside 1 to 3 leaves the path empty, so no sound plays.
        if (!string.IsNullOrEmpty(path))
        {
            CreateWeaponAttackSound(path, soundRange);
        }
    }
}
