/*
 * Runs a two-hit dagger combo built like the other melee weapons: wrapped AttackIndex, a
 * side-specific slash effect parented to the owner, and collider frames scaled by attack speed. On
 * install it subscribes to the player dodge-start event, and on uninstall it removes that
 * listener. When the owner dodges, a 0.5 s countdown sets isDodgeCritCreated. The next slash
 * effect then raises its crit probability to at least 100 and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

//近战武器:闪光匕首
public class WearWeapon_FlashDaggerController : PlayerWeaponController
{
    /// <summary>
    /// Set by the dodge countdown and consumed by the next effect spawn callback.
    /// </summary>
    private bool isDodgeCritCreated;
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "FlashDagger/FlashDagger";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3;
        maxAttackIndex = 2;
        // Starts cleared so a newly set-up dagger has no pending crit.
        isDodgeCritCreated = false;

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    //获取攻击动画
    protected override string GetAttackAnimation()
    {
        string attackStatusAnimatorPath = string.Empty;
        // The combo wraps after two hits, so 3 becomes 1.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackStatusAnimatorPath = "Base Layer.WeaponAnimation.FlashDagger.AttackA";
                break;
            case 2:
                attackStatusAnimatorPath = "Base Layer.WeaponAnimation.FlashDagger.AttackB";
                break;
        }
        return attackStatusAnimatorPath;
    }

    //创建武器特效
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0, closedColliderFrame = 0;
        float cameraShakeTime = 0; Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        float attackBeAddForce = 0;

        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "FlashDagger/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                // Collider opens on frame 1 and closes on frame 6 before speed scaling.
                openColliderFrame = 1; closedColliderFrame = 6;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "FlashDagger/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 1; closedColliderFrame = 6;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
        }
        // An attackIndex outside 1–2 creates no effect.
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
        attackPower += attackPower * attackPowerStrengthenPercentage;

        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // At a multiple of 3, frame 1 becomes 0.33, which rounds to 0, and frame 6 becomes 2.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            currentWeaponEffect = effectController;

            // The slash follows the owner because it is parented at local zero with identity
            // rotation and unit scale.
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FlashDagger/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // The flag is cleared when it is used, so only one slash gets the raised probability.
            if (isDodgeCritCreated)
            {
                critProbability = Mathf.Max(critProbability, 100);
                isDodgeCritCreated = false;
            }
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            // The open event turns on the collider with force and camera shake. The close event
            // turns it off and cancels the weapon's attack force.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                { openColliderFrame, ()=>{ effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                { closedColliderFrame, ()=> { effectController.OpenClosedCollider(false); CancelWeaponAttackForce(); } },
            });
        });
    }

    //在武器被玩家安装上的时候设置
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        // Listens for every character's dodge start. CreatePlayerDodgeCrit filters for this owner.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.玩家闪避开始, CreatePlayerDodgeCrit);
    }

    //在武器被玩家卸下的时候销毁-(例如把绑定的事件去掉)
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        // Removing the listener stops a dropped dagger from reacting to later dodges.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.玩家闪避开始, CreatePlayerDodgeCrit);
    }

    //当玩家开始闪避的时候, 0.5秒倒计时结束后下一次攻击必定暴击
    private void CreatePlayerDodgeCrit(CharacterController characterController)
    {
        // Dodges by other characters, a null character, or a dead owner are ignored.
        if (!characterController || !characterController.Equals(ownerPlayerController) || characterController.IsDeath)
        {
            return;
        }
        float time = 0.5f;
        // Countdown named "CreatePlayerDodgeCrit" and tied to this weapon and owner. The flag is
        // set only when the 0.5 s callback fires.
        ToolExpand.TimeExpand.StartCountdownTiming(this, ownerPlayerController, "CreatePlayerDodgeCrit", time, 0, null, callBack: () =>
        {
            isDodgeCritCreated = true;
        });
    }

    //创建武器音效
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // No owner means no sound. soundIndex is not used.
        if (!ownerPlayerController) return;

        string soundPrefabPath = string.Empty;
        int soundTimeStamp = 0;

        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "FlashDagger/AttackA";
                // Timestamp 5 for the first hit and 8 for the second, passed to
                // CreateWeaponAttackSound.
                soundTimeStamp = 5;
                break;
            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "FlashDagger/AttackB";
                soundTimeStamp = 8;
                break;
        }
        // An attackIndex outside 1–2 plays nothing.
        if (string.IsNullOrEmpty(soundPrefabPath))return;
        CreateWeaponAttackSound(soundPrefabPath, soundTimeStamp);
    }
}
