/*
 * Sets up a right-hand melee mace with a three-step combo, spawning a facing-dependent slash
 * effect and a sound for each step. The animator's AttackIndex picks the step, and the step
 * selects the prefab path, collider frames and shake strength. Damage and crit chance come from
 * the item data plus the owner's bonuses and are handed to the spawned effect. While equipped it
 * raises the owner's AdditionalCritProbability by 20. InstallPlayerWearItem adds the bonus and
 * UninstallPlayerWearItem removes it, so the two calls must be paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;
/// <summary>
/// 重锤控制器
/// </summary>
public class WearWeapon_MaceController : PlayerWeaponController
{
    /// <summary>
    /// Sets combo length 3 and the key-down delegate, then returns this for the caller to keep as
    /// its controller.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;

        weaponPrefabPath = LoadResourcesPrefabsPath + $"{"Mace"}/{"Mace"}";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;


        AttackRangeX = 3f;

        maxAttackIndex = 3;



        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    #region 武器攻击动画
    protected override string GetAttackAnimation()
    {
        string attackAnimationName = string.Empty;
        // Any AttackIndex above 3 is written back as 1, so the combo cycles 1, 2, 3. Values of 0
        // or below produce an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"Mace"}.{"AttackA"}";
                break;
            case 2:
                attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"Mace"}.{"AttackB"}";
                break;
            case 3:
                attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"Mace"}.{"AttackC"}";
                break;
        }

        return attackAnimationName;
    }
    #endregion
    #region 创建当前武器攻击特效
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string path = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        switch (attackIndex)
        {
            case 1:
                // Steps 1 and 2 open the collider at frame 3 and close it at 9. Step 3 opens at 1
                // and closes at 7, and shakes the camera at 10 instead of 5.
                path = LoadResourcesPrefabsPath + $"{"Mace"}/{"Effect_AttackA"}" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 3;
                closedColliderFrame = 9;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                path = LoadResourcesPrefabsPath + $"{"Mace"}/{"Effect_AttackB"}" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 3;
                closedColliderFrame = 9;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                path = LoadResourcesPrefabsPath + $"{"Mace"}/{"Effect_AttackC"}" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 1;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                break;
        }


        // Unrecognised steps leave the path empty and nothing is spawned.
        if (string.IsNullOrEmpty(path))
            return;

        // Damage starts from the item's hurt value and is scaled by (1 + owner strengthen
        // percentage), so 20 with 0.5 gives 30. The crit chance adds the owner's total to the
        // item's own.
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float additionalPercentValue = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            additionalPercentValue += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        attackPower += attackPower * additionalPercentValue;



        // The character's speed multiple only counts when it is positive.
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }

        // Frames shrink with speed: at a multiple of 1.5, step 1's open frame 3 becomes 2 and its
        // close frame 9 becomes 6. RoundToInt rounds halves to even, and an open frame that rounds
        // below 1 is stored as 0. If both frames round to the same value, the dictionary
        // initializer throws on the duplicate key.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;

        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);
        // The spawned effect is parented to the player at its local origin with identity rotation
        // and unit scale. It then gets damage, knockback, the hit prefab and one crit roll per
        // spawn.
        ToolExpand.CreateEffect(path, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero; effectController.transform.rotation = Quaternion.identity; effectController.transform.localScale = Vector3.one;


            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + $"{"Mace"}/{"Effect_Hit"}");

            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));

            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            // Frame-keyed events: the open frame applies weapon force and camera shake, and the
            // close frame shuts the collider and cancels that force.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>{
                {openColliderFrame, ()=> {
                    effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength, true);
                }},
                {closedColliderFrame, ()=> {
                    effectController.OpenClosedCollider(false);
                    CancelWeaponAttackForce();
                }}
            });
        });
    }
    #endregion
    #region 安装玩家此次携带的该武器控制器
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null)
    {
        // The base install runs first, and the crit bonus is then added only if an owner is set.
        // Installing twice without uninstalling adds 40.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        if (ownerPlayerController)
        {
            ownerPlayerController.AdditionalCritProbability += 20;
        }
    }
    #endregion
    #region 卸载玩家此次携带的该武器控制器
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Subtracts the same 20 added on install, so an install/uninstall pair leaves the owner's
        // crit chance unchanged. Uninstalling without a prior install would lower it.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (ownerPlayerController)
        {
            ownerPlayerController.AdditionalCritProbability -= 20;
        }
    }
    #endregion
    #region 创建当前武器攻击音效
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
            return;

        string path = string.Empty;
        int closedColliderFrame = 0;
        // Each step passes a distinct frame value (3, 5 or 10) alongside its sound path to
        // CreateWeaponAttackSound.
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + $"{"Mace"}/{"AttackA"}";
                closedColliderFrame = 3;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + $"{"Mace"}/{"AttackB"}";
                closedColliderFrame = 5;
                break;
            case 3:
                path = SoundResourcesPrefabsPath + $"{"Mace"}/{"AttackC"}";
                closedColliderFrame = 10;
                break;
        }

        if (!string.IsNullOrEmpty(path))
            CreateWeaponAttackSound(path, closedColliderFrame);
    }
    #endregion
}
