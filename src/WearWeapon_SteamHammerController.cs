/*
 * Drives a melee hammer with a two-step combo: a single strike followed by a long sustained
 * attack. CreateWearItemEffect builds the hitbox effect for each attack. For the second attack it
 * also starts the sustained sound, keeps hurting enemies that stay inside, rumbles the camera
 * continuously, and stores the effect so DisengageEffect can return it to the pool. A hit on a
 * living frozen enemy is forced to crit, and CreateWearItemSound is called from
 * CreateWearItemEffect as well as externally.
 */
using DG.Tweening;
using System;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// 蒸汽锤的控制器
/// 近战武器
/// </summary>
public class WearWeapon_SteamHammerController : PlayerWeaponController
{

    #region 变量

    /// <summary>
    /// Holds the sustained second attack's effect so it can be pooled on disengage; only attack 2
    /// assigns it, and it is not cleared afterwards.
    /// </summary>
    EffectController currentWeaponDisappearEffect;

    #endregion

    #region 方法

    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "SteamHammer/SteamHammer";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AttackRangeX = 3f;
        // Combo length; GetAttackAnimation wraps any AttackIndex above 2 back to 1.
        maxAttackIndex = 2;

        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    protected override string GetAttackAnimation()
    {
        string animationName = String.Empty;
        // With the write-back, the index after AttackB reads 1, so the combo alternates A, B, A,
        // B. An index of 0 or lower yields an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > this.maxAttackIndex)
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animationName = "Base Layer.WeaponAnimation.SteamHammer.AttackA";
                break;
            case 2:
                animationName = "Base Layer.WeaponAnimation.SteamHammer.AttackB";
                break;
        }
        return animationName;
    }

    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = String.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f; Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        float attackBeAddForce = 0f;
        // Only the first attack rotates its effect to the body's facing; the second keeps identity
        // and relies on its _Left/_Right prefab instead.
        Quaternion effectRotation = Quaternion.identity;
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "SteamHammer/Effect_AttackA";
                // The strike's collider window runs from frame 3 to frame 11, before attack-speed
                // scaling.
                openColliderFrame = 3;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                effectRotation = ownerPlayerController.BodyDirection.rotation;
                break;

            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "SteamHammer/Effect_AttackB" + (
                    ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");   //后续视效预制体的后缀需要考虑角色朝向
                                                                                              //攻击停顿音效
                this.CreateWearItemSound(attackIndex, 2);
                // The sustained sound starts here as sound index 2, at the moment the effect is
                // created. The collider then stays open from frame 5 to frame 70, before scaling.
                openColliderFrame = 5;
                closedColliderFrame = 70;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
        }
        if (string.IsNullOrEmpty(effectPrefabPath))
            return;


        //计算攻击伤害
        float attackPower = PlayerWearItemData.ItemHurtValue;    //物理攻击力
        float tempPercentage = 0f;  //攻击增幅系数
        float tempCritProbability = PlayerWearItemData.ItemCritProbability;   //暴击概率
        if (ownerPlayerController)
        {
            tempPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            tempCritProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * tempPercentage;

        //计算攻击速度加成
        float tempAttackSpeedMultiple = this.WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
            tempAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / tempAttackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        // Same scaling as the sword: a combined multiple of 1.25 turns the sustained window of
        // 5–70 into 4–56.
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / tempAttackSpeedMultiple);

        //立即播放攻击视效
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, effectRotation,
            (EffectController effectController) =>
        {
            this.currentWeaponEffect = effectController;
            // The sustained attack enables hurting on trigger stay. Its update callback starts a
            // 0.02 s shake whenever no shake is running, which keeps the rumble unbroken.
            if (attackIndex == 2) {
                currentWeaponDisappearEffect = effectController;
                effectController.SetIsTriggerStayHurt(true);
                effectController.SetUpdateCallBack(()=>
                {
                    if (!BaseSingleManage<CameraManage>.Instance.IsShake)
                        BaseSingleManage<CameraManage>.Instance.Shake(0.02f, Vector2.one * 10f);
                });
            }
            // 攻击特效挂载到角色上，这样可以跟随角色移动而自动移动，不用修改特效移动的代码
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            // World rotation is applied after parenting, so attack 1 ends up facing the body
            // direction and attack 2 stays at identity.
            effectController.transform.rotation = effectRotation;
            effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            //设置武器伤害值和击飞时间
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SteamHammer/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(tempCritProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetEventActionDictionary(new()
            {
                { openColliderFrame, ()=>
                {
                    effectController.OpenClosedCollider(true, true, new Vector3(this.weaponAttackForceX, this.weaponAttackForceY),cameraShakeTime,cameraShakeStrength);
                } },
                { closedColliderFrame, () =>
                {
                    effectController.OpenClosedCollider(false);
                    CancelWeaponAttackForce();
                } }
            });
            // The strike adds a heavier shake on event 6, a fixed key not rescaled by attack
            // speed.
            if (attackIndex == 1)
            {
                //添加较大震动
                effectController.AddEventAction(6, () =>
                {
                    BaseSingleManage<CameraManage>.Instance.Shake(0.1f, new Vector3(15f, 25f));
                });
            }
            effectController.SetHurtStartCallBack((CharacterController characterController) =>
            {
                // Before each hurt, a living, currently frozen enemy sets the effect's crit flag
                // to true, overriding the roll made at spawn.
                if(characterController is EnemyController && 
                    !characterController.IsDeath && characterController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻)) {
                    effectController.SetIsCrit(true);
                }
                 
            });
        }, false, true, null, true, true);
    }


    public override void DisengageEffect()
    {
        // Base cleanup runs first; then the sustained effect, if still alive, is returned to the
        // pool.
        base.DisengageEffect();
        if (currentWeaponDisappearEffect)
            currentWeaponDisappearEffect.PushPool();
    }

    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
            return;
        string soundPrefabPath = string.Empty;
        int createCount = 0;
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = this.SoundResourcesPrefabsPath + "SteamHammer/AttackA";
                createCount = 10;
                break;

            case 2:
                // For attack 2, the sound index picks the phase: 1 plays nothing, 2 the sustained
                // AttackB with count 70, and 3 the ending with count 0. Any other value leaves the
                // path empty, so nothing plays.
                switch (soundIndex)
                {
                    case 1:
                        return;
                    case 2:
                        soundPrefabPath = this.SoundResourcesPrefabsPath + "SteamHammer/AttackB";
                        createCount = 70;
                        break;
                    case 3:
                        soundPrefabPath = this.SoundResourcesPrefabsPath + "SteamHammer/AttackB_End";
                        createCount = 0;
                        break;
                }
                break;
        }

        if (!string.IsNullOrEmpty(soundPrefabPath))
            CreateWeaponAttackSound(soundPrefabPath, createCount);
    }


    #endregion

}
