/*
 * Implements a three-hit melee sword for the player. Setup fixes its range, its hand and a
 * three-step combo. After that, each attack asks this class for its animation state name, its
 * slash effect and its sound. The combo step is read from the animator's AttackIndex integer,
 * which wraps back to 1 after the third hit. Each slash effect is parented to the player and
 * carries damage scaled by the owner's bonuses. It opens and closes its hit collider on frame
 * counts shortened by attack speed, and heals the owner when a hit kills an enemy.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 直剑
/// </summary>
public class WearWeapon_StraightSwordController : PlayerWeaponController
{
    /// <summary>
    /// 初始佩戴的武器
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "StraightSword/StraightSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;

        // AttackIndex values above this are wrapped back to 1 by GetAttackAnimation, which gives
        // the A, B, C cycle.
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        // Only the key-down handler is wired, so each press starts one attack and no hold or
        // release behaviour is set here.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 当前攻击动画状态栈顶值获取
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string animation = string.Empty;
        // The wrap writes back to the animator, so after the third hit the stored index itself
        // becomes 1, not just the returned name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        // An index of 0 or below matches no case, and the empty string is returned.
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animation = "Base Layer.WeaponAnimation.StraightSword.AttackA";
                break;
            case 2:
                animation = "Base Layer.WeaponAnimation.StraightSword.AttackB";
                break;
            case 3:
                animation = "Base Layer.WeaponAnimation.StraightSword.AttackC";
                break;
        }
        return animation;
    }

    /// <summary>
    /// 创建技能器件特效
    /// </summary>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        string path = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        switch (attackIndex)
        {
            case 1:
                // Facing picks the prefab: a positive x on the body's right axis selects the
                // _Right variant, otherwise _Left.
                path = LoadResourcesPrefabsPath + "StraightSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                path = LoadResourcesPrefabsPath + "StraightSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 6;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                path = LoadResourcesPrefabsPath + "StraightSword/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 2;
                closedColliderFrame = 12;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                break;
        }

        // An attackIndex outside 1 to 3 leaves the path empty, and nothing is spawned.
        if (string.IsNullOrEmpty(path)) { return; }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;

        if (ownerPlayerController)
        {
            totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // The bonus is a fraction added on top: ItemHurtValue 100 with a total of 0.25 gives 100 +
        // 25 = 125.
        attackPower += attackPower * totalAttackPowerStrengthenPercentage;

        //实际攻击速度倍率计算
        float attackSpeed = WeaponAttackSpeedMultiple;
        // Missing character data or a non-positive multiplier leaves only the weapon's own
        // multiplier in use.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            attackSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Collider frames shrink as speed rises. At speed 1.5 the close frame 8 becomes
        // RoundToInt(5.33) = 5, and AttackC's open frame 2 becomes RoundToInt(1.33) = 1.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeed);
        // Any value that rounds below 1 is kept at frame 0.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeed);

        ToolExpand.CreateEffect(path, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            // The live slash is kept in currentWeaponEffect. It is then placed on the player with
            // zero local offset, identity world rotation and unit scale.
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "StraightSword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once per slash, so every target hit by this effect shares the same
            // result.
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // The effect runs these actions at the given frame numbers. The first opens the hit
            // collider with the weapon push force and the camera shake; the second closes it and
            // cancels the push.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {openColliderFrame,()=>{
                    effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY),cameraShakeTime,cameraShakeStrength);
                } },
                {closedColliderFrame,()=>{
                    effectController.OpenClosedCollider(false, true);
                    CancelWeaponAttackForce();
                }}
            });
            effectController.SetHurtEndCallBack((enemyController) =>
            {
                CharacterController characterController = effectController.OwnerController;
                // The heal applies only when the target is an EnemyController and the owner still
                // exists, has data and is alive.
                if (!enemyController || !(enemyController is EnemyController) || !characterController || characterController.CharacterData == null || characterController.IsDeath) { return; }
                // Owners already at full HP get nothing. For example, MaxHP 500 restores 10 HP per
                // kill, and the HP event tells listeners of the change.
                if (enemyController.IsDeath && characterController.CharacterData.HP < characterController.CharacterData.MaxHP)
                {
                    //击杀角色回复最大HP的2%血量
                    float value = 0.02f * characterController.CharacterData.MaxHP;
                    characterController.CharacterData.HP += value;
                    BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.角色HP增加, characterController);
                }
            });
        });
    }

    /// <summary>
    /// 创建技能器件音效
    /// </summary>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Only attackIndex picks the clip; soundIndex is not read, so every sound call for the
        // same attack uses the same path.
        if (!ownerPlayerController) { return; }
        string path = string.Empty;
        int maxSoundInterval = 0;//随机特效音效的间隔,0为无最大间隔隔离
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "StraightSword/AttackA";
                maxSoundInterval = 6;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + "StraightSword/AttackB";
                maxSoundInterval = 5;
                break;
            case 3:
                path = SoundResourcesPrefabsPath + "StraightSword/AttackC";
                maxSoundInterval = 13;
                break;
        }

        if (!string.IsNullOrEmpty(path))
        {
            CreateWeaponAttackSound(path, maxSoundInterval);
        }
    }
}
