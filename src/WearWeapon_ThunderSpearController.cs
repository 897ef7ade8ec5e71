/*
 * Defines a right-handed melee spear with a two-step combo: A, then B, then back to A.
 * InitialPlayerWearItem sets the weapon's traits and stores the item data that every later damage
 * calculation reads. GetAttackAnimation keeps the animator's AttackIndex inside the combo and maps
 * it to a state path. CreateWearItemEffect spawns a slash effect that faces the player's side,
 * follows the player, and opens and closes its hit collider on frames scaled by attack speed. The
 * second step also schedules a separate ground lightning strike that rolls its own damage and crit
 * and applies the 触电 status to living enemies it hits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 雷霆之矛控制器
/// </summary>
public class WearWeapon_ThunderSpearController : PlayerWeaponController
{
    #region 装备此武器物品时默认调用的方法
    /// <summary>
    /// Returns this so the caller can keep the configured controller. PlayerWearItemData may be
    /// left null here, but CreateWearItemEffect reads it without a check, so it must be set before
    /// any attack.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "ThunderSpear/ThunderSpear";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        // Caps the combo at two steps; GetAttackAnimation wraps any higher AttackIndex back to 1.
        maxAttackIndex = 2;

        PlayerWearItemData = playerWearItemData;

        // Routes the key-down use event to the inherited UseWearItemGetKeyDownAction.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }
    #endregion

    #region 获取攻击状态机状态器名
    /// <summary>
    /// 获取攻击状态机状态器名
    /// </summary>
    /// <returns></returns>
    protected override string GetAttackAnimation()
    {
        string animationStateName = string.Empty;
        // The reset is written into the animator itself, so the switch below reads the corrected
        // value. For example, AttackIndex 3 becomes 1 and plays AttackA. A value of 0 or less
        // matches no case and returns an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animationStateName = "Base Layer.WeaponAnimation.ThunderSpear.AttackA";
                break;
            case 2:
                animationStateName = "Base Layer.WeaponAnimation.ThunderSpear.AttackB";
                break;
        }
        return animationStateName;
    }
    #endregion

    #region 创建武器效果
    // 创建武器效果
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        string attackEffectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0;
        float attackBeAddForce = 0;
        // Acts as an unset marker; both attack cases overwrite it, and any other attackIndex
        // returns before it is used.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        // -1 means no lightning. Only step 2 sets a positive frame, which the check before
        // AddEventAction requires.
        int createThunderFrame = -1;    // 创建闪电的时间

        // 普通攻击
        switch (attackIndex)
        {
            case 1:
                // The suffix follows the sign of the body's right vector: positive x picks _Right,
                // and zero or negative x picks _Left.
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "ThunderSpear/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");

                openColliderFrame = 1;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
            case 2:
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "ThunderSpear/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");

                // Step 2 triggers its sound from here with soundIndex 2, which is the only index
                // that gets past the soundIndex <= 1 guard in CreateWearItemSound.
                CreateWearItemSound(attackIndex, 2, null);
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;

                createThunderFrame = 5;
                break;
        }
        // 如果为空
        if (string.IsNullOrEmpty(attackEffectPrefabPath))
        {
            return;
        }
        // 伤害
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;    // 物品暴击概率
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Damage is base × (1 + strengthen): ItemHurtValue 10 with a 0.5 total bonus gives 15.
        // Crit probability is the item's value plus the owner's total, added together.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        // 计算攻击速度，设置创建特效时间
        float attackSpeed = WeaponAttackSpeedMultiple;
        // A character multiplier of zero or less is ignored, so only the weapon's own speed
        // multiple applies in that case.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Faster attacks reach the collider events on earlier frames. At speed 2, frame 1 becomes
        // RoundToInt(0.5) = 0 and frame 11 becomes RoundToInt(5.5) = 6, because Mathf.RoundToInt
        // rounds halves to even.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeed);
        // Any result below 1 is clamped to 0 so the open event never sits on a negative frame.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeed);
        // 创建特效
        ToolExpand.CreateEffect(attackEffectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            // Records the latest slash in the inherited currentWeaponEffect field.
            currentWeaponEffect = effectController;
            // Parenting the effect and zeroing its local offset keeps the slash attached to the
            // player as it moves.
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            // 设置
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "ThunderSpear/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once per swing, so every target hit by this effect shares the same
            // result.
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // 设置打开和关闭触发器帧数
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { openColliderFrame, () =>
                    {
                        // Opening the collider applies the weapon's knockback from
                        // weaponAttackForceX and weaponAttackForceY and the camera shake chosen
                        // above.
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength, true);
                    }},
                { closedColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(false, true, new Vector3(0, 0, 0), 0, new Vector3(0, 0, 0), true);
                        // Closing clears the shake and cancels the weapon attack force that was
                        // applied when the collider opened.
                        CancelWeaponAttackForce();
                    }},
            });

            // 如果释放雷霆帧数大于0
            if (createThunderFrame > 0)
            {
                // 添加特效控制器执行帧数方法
                effectController.AddEventAction(createThunderFrame, () =>
                {
                    // This runs several frames after the swing began, so the owner is checked
                    // again: the player may have been destroyed or died in the meantime.
                    if (!ownerPlayerController || ownerPlayerController.IsDeath)
                    {
                        return;
                    }

                    // 向右长度创建射线
                    float lightningThunderDistance = 5f;
                    // The strike is aimed 5 units along the body's right direction, measured from
                    // the body's position.
                    Vector3 currentPosition = ownerPlayerController.BodyDirection.position + ownerPlayerController.BodyDirection.right * lightningThunderDistance;    // 当前向右位置
                    // 创建向右的射线，如果能检测到墙壁就创建
                    if (Physics.Raycast(new Ray(ownerPlayerController.BodyDirection.position, ownerPlayerController.BodyDirection.right), out RaycastHit hit, lightningThunderDistance, LayerMask.GetMask("SceneObjectLayer")) && hit.transform)
                    {
                        // 如果是墙壁
                        if (hit.transform.CompareTag("Wall") || hit.transform.CompareTag("GroundSlope"))
                        {
                            currentPosition.x = hit.point.x;
                        }
                    }
                    // 创建向下的射线，在地板上生成
                    if (Physics.Raycast(new Ray(currentPosition, Vector3.down), out hit, 100f, LayerMask.GetMask("SceneObjectLayer")) && hit.transform)
                    {
                        // 如果是地面
                        if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround") || hit.transform.CompareTag("GroundSlope"))
                        {
                            currentPosition.y = hit.point.y;

                            attackEffectPrefabPath = LoadResourcesPrefabsPath + "ThunderSpear/Effect_Thunder";
                            // The strike is placed at a world position and is not parented, so it
                            // stays where it landed when the player moves.
                            ToolExpand.CreateEffect(attackEffectPrefabPath, ownerPlayerController, currentPosition, Quaternion.identity, (EffectController ec_Thunder) =>
                            {
                                // 创建闪电方法
                                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Thunder.gameObject, SoundResourcesPrefabsPath + "ThunderSpear/AttackB_Thunder", (AudioSource audioSource) =>
                                {
                                    audioSource.Play();
                                }, true);
                                // 伤害
                                float thunderAttackPower = PlayerWearItemData.ItemHurtValue;
                                float thunderAttackPowerStrengthenPercentage = 0;
                                float thunderCritProbability = PlayerWearItemData.ItemCritProbability;    // 物品暴击概率
                                if (ownerPlayerController)
                                {
                                    thunderAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                                    thunderCritProbability += ownerPlayerController.TotalCritProbability;
                                }
                                thunderAttackPower += thunderAttackPower * thunderAttackPowerStrengthenPercentage;
                                ec_Thunder.SetHurtValue(thunderAttackPower);
                                ec_Thunder.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                                ec_Thunder.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                                ec_Thunder.SetIsCrit(ToolExpand.RandomProbability(thunderCritProbability));
                                ec_Thunder.SetHitDizzyTime(defaultHitDizzyTime);
                                // 设置打开和关闭触发器帧数
                                ec_Thunder.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                {
                                    { 0, () =>
                                        {
                                            ec_Thunder.OpenClosedCollider(true, true, new Vector3(0, 0, 0), 0, new Vector3(0, 0, 0), true);
                                        } },
                                    { 20, () =>
                                        {
                                            ec_Thunder.OpenClosedCollider(false, true, new Vector3(0, 0, 0), 0, new Vector3(0, 0, 0), true);
                                        } },
                                });
                                // 受伤结束委托
                                ec_Thunder.SetHurtEndCallBack((CharacterController characterController) =>
                                {
                                    // Only enemies that are still alive after the hit get the 触电
                                    // status, with the value 4.
                                    if (characterController is EnemyController && !characterController.IsDeath)
                                    {
                                        characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.触电, 4f);
                                    }
                                });
                            }, followOwnerDisappear: false);
                        }
                    }
                });
            }
        }, followOwnerDisappear: false);
    }
    #endregion

    #region 创建武器物品音效
    /// <summary>
    /// Picks a clip and a start frame for each step. Any attackIndex other than 1 or 2 leaves the
    /// path empty and plays nothing.
    /// </summary>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }

        string soundResourcesPath = string.Empty;
        int createSoundFrame = 0;
        switch (attackIndex)
        {
            case 1:
                soundResourcesPath = SoundResourcesPrefabsPath + "ThunderSpear/AttackA";

                createSoundFrame = 3;
                break;
            case 2:
                // Step 2 plays only for soundIndex 2 or higher; CreateWearItemEffect makes that
                // call as soon as the swing starts.
                if (soundIndex <= 1)
                {
                    return;
                }
                soundResourcesPath = SoundResourcesPrefabsPath + "ThunderSpear/AttackB";

                createSoundFrame = 0;
                break;
        }
        if (!string.IsNullOrEmpty(soundResourcesPath))
        {
            CreateWeaponAttackSound(soundResourcesPath, createSoundFrame);
        }
    }
    #endregion
}
