/*
 * Sets up a left-hand melee dagger with a two-step combo. Each step spawns its own slash effect
 * and sound. InitialPlayerWearItem sets the combo length and key-down delegate that the other
 * members read. GetAttackAnimation reads the animator's AttackIndex and wraps it back to 1 past
 * the last step, and CreateWearItemEffect and CreateWearItemSound receive that step as attackIndex
 * to choose prefab paths and frame values. Damage, crit chance and collider timing are computed
 * when the effect is requested and captured by the callback that configures the spawned effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;
/// <summary>
/// 幸运匕首控制器
/// </summary>
public class WearWeapon_LuckyDaggerController : PlayerWeaponController
{
    /// <summary>
    /// Stores the weapon settings on the base class and returns this instance for the caller to
    /// keep as its wear-item controller. PlayerWearItemData is kept as given, and the crit,
    /// toughness and hurt-level reads in CreateWearItemEffect dereference it.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;

        weaponPrefabPath = LoadResourcesPrefabsPath + $"{"LuckyDagger"}/{"LuckyDagger"}";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;


        AttackRangeX = 3f;

        // Combo length: GetAttackAnimation wraps AttackIndex back to 1 once it exceeds 2.
        maxAttackIndex = 2;



        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    #region 武器攻击动画
    protected override string GetAttackAnimation()
    {
        string attackAnimationName = string.Empty;
        // When the animator's AttackIndex reaches 3 it is written back as 1 before the switch, so
        // steps cycle 1, 2, 1, 2. An index of 0 or below matches no case and yields an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"LuckyDagger"}.{"AttackA"}";
                break;
            case 2:
                attackAnimationName = $"Base Layer.{"WeaponAnimation"}.{"LuckyDagger"}.{"AttackB"}";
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
        Quaternion rotation = Quaternion.identity;
        switch (attackIndex)
        {
            case 1:
                // The prefab variant follows facing: a positive x on the body's right axis picks
                // the _Right version, otherwise _Left. Open frame 1 and close frame 6 are
                // event-frame keys, scaled below by attack speed.
                path = LoadResourcesPrefabsPath + $"{"LuckyDagger"}/{"Effect_AttackA"}" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 1;
                closedColliderFrame = 6;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                path = LoadResourcesPrefabsPath + $"{"LuckyDagger"}/{"Effect_AttackB"}" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 2;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
        }


        // Any attackIndex other than 1 or 2 leaves the path empty and spawns nothing.
        if (string.IsNullOrEmpty(path))
            return;

        // Base damage is a uniform random float between 0 and 70. The owner's strengthen
        // percentage then scales it by (1 + percentage), so 40 with 0.25 becomes 50. The crit
        // chance adds the owner's total to the item's own.
        float attackPower = Random.Range(0, 70f);
        float additionalPercentValue = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            additionalPercentValue += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        attackPower += attackPower * additionalPercentValue;



        // The character's speed multiple is applied only when it is positive. Frame keys are
        // divided by the combined multiple, so faster attacks open and close the collider earlier.
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }

        // Mathf.RoundToInt rounds halves to even. At speed 2, open frame 1 becomes 0.5 and rounds
        // to 0, while close frame 6 becomes 3. Both keys go into one dictionary, so if they round
        // to the same frame, the initializer's Add throws.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;

        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);
        // The callback parents the effect to the player and sets z to 0 through the Vector2 cast.
        // currentWeaponEffect always points at the latest spawned effect.
        ToolExpand.CreateEffect(path, ownerPlayerController, Vector3.negativeInfinity, rotation, (EffectController effectController) =>
        {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = rotation; effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + $"{"LuckyDagger"}/{"Effect_Hit"}");

            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));

            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            // At the open frame the collider turns on with the weapon's push force and camera
            // shake. At the close frame it turns off and the weapon force is cancelled.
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
    #region 创建当前武器攻击音效
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
            return;

        string path = string.Empty;
        int closedColliderFrame = 0;
        // Each step passes its own frame value with the sound path. Unknown steps play nothing.
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + $"{"LuckyDagger"}/{"AttackA"}";
                closedColliderFrame = 1;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + $"{"LuckyDagger"}/{"AttackB"}";
                closedColliderFrame = 0;
                break;
        }
        if (!string.IsNullOrEmpty(path))
            CreateWeaponAttackSound(path, closedColliderFrame);
    }
    #endregion
}
