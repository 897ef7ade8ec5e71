/*
 * Drives a whip melee weapon with a two-hit combo, held in the left hand. InitialPlayerWearItem
 * sets its fixed stats, and GetAttackAnimation maps AttackIndex 1 or 2 to a state name and wraps
 * higher values to 1. CreateWearItemEffect attaches each hit's effect to the player and opens and
 * closes its collider on frames scaled by attack speed. It also counts hits on each living enemy,
 * and every fourth hit on the same enemy applies a shock status and starts the count over.
 * InstallPlayerWearItem clears those counts each time the weapon is installed. CreateWearItemSound
 * plays each hit's sound at a fixed frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 装备武器(鞭子)控制器类
/// </summary>
public class WearWeapon_WhipController : PlayerWeaponController
{
    /// <summary>
    /// Maps each enemy to its hits since its last shock, from 1 to 3. An entry is removed when the
    /// shock is applied.
    /// </summary>
    private Dictionary<CharacterController, int> enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();//触电状态叠加

    /// <summary>
    /// 初始化玩家装备物品
    /// </summary>
    /// <param name="playerWearItemData">玩家穿戴物品数据</param>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabCreateName = "Bow";
        needRebindAnimator = true;
        weaponPrefabPath = LoadResourcesPrefabsPath + "Whip/Whip";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        AttackRangeX = 3f;
        // Above 2 the animator's AttackIndex wraps back to 1, so the combo alternates AttackA and
        // AttackB.
        maxAttackIndex = 2;

        //装备物品数据赋值
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 获取物品攻击动画
    /// </summary>
    /// <returns>播放的动画状态</returns>
    protected override string GetAttackAnimation()
    {
        string playAnimationName = string.Empty;
        // An index of 3 is reset to 1 and plays AttackA. Indexes of 0 or below match no case and
        // return an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                playAnimationName = "Base Layer.WeaponAnimation.Whip.AttackA";
                break;
            case 2:
                playAnimationName = "Base Layer.WeaponAnimation.Whip.AttackB";
                break;
        }
        return playAnimationName;
    }

    /// <summary>
    /// 创建穿戴物品特效
    /// </summary>
    /// <param name="attackIndex">攻击段数</param>
    /// <param name="effectIndex">特效段数</param>
    /// <param name="playerWearItemController">玩家穿戴物品控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefab = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        switch (attackIndex)
        {
            case 1:
                // The "_Right" variant is chosen only when the body faces +x; an x of 0 or less
                // picks "_Left".
                effectPrefab = LoadResourcesPrefabsPath + "Whip/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = .15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefab = LoadResourcesPrefabsPath + "Whip/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = .15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
        }
        // An attackIndex other than 1 or 2 leaves effectPrefab empty, and nothing is spawned.
        if (string.IsNullOrEmpty(effectPrefab)) return;
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Strengthening scales base damage by a fraction: 20 with 0.25 becomes 25. Crit chance is
        // simply added to the item's own.
        attackPower += attackPower * attackPercentage;
        //update -----攻速处理
        var weaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
        // The character's multiplier stacks only when positive. A combined speed of 2 turns
        // closing frame 10 into 5.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            weaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultiple);
        // Opening frames that round below 1 become 0, so the collider opens on the first event
        // frame.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultiple);
        ToolExpand.CreateEffect(effectPrefab, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {//创建特效回调
            currentWeaponEffect = effectController;
            // The effect is parented to the player at local zero and world rotation zero, so it
            // follows the player during the swing.
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Whip/Effect_Hit");
            effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "Whip/Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // Frame-keyed events: the collider opens with the weapon's knockback and shake, then
            // closes and cancels the attack force.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                {
                    openColliderFrame ,()=>
                    {
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength);
                    }
                },
                {
                    closedColliderFrame ,()=>
                    {
                        effectController.OpenClosedCollider(false, true, Vector3.zero, 0f, Vector3.zero);
                        CancelWeaponAttackForce();
                    }
                },
            });
            // Only living enemies are counted. The first hit records 1 and later hits raise the
            // count to 3. The next hit applies the shock status with a first argument of 4 and
            // removes the entry, so the cycle restarts on the hit after that.
            effectController.SetHurtEndCallBack(characterController =>
            {//伤害执行结束
                if (characterController is EnemyController)
                {
                    if (!characterController.IsDeath)
                    {
                        if (enemyAddCharacterEffectStatusDictionary.ContainsKey(characterController))
                        {
                            if (enemyAddCharacterEffectStatusDictionary[characterController] < 3)
                            {
                                enemyAddCharacterEffectStatusDictionary[characterController]++;
                            }
                            else
                            {
                                characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.触电, 4f, 0f, null);
                                enemyAddCharacterEffectStatusDictionary.Remove(characterController);
                            }
                        }
                        else
                        {
                            enemyAddCharacterEffectStatusDictionary.Add(characterController, 1);
                        }
                    }
                }
            });
        }, followOwnerDisappear: true);
    }

    /// <summary>
    /// 安装玩家穿戴物品
    /// </summary>
    /// <param name="ownerController">擁有者控制器</param>
    /// <param name="isShow">是否显示</param>
    /// <param name="CDTime">冷却时间"秒"</param>
    /// <param name="effectiveUsingTime">有效使用时间"秒"</param>
    /// <param name="iconPanel">图标面板</param>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        // Runs after the base install, so counts from an earlier install do not carry into this
        // one.
        enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    }

    /// <summary>
    /// 创建穿戴物品音效
    /// </summary>
    /// <param name="attackIndex">攻击段数</param>
    /// <param name="soundIndex">音效段数</param>
    /// <param name="playerWearItemController">玩家穿戴物品控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // With no owner there is nothing to play on, so no sound is made.
        if (!ownerPlayerController) return;
        string soundPrefab = string.Empty;
        int soundAttackFrame = 0;
        switch (attackIndex)
        {
            case 1:
                soundPrefab = SoundResourcesPrefabsPath + "Whip/AttackA";
                // AttackA's sound is scheduled for frame 18 and AttackB's for frame 15. Any other
                // index gives no sound.
                soundAttackFrame = 18;
                break;
            case 2:
                soundPrefab = SoundResourcesPrefabsPath + "Whip/AttackB";
                soundAttackFrame = 15;
                break;
        }
        if (!string.IsNullOrEmpty(soundPrefab))
        {
            CreateWeaponAttackSound(soundPrefab, soundAttackFrame);
        }
    }
}
