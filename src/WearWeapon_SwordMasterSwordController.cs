/*
 * Configures a right-handed melee weapon with a four-step combo and turns each step into a timed
 * hit effect. GetAttackAnimation wraps the animator's AttackIndex back to 1 once it passes
 * maxAttackIndex, then maps the index to an animator state path. CreateWearItemEffect picks that
 * step's effect prefab, collider frames and camera shake, and computes damage and crit. It then
 * scales the frames by attack speed, spawns the effect and registers open and close actions keyed
 * by frame. Hits on living enemies are tallied in a per-install dictionary that applies the 触电
 * status on every fourth recorded hit, and CreateWearItemSound chooses a clip and timing per step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;

public class WearWeapon_SwordMasterSwordController : PlayerWeaponController
{
    #region 父类重写

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        #region 武器佩戴属性

        WeaponType = WeaponTypeEnum.近战;

        weaponPrefabPath = LoadResourcesPrefabsPath + "SwordMasterSword/SwordMasterSword";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;

        // The combo length. The switches below only have cases 1 through 4, so a larger value
        // without new cases gives an empty animation name and no effect or sound for the extra
        // steps.
        maxAttackIndex = 4;

        #endregion

        #region 武器配置属性

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        #endregion
        return this;
    }
    protected override string GetAttackAnimation() 
    {
        string attackAnimationName = string.Empty;
        // This reads and may rewrite the shared animator parameter, which makes the combo loop: an
        // AttackIndex of 5 is reset to 1 and AttackA is returned. Values of 0 or below are not
        // reset; they fall to the default case and return an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex")) 
        {
            case 1:
                attackAnimationName = "Base Layer.WeaponAnimation.SwordMasterSword.AttackA";
                break;
            case 2:
                attackAnimationName = "Base Layer.WeaponAnimation.SwordMasterSword.AttackB";
                break;
            case 3:
                attackAnimationName = "Base Layer.WeaponAnimation.SwordMasterSword.AttackC";
                break;
            case 4:
                attackAnimationName = "Base Layer.WeaponAnimation.SwordMasterSword.AttackD";
                break;
            default:
                break;
        }
        return attackAnimationName;
    }
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        var effectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        // Every case overwrites this placeholder. It only survives when attackIndex matches no
        // case, and the method then returns before using it.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        Quaternion quaternion = Quaternion.identity;

        switch (attackIndex)
        {
            case 1:
                // The _Right or _Left prefab variant follows the sign of BodyDirection.right.x; an
                // x of exactly 0 selects _Left.
                effectPrefabPath = LoadResourcesPrefabsPath + "SwordMasterSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 2;
                closedColliderFrame = 12;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;

            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "SwordMasterSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 2;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;

            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "SwordMasterSword/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0f;
                break;

            case 4:
                effectPrefabPath = LoadResourcesPrefabsPath + "SwordMasterSword/Effect_AttackD" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0f;

                break;
        }

        // An attackIndex outside 1 to 4 leaves the path empty, so nothing is spawned.
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        float attackPower = PlayerWearItemData.ItemHurtValue;

        var attackPowerStrengthenPercentage = 0f;
        var critProbability = PlayerWearItemData.ItemCritProbability;
        if(ownerPlayerController != null)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // The strengthen percentage is applied as a fraction of base damage: 20 hurt with a total
        // of 0.5 gives 30.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        var speed = WeaponAttackSpeedMultiple;
        // The character's multiplier stacks onto the weapon's only when it is positive. A zero or
        // negative value leaves the weapon multiplier unchanged.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            speed = speed * ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Frames shrink as speed rises. Mathf.RoundToInt rounds halves to even: at speed 2, open 2
        // and close 12 become 1 and 6, and at speed 4, open 2 gives 0.5, which becomes 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / speed);
        // Any open frame below 1 is forced to 0, so a fast enough attack opens the collider on
        // frame 0. The close frame gets no such clamp.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / speed);


        CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, quaternion, effectController =>
        {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            // Casting to Vector2 drops the owner's z, placing the effect at the owner's x and y
            // with z 0.
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = quaternion;
            effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SwordMasterSword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once here, when the effect spawns, from the item probability plus the
            // owner's total.
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            // Keys are frames. If speed scaling makes the open and close frames equal, the
            // initializer's Add throws. For example, at speed 30, open 2 becomes 0 and close 12
            // rounds 0.4 to 0.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { openColliderFrame,()=>{
                        // Opening passes the weapon's attack force as a Vector3, together with the
                        // camera shake picked for this step.
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime,cameraShakeStrength);
                    } },
                { closedColliderFrame,()=> {
                        effectController.OpenClosedCollider(false);
                        // Closing the collider is paired with CancelWeaponAttackForce.
                        CancelWeaponAttackForce();
                    } }
            });

            effectController.SetHurtEndCallBack(characterController =>
            {
                // Only living EnemyController targets are tallied. The first hit stores 1 and
                // later hits add 1. A hit that finds 3 applies 触电 for 4 seconds and removes the
                // entry, so the fourth, eighth and later recorded hits on one enemy trigger it.
                if (characterController is EnemyController && characterController.IsDeath == false)
                {
                    if (enemyAddCharacterEffectStatusDictionary.ContainsKey(characterController))
                    {
                        if (enemyAddCharacterEffectStatusDictionary[characterController] >= 3)
                        {
                            characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.触电, 4f, 0);
                            enemyAddCharacterEffectStatusDictionary.Remove(characterController);
                        }
                        else
                        {
                            enemyAddCharacterEffectStatusDictionary[characterController]++;
                        }
                    }
                    else
                    {
                        enemyAddCharacterEffectStatusDictionary.Add(characterController, 1);
                    }
                }
            });
        });
    }
    /// <summary>
    /// Per-enemy hit tallies, keyed by controller instance and shared by every effect this weapon
    /// spawns.
    /// </summary>
    private Dictionary<CharacterController, int> enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // Replaced after the base install so tallies from an earlier install do not carry over.
        enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    }
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }
        var soundPrefabPath = string.Empty;
        int timing = 0;
        // Steps 1 to 4 each have a clip and a timing value. Any other index leaves the path empty
        // and returns without sound.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "SwordMasterSword/AttackA";
                timing = 5;
                break;
            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "SwordMasterSword/AttackB";
                timing = 8;
                break;
            case 3:
                soundPrefabPath = SoundResourcesPrefabsPath + "SwordMasterSword/AttackC";
                timing = 6;
                break;
            case 4:
                soundPrefabPath = SoundResourcesPrefabsPath + "SwordMasterSword/AttackD";
                timing = 6;
                break;
        }
        if (string.IsNullOrEmpty(soundPrefabPath))
        {
            return;
        }
        CreateWeaponAttackSound(soundPrefabPath, timing);
    }
    #endregion
}
