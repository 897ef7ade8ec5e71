/*
 * Configures a right-handed melee straight sword with a three-step combo whose slashes always crit
 * on enemies hit from behind. GetAttackAnimation wraps the animator's AttackIndex back to 1 after
 * the third step and maps it to an animation. CreateWearItemEffect picks a per-step effect prefab
 * in a left- or right-facing variant and opens and closes its collider on speed-scaled frames. It
 * also adds a hurt-start check that forces a crit when the enemy faces away from the slash.
 * CreateWearItemSound times a per-step sound to a frame of the attack.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

// 制作恶魔长刀武器类
public class WearWeapon_DemonStraightSwordController : PlayerWeaponController
{
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "DemonStraightSword/DemonStraightSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3;
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        // Only the key-down delegate is assigned, so each press starts or continues the combo;
        // holding the key adds nothing.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    // 重写获取攻击动画方法
    protected override string GetAttackAnimation()
    {
        var attackAnimation = string.Empty;
        // An index above maxAttackIndex (3) is reset to 1 on the animator so a fourth press
        // restarts at AttackA. An index of 0 or less returns an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1: attackAnimation = "Base Layer.WeaponAnimation.DemonStraightSword.AttackA"; break;
            case 2:
                attackAnimation = "Base Layer.WeaponAnimation.DemonStraightSword.AttackB";
                break;
            case 3:
                attackAnimation = "Base Layer.WeaponAnimation.DemonStraightSword.AttackC";
                break;
        }
        return attackAnimation;
    }

    // 重写创建武器效果
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        var prefabPath = string.Empty;
        var openColliderFrame = 0;
        var closedColliderFrame = 0;
        var cameraShakeTime = 0.0f;
        var attackBeAddForce = 0.0f;
        var cameraShakeStrength = Vector3.negativeInfinity;
        // Each step loads its own prefab, chosen by facing: a positive BodyDirection.right.x loads
        // the _Right variant, otherwise _Left. Step 2 closes its collider at frame 7 instead of
        // 10, and step 3 shakes the camera twice as hard. Any other attack index leaves the path
        // empty and returns without an effect.
        switch (attackIndex)
        {
            case 1:
                prefabPath = LoadResourcesPrefabsPath + "DemonStraightSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
            case 2:
                prefabPath = LoadResourcesPrefabsPath + "DemonStraightSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
            case 3:
                prefabPath = LoadResourcesPrefabsPath + "DemonStraightSword/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0;
                break;
        }

        if (string.IsNullOrEmpty(prefabPath))
        {
            return;
        }

        var attackPower = PlayerWearItemData.ItemHurtValue;
        var attackPowerStrengthenPercentage = 0.0f;
        var critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;

        // Frames are divided by the combined weapon and character attack speed, so frame 10 at
        // speed 2 becomes 5. The open and close frames must stay different because both become
        // dictionary keys.
        var weaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null)
        {
            if (ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            {
                weaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
            }
        }
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultiple);
        ToolExpand.CreateEffect(prefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) => {
                currentWeaponEffect = effectController;
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.localPosition = Vector3.zero;
                // Rotation stays identity; facing comes only from the choice of the _Right or
                // _Left prefab.
                effectController.transform.rotation = Quaternion.identity;
                effectController.transform.localScale = Vector3.one;
                effectController.SetAttackBeAddForce(attackBeAddForce);
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "DemonStraightSword/Effect_Hit");
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                effectController.SetHitDizzyTime(defaultHitDizzyTime);
                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                {
                    {  openColliderFrame, () => effectController.OpenClosedCollider(true,true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength)},
                    { closedColliderFrame, () => {
                        effectController.OpenClosedCollider(false);
                        CancelWeaponAttackForce();
                    }},
                });
                // Back-attack rule for living enemies: the dot product of the enemy's facing with
                // the vector from the effect to the enemy, in X and Y, is 0 or more when the enemy
                // faces away. Example: an enemy facing right at x 5, hit by an effect at x 2,
                // gives 3 and a forced crit. Facing left it gives -3, and the random crit roll
                // stands.
                effectController.SetHurtStartCallBack((characterController) => {
                    if (characterController is EnemyController && !characterController.IsDeath)
                    {
                        var factor = Vector3.Dot(characterController.BodyDirection.right, (Vector2)characterController.transform.position - (Vector2)effectController.transform.position);
                        if (factor >= 0)
                        {
                            effectController.SetIsCrit(true);
                        }
                    }
                });
            });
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
        // Sound and frame per step: 6, 13 and 6 for steps 1 to 3; any other index plays nothing.
        switch (attackIndex)
        {
            case 1:
                soundPath = SoundResourcesPrefabsPath + "DemonStraightSword/AttackA";
                frameIndex = 6;
                break;
            case 2:
                soundPath = SoundResourcesPrefabsPath + "DemonStraightSword/AttackB";
                frameIndex = 13;
                break;
            case 3:
                soundPath = SoundResourcesPrefabsPath + "DemonStraightSword/AttackC";
                frameIndex = 6;
                break;
        }
        if (!string.IsNullOrEmpty(soundPath))
        {
            CreateWeaponAttackSound(soundPath, frameIndex);
        }
    }
}
