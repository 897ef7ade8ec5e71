/*
 * Runs a three-hit great-sword combo. GetAttackAnimation wraps AttackIndex above 3 back to 1 and
 * maps 1–3 to clips. CreateWearItemEffect spawns a slash effect for the facing side, parents it to
 * the owner, and sets its collider window in frames scaled by attack speed. CreateWearItemSound
 * plays a matching sound at a timestamp for each attack. Hurt callbacks on living enemies are
 * tallied per enemy, so every fourth one on the same enemy applies burning. InstallPlayerWearItem
 * resets that tally.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

//近战武器:烈焰大剑
public class WearWeapon_FlamingGreatSwordController : PlayerWeaponController
{
    /// <summary>
    /// Hurt callbacks counted per enemy since the last burn. An entry is removed when burning is
    /// applied.
    /// </summary>
    private Dictionary<CharacterController, int> enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "FlamingGreatSword/FlamingGreatSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3;
        // Combo length, used by GetAttackInation's wrap.
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    //获取攻击动画
    protected override string GetAttackAnimation()
    {
        string attackStatusAnimatorPath = string.Empty;
        // Wraps the combo, for example 4 becomes 1, and writes the value back to the animator so
        // the next read also sees 1.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        // An index below 1 matches no case and returns an empty path.
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackStatusAnimatorPath = "Base Layer.WeaponAnimation.FlamingGreatSword.AttackA";
                break;
            case 2:
                attackStatusAnimatorPath = "Base Layer.WeaponAnimation.FlamingGreatSword.AttackB";
                break;
            case 3:
                attackStatusAnimatorPath = "Base Layer.WeaponAnimation.FlamingGreatSword.AttackC";
                break;
        }
        return attackStatusAnimatorPath;
    }

    //创建武器特效
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0, closedColliderFrame = 0;
        // These defaults remain only when no case matches, and in that case the method returns
        // before using them.
        float cameraShakeTime = 0; Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        float attackBeAddForce = 0;

        switch (attackIndex)
        {
            case 1:
                // The effect variant is chosen by the sign of the body's right x: positive gives
                // "_Right", otherwise "_Left".
                effectPrefabPath = LoadResourcesPrefabsPath + "FlamingGreatSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0; closedColliderFrame = 15;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "FlamingGreatSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0; closedColliderFrame = 15;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "FlamingGreatSword/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0; closedColliderFrame = 15;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0;
                break;
        }
        // An attackIndex outside 1–3 leaves the path empty, so no effect is created.
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Base 20 with a 0.5 bonus gives 30.
        attackPower += attackPower * attackPowerStrengthenPercentage;

        // The owner's multiple is applied only when positive. Frames are divided by the combined
        // multiple: at 1.5, a close frame of 15 becomes 10.
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        // Open frames that round below 1 become 0. The close frame is not clamped.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);
        
        // The spawn position is overwritten right after, when the effect is parented to the owner
        // at local zero.
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            // Kept so other weapon code can reach the active slash.
            currentWeaponEffect = effectController;

            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FlamingGreatSword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            // Frame-keyed events. The open event turns on the collider with the weapon force and
            // camera shake. The close event turns it off and cancels the attack force.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                { openColliderFrame, ()=>{ effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                { closedColliderFrame, ()=> { effectController.OpenClosedCollider(false); CancelWeaponAttackForce(); } },
            });

            effectController.SetHurtEndCallBack((characterController) =>
            {
                if (characterController is EnemyController && !characterController.IsDeath)
                {
                    // First hit stores 1, and hits two and three raise it to 3. The fourth hit
                    // finds 3, applies 4 s of burning, and removes the entry, so counting starts
                    // again.
                    if (enemyAddCharacterEffectStatusDictionary.ContainsKey(characterController))
                    {
                        if (enemyAddCharacterEffectStatusDictionary[characterController] < 3)
                        {
                            enemyAddCharacterEffectStatusDictionary[characterController]++;
                            return;
                        }
                        else
                        {
                            // 5 burn damage per second, scaled by the same percentage as the hit
                            // damage.
                            float perSecondHurt = 5;
                            perSecondHurt += perSecondHurt * attackPowerStrengthenPercentage;
                            characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 4f, perSecondHurt);
                            enemyAddCharacterEffectStatusDictionary.Remove(characterController);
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

    //在武器被玩家安装上的时候设置
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // A fresh dictionary on each install drops hit counts from a previous owner.
        enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    }

    //创建武器音效
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Without an owner no sound is made. soundIndex is not used.
        if (!ownerPlayerController) return;

        string soundPrefabPath = string.Empty;
        int soundTimeStamp = 0;

        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "FlamingGreatSword/AttackA";
                // Timestamp passed to CreateWeaponAttackSound. Each attack has its own value: 10,
                // 13 and 18.
                soundTimeStamp = 10;
                break;
            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "FlamingGreatSword/AttackB";
                soundTimeStamp = 13;
                break;
            case 3:
                soundPrefabPath = SoundResourcesPrefabsPath + "FlamingGreatSword/AttackC";
                soundTimeStamp = 18;
                break;
        }
        // An attackIndex outside 1–3 plays nothing.
        if (string.IsNullOrEmpty(soundPrefabPath))return;
        CreateWeaponAttackSound(soundPrefabPath, soundTimeStamp);
    }

}
