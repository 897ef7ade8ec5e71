/*
 * Runs a three-hit melee combo in which the third hit throws a projectile, and enemies struck
 * often enough by the first two hits are frozen. GetAttackAnimation wraps the animator's
 * AttackIndex back to 1 once it passes 3 and maps it to clips A–C. CreateWearItemEffect uses the
 * same index to build either a slash attached to the player, whose hit frames are scaled by attack
 * speed, or a free-flying projectile. Slash hits feed a per-enemy counter that
 * InstallPlayerWearItem replaces on each install. The eighth counted hit freezes the enemy for 2 s
 * and removes its entry, and CreateWearItemSound picks a sound and end frame for each hit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// 冰霜战斧
/// </summary>
public class WearWeapon_FrozenAxeController : PlayerWeaponController
{
    /// <summary>
    /// 敌人添加角色效果状态字典
    /// </summary>
    private Dictionary<CharacterController, int> enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();

    /// <summary>
    /// 初始化当前玩家装备控制器
    /// </summary>
    /// <param name="playerWearItemData">装配物品数据类</param>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "FrozenAxe/FrozenAxe";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        // Three combo hits; GetAttackAnimation wraps any higher index back to 1.
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 通过角色动画状态和武器状态获取到武器动画
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string weaponAnimationString = string.Empty;
        // Past the third hit the animator index is written back to 1, so the combo runs A, B, C,
        // A. An index of 0 or below matches no case and returns an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                weaponAnimationString = "Base Layer.WeaponAnimation.FrozenAxe.AttackA"; break;
            case 2:
                weaponAnimationString = "Base Layer.WeaponAnimation.FrozenAxe.AttackB"; break;
            case 3:
                weaponAnimationString = "Base Layer.WeaponAnimation.FrozenAxe.AttackC"; break;
        }
        return weaponAnimationString;
    }
    /// <summary>
    /// 创建装备效果
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="effectIndex">效果索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string attackEffectPrefabPath = string.Empty;
        //攻击开始帧计数针对的是动画执行速度为 1 时
        int attackStartFrameCount = 0;
        int attackEndFrameCount = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        // Stays at negative infinity for indices that set no effect path, and those return before
        // it is used.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        switch (attackIndex)
        {
            case 1:
                // Hits 1 and 2 choose a right or left prefab from the sign of
                // BodyDirection.right.x; a value of zero counts as left.
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "FrozenAxe/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                attackStartFrameCount = 0;
                attackEndFrameCount = 9;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "FrozenAxe/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                attackStartFrameCount = 0;
                attackEndFrameCount = 8;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                // The third hit is handled entirely inside this case and then returns, so it never
                // reaches the shared slash code or the freeze counter.
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "FrozenAxe/Effect_AttackC";
                {
                    float attackPower_AttackC = PlayerWearItemData.ItemHurtValue;
                    float strengthenPercentage_AttackC = 0f;
                    float critProbability_AttackC = PlayerWearItemData.ItemCritProbability;
                    if (ownerPlayerController)
                    {
                        strengthenPercentage_AttackC = strengthenPercentage_AttackC +
                            ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                        critProbability_AttackC += ownerPlayerController.TotalCritProbability;
                    }
                    attackPower_AttackC = attackPower_AttackC + attackPower_AttackC * strengthenPercentage_AttackC;
                    float finalWeaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
                    if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
                    {
                        finalWeaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
                    }
                    attackStartFrameCount = Mathf.RoundToInt(attackStartFrameCount / finalWeaponAttackSpeedMultiple);
                    attackStartFrameCount = attackStartFrameCount < 1 ? 0 : attackStartFrameCount;
                    attackEndFrameCount = Mathf.RoundToInt(attackEndFrameCount / finalWeaponAttackSpeedMultiple);
                    // The spawn point is one unit along the body's right direction from
                    // BodyDirection's position, with z left at 0.
                    Vector3 attackAreaPosition = new Vector3(ownerPlayerController.BodyDirection.position.x + ownerPlayerController.BodyDirection.right.x, ownerPlayerController.BodyDirection.position.y + ownerPlayerController.BodyDirection.right.y);
                    CreateEffect(attackEffectPrefabPath, ownerPlayerController, attackAreaPosition, ownerPlayerController.BodyDirection.rotation, (effectController) =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "FrozenAxe/AttackC_FlyingObject", (audioSource) =>
                        {
                            if (!audioSource)
                            {
                                return;
                            }
                            audioSource.loop = true;
                            audioSource.Play();
                        });
                        // The projectile lives 2 s and hits from its own transform. Its collider
                        // is open from the start rather than being driven by frame events.
                        effectController.SetAllowExistTime(2f);
                        effectController.SetAttackBeAddForce(attackBeAddForce);
                        effectController.SetAttackTransform(effectController.transform);
                        effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FrozenAxe/Effect_Hit");
                        effectController.SetHurtValue(attackPower_AttackC);
                        effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                        effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                        effectController.SetIsCrit(RandomProbability(critProbability_AttackC));
                        effectController.SetHitDizzyTime(defaultHitDizzyTime);
                        effectController.OpenClosedCollider();
                        // Launched with force 25 along its own right axis, which follows the body
                        // rotation it was spawned with.
                        effectController.AddForce(effectController.transform.right * 25f);
                        // Any collider tagged Wall sends the projectile back to the pool. Hitting
                        // characters does not remove it here.
                        effectController.AddOnTriggerEnterCallBack("Enter_Wall", other =>
                        {
                            //碰到墙壁直接消失
                            if (other.transform.CompareTag("Wall"))
                            {
                                effectController.PushPool();
                            }
                        });
                    }, false, true, null);
                }
                return;
        }
        // Indices outside 1–3 leave the path empty and spawn nothing.
        if (string.IsNullOrEmpty(attackEffectPrefabPath))
        {
            return;
        }
        {
            float attackPower = PlayerWearItemData.ItemHurtValue;
            float strengthenPercentage = 0f;
            float critProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController)
            {
                strengthenPercentage = strengthenPercentage +
                    ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                critProbability += ownerPlayerController.TotalCritProbability;
            }
            // Damage is base hurt times one plus the owner's strengthen percentage, so 40 with
            // 0.25 gives 50. Crit is rolled once and set on this effect.
            attackPower = attackPower + attackPower * strengthenPercentage;
            // Frame counts are authored for speed 1 and are divided by the weapon multiple times
            // the character's multiple, the latter used only when positive. An end frame of 9 at
            // 1.5 becomes 6, and a start frame of 0 stays 0.
            float finalWeaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
            if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
            {
                finalWeaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
            }
            attackStartFrameCount = Mathf.RoundToInt(attackStartFrameCount / finalWeaponAttackSpeedMultiple);
            attackStartFrameCount = attackStartFrameCount < 1 ? 0 : attackStartFrameCount;
            attackEndFrameCount = Mathf.RoundToInt(attackEndFrameCount / finalWeaponAttackSpeedMultiple);
            // Passed negative infinity and identity, then reset in the callback: the slash is
            // parented to the player at local zero with unit scale, so it moves with them.
            CreateEffect(attackEffectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
            {
                // Recorded in currentWeaponEffect, replacing any earlier slash reference.
                currentWeaponEffect = effectController;
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.rotation = Quaternion.identity;
                effectController.transform.localScale = Vector3.one;
                effectController.SetAttackBeAddForce(attackBeAddForce);
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FrozenAxe/Effect_Hit");
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(RandomProbability(critProbability));
                effectController.SetHitDizzyTime(defaultHitDizzyTime);
                // The two frames are dictionary keys added through the initializer, so they must
                // still differ after scaling. A speed high enough to round both to 0 would make
                // the second Add throw.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { attackStartFrameCount, () =>
                    {
                        // At the start frame the collider opens with the weapon's push force and
                        // the chosen camera shake. At the end frame it closes and that push is
                        // cancelled.
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength);
                    } },
                    { attackEndFrameCount, () =>
                    {
                        effectController.OpenClosedCollider(false);
                        CancelWeaponAttackForce();
                    } }
                });
                effectController.SetHurtEndCallBack((characterController) =>
                {
                    // Only living enemies are counted; other characters and dead enemies are
                    // ignored.
                    if (characterController is EnemyController && !characterController.IsDeath)
                    {
                        if (enemyAddCharacterEffectStatusDictionary.ContainsKey(characterController))
                        {
                            // The first hit stores 1 and hits 2–7 raise it to 7. The eighth hit
                            // applies a 2 s freeze and drops the entry, so counting starts again
                            // at 1 on the ninth.
                            if (enemyAddCharacterEffectStatusDictionary[characterController] < 7)
                            {
                                enemyAddCharacterEffectStatusDictionary[characterController]++;
                            }
                            else
                            {
                                characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, 2f);
                                enemyAddCharacterEffectStatusDictionary.Remove(characterController);
                            }
                        }
                        else
                        {
                            enemyAddCharacterEffectStatusDictionary.Add(characterController, 1);
                        }
                    }
                });
            }, false, true, null);
        }
    }
    /// <summary>
    /// 安装玩家装备
    /// </summary>
    /// <param name="ownerController">玩家控制器</param>
    /// <param name="isShow">是否显示投掷物</param>
    /// <param name="CDTime">当前CD时间</param>
    /// <param name="effectiveUsingTime">当前有效使用时间</param>
    /// <param name="iconPanel">图标面板</param>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // A fresh dictionary on every install discards the counts from earlier use.
        enemyAddCharacterEffectStatusDictionary = new Dictionary<CharacterController, int>();
    }
    /// <summary>
    /// 创建装备声音
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="soundIndex">声音索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }
        string attackSoundPath = string.Empty;
        int attackEndFrameCount = 0;
        // Sounds and end frames for each hit: 8 for A and B, 13 for C. Any other index plays
        // nothing.
        switch (attackIndex)
        {
            case 1:
                attackSoundPath = SoundResourcesPrefabsPath + "FrozenAxe/AttackA";
                attackEndFrameCount = 8;
                break;
            case 2:
                attackSoundPath = SoundResourcesPrefabsPath + "FrozenAxe/AttackB";
                attackEndFrameCount = 8;
                break;
            case 3:
                attackSoundPath = SoundResourcesPrefabsPath + "FrozenAxe/AttackC";
                attackEndFrameCount = 13;
                break;
        }
        if (!string.IsNullOrEmpty(attackSoundPath))
        {
            CreateWeaponAttackSound(attackSoundPath, attackEndFrameCount);
        }
    }
}
