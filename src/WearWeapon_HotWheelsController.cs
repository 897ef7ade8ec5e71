/*
 * Drives a ranged weapon with a limited number of uses, whose attack launches a projectile that
 * turns back. InitialPlayerWearItem sets the fixed stats and binds the key-down handler. That
 * handler and CreateWearItemEffect both stop once UseWearItemCount is zero or below. Each effect
 * call updates the use count, works out damage and crit chance from item data plus owner bonuses,
 * and spawns a projectile. Timed event keys on the projectile send it out, turn it back and return
 * it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 热轮
/// </summary>
public class WearWeapon_HotWheelsController : PlayerWeaponController {

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "HotWheels/HotWheels";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        // The combo has two steps; GetAttackAnimation wraps AttackIndex back to 1 once it goes
        // above this.
        maxAttackIndex = 2;
        // Sets the maximum number of uses; UseWearItemCount gates both the key-down handler and
        // CreateWearItemEffect.
        InitialUseWearItemMaxCount = 10;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }


    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left, the press is dropped before the base handler can start an attack.
        if (UseWearItemCount <= 0) {
            return;
        }
        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }


    protected override string GetAttackAnimation() {
        string animationName = string.Empty;
        // When the animator's AttackIndex has gone past maxAttackIndex, for example 3 with a
        // maximum of 2, it is reset to 1 and AttackA plays. An index of 0 or below matches no case
        // and returns an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex) {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex")) {
            case 1:
                animationName = "Base Layer.WeaponAnimation.HotWheels.AttackA";
                break;
            case 2:
                animationName = "Base Layer.WeaponAnimation.HotWheels.AttackB";
                break;
        }
        return animationName;
    }


    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (UseWearItemCount <= 0)
        {
            return;
        }
        // Runs before the projectile is spawned, so one use is counted for each call that gets
        // past the check above.
        UpdateUseWearItemCount();

        string effectPrefabPath = LoadResourcesPrefabsPath + "HotWheels/Effect_Attack";

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        #region 是否有攻击力强化
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Bonuses are additive percentages: item damage 10 with a total strengthen of 0.5 gives 10
        // + 10 * 0.5 = 15. Crit chance is the plain sum of the item and owner values.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        #endregion
        #region 计算攻击速度
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        #endregion
        Vector3 effectPos = ownerPlayerController.BodyDirection.position + ownerPlayerController.BodyDirection.right;

        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, effectPos, ownerPlayerController.BodyDirection.rotation, (EffectController effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "HotWheels/Attack_FlyingObject", (AudioSource audioSource) =>
            {
                audioSource.loop = true;
                audioSource.Play();
            }, true);
            #region EffectController
            effectController.SetAttackTransform(effectController.transform);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "HotWheels/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once at spawn, so every hit from this projectile shares the result
            // unless the hurt callback below forces it on.
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.OpenClosedCollider(true, true, default, 0f, default, true);
            float moveForce = 25f;
            int moveDriverCountMax = 50;
            effectController.AddForce(effectController.transform.right * moveForce);
            // At event key 50 the projectile turns 180 degrees about Y and is pushed with 50 along
            // its new right axis, sending it back. At key 105 (50 * 2 + 5) it is returned to the
            // pool.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                { moveDriverCountMax, delegate{
                    effectController.transform.rotation *= Quaternion.Euler(0f, 180f, 0f);
                    effectController.AddForce(effectController.transform.right * moveForce * 2);
                }},
                { moveDriverCountMax * 2 + 5, delegate{
                    effectController.PushPool();
                }}
            });
            effectController.SetHurtStartCallBack((CharacterController characterController) =>
            {
                // Forces a crit against a living EnemyController that is currently in the 燃烧
                // status.
                if (characterController is EnemyController && !characterController.IsDeath && characterController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.燃烧))
                {
                    effectController.SetIsCrit(true);
                }
            });
            #endregion
        }, false, true, null, true, true);

    }


    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null) {
        if (!ownerPlayerController) {
            return;
        }
        string soundPrefabPath = SoundResourcesPrefabsPath + "HotWheels/Attack";
        int soundFrameIndex = 0;
        // Step 1 plays at frame 3 and step 2 at frame 11; any other index falls back to frame 0.
        switch (attackIndex) {
            case 1:
                soundFrameIndex = 3;
                break;
            case 2:
                soundFrameIndex = 11;
                break;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath)) {
            CreateWeaponAttackSound(soundPrefabPath, soundFrameIndex);
        }
    }


}
