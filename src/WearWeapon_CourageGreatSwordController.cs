/*
 * Configures a right-handed melee great sword with a three-step combo and an HP-based attack
 * bonus. GetAttackAnimation wraps the animator's AttackIndex back to 1 after the third step and
 * maps it to an animation, while CreateWearItemEffect spawns one slash effect with a hit window in
 * speed-scaled frames. While installed, the controller listens for the owner taking damage and
 * gaining HP. At half HP it adds 20% to the owner's additional strengthen percentage, at a tenth
 * another 20%, and it takes each back as HP rises. Two flags make each bonus apply and lift once,
 * and uninstalling removes the listeners and any bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

// 制作勇气大剑武器类
public class WearWeapon_CourageGreatSwordController : PlayerWeaponController
{
    /// <summary>
    /// Only the key-down delegate is assigned, so the sword attacks on each press; held and
    /// released keys get no handling from this class.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "CourageGreatSword/CourageGreatSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3;
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    // 重写获取攻击动画方法
    protected override string GetAttackAnimation()
    {
        var attackAnimation = string.Empty;
        // Wraps the combo: an index above maxAttackIndex (3) is written back as 1 on the animator,
        // so a fourth press plays AttackA again. An index of 0 or less matches no case and returns
        // an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1: attackAnimation = "Base Layer.WeaponAnimation.CourageGreatSword.AttackA"; break;
            case 2:
                attackAnimation = "Base Layer.WeaponAnimation.CourageGreatSword.AttackB";
                break;
            case 3:
                attackAnimation = "Base Layer.WeaponAnimation.CourageGreatSword.AttackC";
                break;
        }
        return attackAnimation;
    }

    // 重写创建武器效果
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Every combo step shares one effect and one hit window: the collider opens at frame 0 and
        // closes at frame 10, with a 0.15 s camera shake.
        var prefabPath = string.Empty;
        var openColliderFrame = 0;
        var closedColliderFrame = 0;
        var cameraShakeTime = 0.0f;
        var attackBeAddForce = 0.0f;
        var cameraShakeStrength = Vector3.negativeInfinity;
        prefabPath = LoadResourcesPrefabsPath + "CourageGreatSword/Effect_Attack";
        openColliderFrame = 0;
        closedColliderFrame = 10;
        cameraShakeTime = 0.15f;
        cameraShakeStrength = Vector3.one * 10;
        attackBeAddForce = 0;

        if (string.IsNullOrEmpty(prefabPath))
        {
            return;
        }

        // Damage is the item's hurt value scaled up by the owner's total strengthen percentage,
        // and crit chance adds the owner's bonus. Example: hurt 20 with 0.4 gives 28.
        var attackPower = PlayerWearItemData.ItemHurtValue;
        var attackPowerStrengthenPercentage = 0.0f;
        var critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;

        // Attack speed multiplies the weapon multiple by the character's, but a character multiple
        // of 0 or less is ignored.
        var weaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null)
        {
            if (ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            {
                weaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
            }
        }
        // Frame numbers are divided by the speed so faster attacks open and close the hitbox
        // sooner. For example, close frame 10 at speed 2 becomes 5. An open frame that rounds
        // below 1 becomes 0. Both frames are keys in the dictionary below, so they must stay
        // different after scaling, or the initializer throws on the duplicate key.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultiple);
        ToolExpand.CreateEffect(prefabPath, ownerPlayerController, Vector3.negativeInfinity, ownerPlayerController.BodyDirection.rotation,
            (effectController) => {
                // The effect is stored as currentWeaponEffect and parented to the owner at zero
                // offset, so the slash moves with the player and faces along BodyDirection.
                currentWeaponEffect = effectController;
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.rotation = ownerPlayerController.BodyDirection.rotation;
                effectController.transform.localScale = Vector3.one;
                effectController.SetAttackBeAddForce(attackBeAddForce);
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "CourageGreatSword/Effect_Hit");
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                effectController.SetHitDizzyTime(defaultHitDizzyTime);
                // Frame-keyed actions: the open frame enables the collider with the weapon's
                // attack force and camera shake, and the close frame disables it and cancels that
                // force.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                {
                    {  openColliderFrame, () => effectController.OpenClosedCollider(true,true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength)},
                    { closedColliderFrame, () => {
                        effectController.OpenClosedCollider(false);
                        CancelWeaponAttackForce();
                    }},
                });
            });
    }

    /// <summary>
    /// True while the first 20% bonus, for HP at or below 50%, is added to the owner.
    /// </summary>
    bool isAdditionalPercentage_20;
    /// <summary>
    /// True while the second 20% bonus, for HP at or below 10%, is added; with the first it gives
    /// 40% in total.
    /// </summary>
    bool isAdditionalPercentage_40;
    // 重写安装玩家穿戴的物品
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0F, float effectiveUsingTime = 0F, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        // The listeners receive every character's damage and HP-increase events, and the handlers
        // filter for this weapon's owner. The direct call applies the bonus at once if the owner
        // is already low when the sword is equipped.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, AddPlayAdditionalAttackPower);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色HP增加, ReducePlayAdditionalAttackPower);
        AddPlayAdditionalAttackPower(ownerPlayerController);
    }

    // 重写取消安装玩家穿戴的物品
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        // Removes the listeners added on install and takes back any applied bonus, so the owner's
        // additional percentage returns to its value from before equipping.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色受伤, AddPlayAdditionalAttackPower);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色HP增加, ReducePlayAdditionalAttackPower);
        ResetAdditionalPercentage();
    }

    /// <summary>
    /// 增加角色血量变化时上涨攻击力（os：此方法是角色受伤时）
    /// </summary>
    /// <param name="characterController"></param>
    private void AddPlayAdditionalAttackPower(CharacterController characterController)
    {
        if (!characterController.Equals(ownerPlayerController) || !ownerPlayerController || ownerPlayerController.CharacterData == null)
        {
            return;
        }
        // Ratio of current to max HP. Example: 40 of 100 gives 0.4, which adds the first bonus;
        // falling to 8 gives 0.08, which adds the second for 0.4 in total.
        float hpProportion = ownerPlayerController.CharacterData.HP / ownerPlayerController.CharacterData.MaxHP;
        if (!isAdditionalPercentage_20 && hpProportion <= 0.5f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.20f;
            isAdditionalPercentage_20 = true;
        }
        if (!isAdditionalPercentage_40 && hpProportion <= 0.1f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.20f;
            isAdditionalPercentage_40 = true;
        }
    }
    /// <summary>
    /// Runs when HP rises and reverses the damage check: each bonus is taken back once HP climbs
    /// above its threshold. Example: healing from 8 to 30 of 100 gives 0.3, which removes the
    /// second bonus but keeps the first.
    /// </summary>
    private void ReducePlayAdditionalAttackPower(CharacterController characterController)
    {
        if (!characterController.Equals(ownerPlayerController) || !ownerPlayerController || ownerPlayerController.CharacterData == null)
        {
            return;
        }
        float hpProportion = ownerPlayerController.CharacterData.HP / ownerPlayerController.CharacterData.MaxHP;
        if (isAdditionalPercentage_20 && hpProportion > 0.5f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.20f;
            isAdditionalPercentage_20 = false;
        }
        if (isAdditionalPercentage_40 && hpProportion > 0.1f)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.20f;
            isAdditionalPercentage_40 = false;
        }
    }

    /// <summary>
    /// 重置额外增强比例
    /// </summary>
    private void ResetAdditionalPercentage()
    {
        if (!ownerPlayerController || ownerPlayerController.CharacterData == null)
        {
            return;
        }
        // Only flagged bonuses are subtracted, so a second call, or a call with no bonus applied,
        // changes nothing.
        if (isAdditionalPercentage_20)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.20f;
            isAdditionalPercentage_20 = false;
        }
        if (isAdditionalPercentage_40)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.20f;
            isAdditionalPercentage_40 = false;
        }
    }

    // 重写创建武器攻击音效方法
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }

        var soundPath = string.Empty;
        var frameIndex = 0;
        // Each combo step has its own sound and the frame it is timed to: 8, 13 and 28 for steps 1
        // to 3. Any other index plays no sound.
        switch (attackIndex)
        {
            case 1:
                soundPath = SoundResourcesPrefabsPath + "CourageGreatSword/AttackA";
                frameIndex = 8;
                break;
            case 2:
                soundPath = SoundResourcesPrefabsPath + "CourageGreatSword/AttackB";
                frameIndex = 13;
                break;
            case 3:
                soundPath = SoundResourcesPrefabsPath + "CourageGreatSword/AttackC";
                frameIndex = 28;
                break;
        }
        if (!string.IsNullOrEmpty(soundPath))
        {
            CreateWeaponAttackSound(soundPath, frameIndex);
        }
    }
}
