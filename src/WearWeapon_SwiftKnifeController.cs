/*
 * Implements a three-hit melee knife whose attack grows with the owner's movement speed.
 * AttackIndex wraps after 3, each slash is parented to the player, and its collider frames scale
 * with attack speed. Attacks B and C also start their own sound. While the knife is equipped, it
 * listens to the player speed-increase and speed-decrease events. It adds or removes fixed
 * attack-bonus fractions at TotalSpeed 15, 17 and 20. Three flags record which bonuses are
 * applied, so each is added once and taken back once, and uninstalling clears any still held.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 迅捷小刀
/// </summary>
public class WearWeapon_SwiftKnifeController : PlayerWeaponController
{
    /// <summary>
    /// 在当前移速上增加至15时获取的额外附加攻击强化百分比
    /// </summary>
    bool isAdditionalPercentage_10 = false;
    /// <summary>
    /// 在当前移速上增加至17时获取的额外附加攻击强化百分比
    /// </summary>
    bool isAdditionalPercentage_20 = false;
    /// <summary>
    /// 在当前移速上增加至20时获取的额外附加攻击强化百分比
    /// </summary>
    bool isAdditionalPercentage_50 = false;

    /// <summary>
    /// 初始佩戴的武器
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;

        weaponPrefabPath = LoadResourcesPrefabsPath + "SwiftKnife/SwiftKnife";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        AttackRangeX = 3f;

        // AttackIndex above 3 is wrapped back to 1 in GetAttackAnimation.
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        // Only the press is wired, and each press starts one slash.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 当前攻击动画状态栈顶值获取
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string animation = string.Empty;
        // The reset writes 1 back into the animator, so the combo counter itself restarts after
        // AttackC.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        // An index of 0 or below matches no case and yields an empty name.
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animation = "Base Layer.WeaponAnimation.SwiftKnife.AttackA";
                break;
            case 2:
                animation = "Base Layer.WeaponAnimation.SwiftKnife.AttackB";
                break;
            case 3:
                animation = "Base Layer.WeaponAnimation.SwiftKnife.AttackC";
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
                // Facing picks the prefab: a body right axis with positive x selects _Right,
                // otherwise _Left.
                path = LoadResourcesPrefabsPath + "SwiftKnife/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                path = LoadResourcesPrefabsPath + "SwiftKnife/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                // Attacks B and C play their sound from here with soundIndex 2, which passes the
                // soundIndex check in CreateWearItemSound. Attack A's sound is not started here.
                CreateWearItemSound(attackIndex, 2);
                openColliderFrame = 0;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                path = LoadResourcesPrefabsPath + "SwiftKnife/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                CreateWearItemSound(attackIndex, 2);
                openColliderFrame = 0;
                // All three slashes keep the collider open from frame 0 to frame 7 before
                // attack-speed scaling.
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                break;
        }

        // An attackIndex outside 1 to 3 leaves the path empty, so nothing is spawned and no sound
        // has been started.
        if (string.IsNullOrEmpty(path)) { return; }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;

        if (ownerPlayerController)
        {
            totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        // Base damage 40 with a total bonus of 0.5 becomes 40 + 20 = 60.
        attackPower += attackPower * totalAttackPowerStrengthenPercentage;

        //实际攻击速度倍率计算
        float attackSpeed = WeaponAttackSpeedMultiple;
        // Without character data, or with a non-positive multiplier, only the weapon's own
        // multiplier counts.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            attackSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // At speed 1.4 the close frame 7 becomes RoundToInt(5) = 5. At speed 2 it becomes
        // RoundToInt(3.5) = 4, because Mathf.RoundToInt rounds halves to the even number.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeed);
        // Values that round below 1 are kept at frame 0.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeed);

        // No hurt-end callback is set on this effect, so a kill with the knife restores no HP.
        ToolExpand.CreateEffect(path, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            // The live slash is stored as currentWeaponEffect. It is then placed on the player
            // with zero local offset, identity world rotation and unit scale.
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SwiftKnife/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once per slash, so all targets of this slash share the result.
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // These are frame-keyed actions. At the open frame the collider is enabled with the
            // weapon push force and the camera shake; at the close frame it is disabled and the
            // push is cancelled.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {openColliderFrame,()=>{
                    effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY),cameraShakeTime,cameraShakeStrength);
                } },
                {closedColliderFrame,()=>{
                    effectController.OpenClosedCollider(false, true);
                    CancelWeaponAttackForce();
                }}
            });
        });
    }

    /// <summary>
    /// 安装佩戴物品后执行事件
    /// </summary>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // The handlers are subscribed by method group, so the same delegates can be removed on
        // uninstall.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.玩家移动速度增加, AddPlayAdditionalAttackPower);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.玩家移动速度减少, ReducePlayAdditionalAttackPower);
        // The current speed is checked once right away, so a speed already above a threshold at
        // equip time grants its bonus without waiting for an event.
        AddPlayAdditionalAttackPower(ownerPlayerController);
    }

    /// <summary>
    /// 卸载佩戴物品后执行事件
    /// </summary>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.玩家移动速度增加, AddPlayAdditionalAttackPower);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.玩家移动速度减少, ReducePlayAdditionalAttackPower);
        // Unsubscribing alone would leave the flagged bonuses on the owner, so they are removed
        // here.
        ResetAdditionalPercentage();
    }



    /// <summary>
    /// 增加当前角色获取的移速增加的附加攻击力
    /// </summary>
    void AddPlayAdditionalAttackPower(CharacterController characterController)
    {
        // Events for other characters are ignored, and so are calls made before an owner with
        // character data exists.
        if (!characterController.Equals(ownerPlayerController) || !ownerPlayerController || ownerPlayerController.CharacterData == null) { return; }

        float totalSpeed = ownerPlayerController.TotalSpeed;
        // Each threshold is checked on its own, so one jump from 14 to 21 grants all three
        // bonuses: 0.3 + 0.1 + 0.1 = 0.5. At 18 only the 17 and 15 tiers apply, for a total of
        // 0.2.
        if (!isAdditionalPercentage_50 && totalSpeed >= 20f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.3f;
            isAdditionalPercentage_50 = true;
        }
        if (!isAdditionalPercentage_20 && totalSpeed >= 17f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.1f;
            isAdditionalPercentage_20 = true;
        }
        if (!isAdditionalPercentage_10 && totalSpeed >= 15f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.1f;
            isAdditionalPercentage_10 = true;
        }
    }

    /// <summary>
    /// 减少当前角色获取的移速增加的附加攻击力
    /// </summary>
    void ReducePlayAdditionalAttackPower(CharacterController characterController)
    {
        if (!characterController.Equals(ownerPlayerController) || !ownerPlayerController || ownerPlayerController.CharacterData == null) { return; }

        float totalSpeed = ownerPlayerController.TotalSpeed;
        // Each bonus is removed only once speed drops under its own threshold. Going from 21 to 16
        // removes the 0.3 and the 17-tier 0.1, but keeps the 15-tier 0.1.
        if (isAdditionalPercentage_50 && totalSpeed < 20f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.3f;
            isAdditionalPercentage_50 = false;
        }
        if (isAdditionalPercentage_20 && totalSpeed < 17f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.1f;
            isAdditionalPercentage_20 = false;
        }
        if (isAdditionalPercentage_10 && totalSpeed < 15f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.1f;
            isAdditionalPercentage_10 = false;
        }
    }

    /// <summary>
    /// 重置当前角色获取当前与上次持续状态的百分比设置为0
    /// </summary>
    void ResetAdditionalPercentage()
    {
        // Unlike the event handlers, this removes every flagged bonus whatever the current speed
        // is.
        if (!ownerPlayerController || ownerPlayerController.CharacterData == null) { return; }

        if (isAdditionalPercentage_50)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.3f;
            isAdditionalPercentage_50 = false;
        }
        if (isAdditionalPercentage_20)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.1f;
            isAdditionalPercentage_20 = false;
        }
        if (isAdditionalPercentage_10)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.1f;
            isAdditionalPercentage_10 = false;
        }
    }

    /// <summary>
    /// 创建技能器件音效
    /// </summary>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Without an owner no sound is made.
        if (!ownerPlayerController) { return; }
        string path = string.Empty;
        int maxSoundInterval = 0;//随机特效音效的间隔,0为无最大间隔隔离
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "SwiftKnife/AttackA";
                maxSoundInterval = 5;
                break;
            case 2:
                // Attacks B and C ignore a soundIndex of 1 or lower. Only calls with a higher
                // index, such as the ones CreateWearItemEffect makes with 2, play their clip.
                if (soundIndex <= 1) { return; }
                path = SoundResourcesPrefabsPath + "SwiftKnife/AttackB";
                maxSoundInterval = 0;
                break;
            case 3:
                if (soundIndex <= 1) { return; }
                path = SoundResourcesPrefabsPath + "SwiftKnife/AttackC";
                maxSoundInterval = 0;
                break;
        }

        if (!string.IsNullOrEmpty(path))
        {
            CreateWeaponAttackSound(path, maxSoundInterval);
        }
    }
}
