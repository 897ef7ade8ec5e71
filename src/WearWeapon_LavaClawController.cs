/*
 * Runs a three-step melee combo whose step comes from the Animator's AttackIndex, wrapped back to
 * 1 after maxAttackIndex. Each effect event spawns a slash effect for the current step and facing
 * under the owner. It scales the effect's collider open and close frames by attack speed and sets
 * damage and crit. The dictionary field counts hits per living enemy across attacks; the hit that
 * finds a count of 3 applies burning and restarts that enemy's count. Reinstalling the item clears
 * all counts. CreateWearItemSound picks the swing sound per step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using static ToolExpand;
using Random = UnityEngine.Random;

/// <summary>
/// 随身武器(武器-良卫尔熔火利爪)
/// </summary>
public class WearWeapon_LavaClawController : PlayerWeaponController
{
    /// <summary>
    /// Per-enemy hit counter. A first hit adds an entry of 1, later hits raise it while it is below
    /// 3, and the hit that finds 3 applies burning and removes the entry.
    /// </summary>
    private Dictionary<CharacterController, int> enemyAddCharacterEffectStatusDictionary
        = new Dictionary<CharacterController, int>();

    /// <summary>
    /// Sets up a melee weapon with 3 combo steps and range 3; only the key-down callback is bound.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "LavaClaw/LavaClaw_Right";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3;
        maxAttackIndex = 3;

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }


    protected override string GetAttackAnimation()
    {
        var _animation = string.Empty;

        // With maxAttackIndex 3, an index of 4 is written back to the Animator as 1 before the
        // clip is chosen, so the combo loops A, B, C, A. An index below 1 matches no case and
        // returns an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                _animation = "Base Layer.WeaponAnimation.LavaClaw.AttackA";
                break;
            case 2:
                _animation = "Base Layer.WeaponAnimation.LavaClaw.AttackB";
                break;
            case 3:
                _animation = "Base Layer.WeaponAnimation.LavaClaw.AttackC";
                break;
        }

        return _animation;
    }


    public override void CreateWearItemEffect(int attackIndex, int effectIndex
        , IPlayerWearItemController playerWearItemController = null)
    {
        // Per step: the facing suffix comes from BodyDirection.right.x, where a positive value
        // picks _Right and anything else picks _Left. The collider frames are 2 to 12, 3 to 10 and
        // 3 to 12. Every step shakes for 0.15 at strength 5 on all axes with no knockback force.
        var _effectPrefabPath = string.Empty;
        //打开碰撞体动画帧计数
        var openColliderFrame = 0;
        //关闭碰撞体动画帧计数
        var closedColliderFrame = 0;
        //攻击抖动时间与强度
        var cameraShakeTime = 0f;
        //攻击受击击退力度(-10 ~ 10)
        //正为强制被击退(isNotAttackKnockBackState为true强制击退效果为false),负为被回击
        var attackBeAddForce = 0f;
        // Stays negative infinity only for an index outside 1 to 3, and that case returns at the
        // empty-path check before it is used.
        var cameraShakeStrength = Vector3.negativeInfinity;

        switch (attackIndex)
        {
            case 1:
                _effectPrefabPath = LoadResourcesPrefabsPath + "LavaClaw/Effect_AttackA"
                         + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 2; closedColliderFrame = 12;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
            case 2:
                _effectPrefabPath = LoadResourcesPrefabsPath + "LavaClaw/Effect_AttackB"
                         + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 3; closedColliderFrame = 10;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
            case 3:
                _effectPrefabPath = LoadResourcesPrefabsPath + "LavaClaw/Effect_AttackC"
                         + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 3; closedColliderFrame = 12;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
        }

        if (String.IsNullOrEmpty(_effectPrefabPath)) return;

        var attackPower = PlayerWearItemData.ItemHurtValue;
        //攻击力百分比(如:+1%,仅数值,不含计算符号)
        var attackPowerStrengthenPercentage = 0f;
        var critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        { 
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Power becomes base * (1 + bonus); e.g. a base of 20 with a bonus value of 0.5 gives 30.
        attackPower += attackPower * attackPowerStrengthenPercentage;

        //攻击速度百分比(如:+1%,仅倍数倍率,不含计算符号)
        var attackSpeedMultiple = WeaponAttackSpeedMultiple;
        // The character's multiplier is applied only when positive, so a zero or negative value
        // leaves the weapon multiplier unchanged.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        // Frames are divided by the combined speed and rounded. At 1.5x, step A's 2 and 12 become
        // 1 (from 1.33) and 8, so faster attacks open and close the collider sooner.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

        ToolExpand.CreateEffect(_effectPrefabPath, ownerPlayerController
            , Vector3.negativeInfinity, Quaternion.identity
            , delegate (EffectController effectController)
            {
                // The effect is kept as the current weapon effect and parented to the owner at the
                // owner's XY position with z set to 0. It takes identity rotation and unit scale.
                currentWeaponEffect = effectController;     //保存随身武器生产的特效
                
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
                effectController.transform.rotation = Quaternion.identity;
                effectController.transform.localScale = Vector3.one;

                effectController.SetAttackBeAddForce(attackBeAddForce);    //添加特效自带攻击力
                // The owner's body direction serves as the attack reference.
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);     //攻击参考
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "LavaClaw/Effect_Hit");   //受击特效路径
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(RandomProbability(critProbability));   //暴击概率
                effectController.SetHitDizzyTime(defaultHitDizzyTime);

                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    //帧计数完成时打开或关闭碰撞体
                    { openColliderFrame, delegate {             //开
                        // Opening the collider also passes the weapon's attack force and this
                        // step's shake. Closing it cancels that force.
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY)
                            , cameraShakeTime, cameraShakeStrength);
                    }},
                    { closedColliderFrame, delegate {           //关
                        effectController.OpenClosedCollider(false, true);
                        CancelWeaponAttackForce();
                    }}
                });

                //添加燃烧AP
                effectController.SetHurtEndCallBack(delegate (CharacterController _characterController)
                {
                    // Burn tracking applies only to enemy controllers that are not dead when the
                    // hurt callback fires.
                    if (_characterController is EnemyController && !_characterController.IsDeath)
                    {
                        if (enemyAddCharacterEffectStatusDictionary.ContainsKey(_characterController))
                        {

                            if (enemyAddCharacterEffectStatusDictionary[_characterController] < 3)
                                enemyAddCharacterEffectStatusDictionary[_characterController]++;
                            else
                            {
                                // Burn power starts at 5 and takes the same bonus as the damage,
                                // e.g. a bonus value of 0.2 gives 6; the status is added with the
                                // value 4 and the counter entry is dropped.
                                var addCharacterEffectStatusPower = 5f;
                                addCharacterEffectStatusPower += addCharacterEffectStatusPower
                                                                 * attackPowerStrengthenPercentage;
                                _characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 4, addCharacterEffectStatusPower);
                                enemyAddCharacterEffectStatusDictionary.Remove(_characterController);
                            }
                        }
                        else
                        {
                            // The first hit on an enemy starts its count at 1.
                            enemyAddCharacterEffectStatusDictionary.Add(_characterController, 1);
                        }
                    }
                });
            });
    }

    /// <summary>
    /// Clears the counts after the base install, so hits made before a reinstall don't count toward
    /// burning.
    /// </summary>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow
        , float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        //次数归零
        enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    }

    /// <summary>
    /// Plays the swing sound for the step. Steps A and C pass 3 and step B passes 6 as the second
    /// argument to CreateWeaponAttackSound.
    /// </summary>
    public override void CreateWearItemSound(int attackIndex, int soundIndex
        , IPlayerWearItemController playerWearItemController = null)
    {
        // Without an owner, no sound is made.
        if (!ownerPlayerController) return;

        var _soundPath = string.Empty;
        var _repayCount = 0;
        switch (attackIndex)
        {
            case 1:
                _soundPath = SoundResourcesPrefabsPath + "LavaClaw/AttackA";
                _repayCount = 3;
                break;
            case 2:
                _soundPath = SoundResourcesPrefabsPath + "LavaClaw/AttackB";
                _repayCount = 6;
                break;
            case 3:
                _soundPath = SoundResourcesPrefabsPath + "LavaClaw/AttackC";
                _repayCount = 3;
                break;
        }

        if (!String.IsNullOrEmpty(_soundPath)) CreateWeaponAttackSound(_soundPath, _repayCount);
    }
}
