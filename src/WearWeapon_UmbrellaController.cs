/*
 * Drives an umbrella melee weapon with a three-hit combo. InitialPlayerWearItem sets the weapon's
 * fixed stats. GetAttackAnimation turns the animator's AttackIndex into a state name and wraps
 * back to the first hit. CreateWearItemEffect builds each hit's damage effect. Hits 1 and 2 attach
 * a short effect to the player whose collider opens and closes on frames scaled by attack speed.
 * Hit 3 launches a free projectile that reverses after 50 fixed frames or on touching a wall and
 * loops its own sound. Any enemy hit grants the owner a movement speed boost, and the shared
 * hadSpeedUp flag stops boosts from overlapping. CreateWearItemSound picks each hit's start sound
 * and frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 装备武器(雨伞)控制器类
/// </summary>
public class WearWeapon_UmbrellaController : PlayerWeaponController
{
    /// <summary>
    /// Set when a speed boost is granted and cleared by the boost's end callback, so only one boost
    /// from this weapon runs at a time.
    /// </summary>
    private bool hadSpeedUp;//是否加速

    /// <summary>
    /// 初始化玩家装备物品
    /// </summary>
    /// <param name="playerWearItemData">玩家穿戴物品数据</param>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabCreateName = "Bow";
        needRebindAnimator = true;
        weaponPrefabPath = LoadResourcesPrefabsPath + "Umbrella/Umbrella";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        // Combo length: GetAttackAnimation wraps AttackIndex back to 1 above this value.
        maxAttackIndex = 3;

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
        // Resetting above maxAttackIndex makes index 4 play AttackA again. An index of 0 or below
        // matches no case and returns an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                playAnimationName = "Base Layer.WeaponAnimation.Umbrella.AttackA";
                break;
            case 2:
                playAnimationName = "Base Layer.WeaponAnimation.Umbrella.AttackB";
                break;
            case 3:
                playAnimationName = "Base Layer.WeaponAnimation.Umbrella.AttackC";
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
        // Each handled hit overwrites this; the value is read only inside the collider-open event.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        switch (attackIndex)
        {
            case 1:
                // A body facing +x loads the "_Right" variant; facing -x, or an x of exactly 0,
                // loads "_Left".
                effectPrefab = LoadResourcesPrefabsPath + "Umbrella/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = .15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefab = LoadResourcesPrefabsPath + "Umbrella/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                // The AttackB sound is played here, when the effect is created.
                // CreateWearItemSound ignores hit 2 when soundIndex is 1 or less, so passing 2 is
                // what lets it through.
                CreateWearItemSound(attackIndex, 2);//特殊处理,触发后才播放音效
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = .15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                effectPrefab = LoadResourcesPrefabsPath + "Umbrella/Effect_AttackC";
                // Damage is worked out here rather than below because this branch returns before
                // the shared path.
                float attackPower_AttackC = PlayerWearItemData.ItemHurtValue;
                float attackPercentage_AttackC = 0f;
                float critProbability_AttackC = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    attackPercentage_AttackC += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    critProbability_AttackC += ownerPlayerController.TotalCritProbability;
                }
                // Strengthening is a fraction of base damage: 10 with 0.5 becomes 15.
                attackPower_AttackC += attackPower_AttackC * attackPercentage_AttackC;
                //update -----攻速处理
                var weaponAttackSpeedMultipleV = WeaponAttackSpeedMultiple;
                if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
                {
                    weaponAttackSpeedMultipleV *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
                }
                openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultipleV);
                openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
                closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultipleV);

                // The projectile starts one unit along the body's facing, on the z = 0 plane.
                Vector3 newPos = (Vector2)ownerPlayerController.BodyDirection.position + (Vector2)ownerPlayerController.BodyDirection.right;
                ToolExpand.CreateEffect(effectPrefab, ownerPlayerController, newPos, ownerPlayerController.BodyDirection.rotation, effectController =>
                {//创建特效回调
                    effectController.SetAttackBeAddForce(attackBeAddForce);
                    effectController.SetAttackTransform(effectController.transform);
                    effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Umbrella/Effect_Hit");
                    effectController.SetHurtValue(attackPower_AttackC);
                    effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                    effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                    effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability_AttackC));
                    effectController.SetHitDizzyTime(defaultHitDizzyTime);
                    // The collider is opened at once, so the projectile can hurt from its first
                    // frame.
                    effectController.OpenClosedCollider(true, true, Vector3.zero, 0f, Vector3.zero, true);

                    float force = 25;
                    int switchRotationFrame = 50;
                    bool isChangeRotation = false;
                    // Lifetime is 105 fixed steps: 50 out, 50 back and 5 spare. At a 0.02 s fixed
                    // step that is 2.1 s.
                    effectController.SetAllowExistTime((switchRotationFrame * 2 + 5) * Time.fixedDeltaTime);
                    effectController.AddForce(effectController.transform.right * force);
                    // At frame 50 the projectile turns 180 degrees about Y and is pushed along its
                    // new facing with twice the launch force. The flag makes this happen at most
                    // once and skips it entirely if a wall already turned it.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        {switchRotationFrame,()=>{
                            if(isChangeRotation) return;
                            isChangeRotation=true;
                            effectController.transform.rotation*=Quaternion.Euler(0,180,0);
                            effectController.AddForce(effectController.transform.right*force*2);}}
                    });
                    // A wall contact turns the projectile back in the same way and sets the flag,
                    // so the frame-50 turn no longer fires. This handler does not check the flag
                    // itself.
                    effectController.AddOnTriggerEnterCallBack("Enter_Wall", other =>
                    {//进入墙
                        if (other.transform.CompareTag("Wall"))
                        {
                            isChangeRotation = true;
                            effectController.transform.rotation *= Quaternion.Euler(0, 180, 0);
                            effectController.AddForce(effectController.transform.right * force * 2);
                        }
                    });
                    effectController.SetHurtEndCallBack(ceffectController_OnHurtEnd_C);
                    string attackCSoundPath = SoundResourcesPrefabsPath + "Umbrella/AttackC";
                    if (!string.IsNullOrEmpty(attackCSoundPath))
                    {
                        // The sound is created on the projectile's GameObject and set to loop once
                        // it starts playing.
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject,
                            attackCSoundPath,
                            audioSource =>
                            {
                                if (!audioSource) return;
                                audioSource.loop = true;
                                audioSource.Play();
                            });
                    }
                });
                // Hit 3 is fully handled inside its own callback, so the attached-effect path
                // below must not run for it.
                return;
        }
        // Only enemies count, and only while the owner is alive. If a boost is already active the
        // hit adds nothing. The callback passed to AddCharacterEffectStatus clears hadSpeedUp so a
        // later hit can grant a new boost.
        void ceffectController_OnHurtEnd_C(CharacterController characterController)
        {
            if (characterController is EnemyController)
            {
                if (ownerPlayerController && !ownerPlayerController.IsDeath)
                {
                    if (hadSpeedUp) return;
                    hadSpeedUp = true;
                    ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.移动速度提升, 3f, 3f, () =>
                    {
                        hadSpeedUp = false;
                    });
                }
            }
        }

        // An attackIndex outside 1 to 3 leaves effectPrefab empty, and no effect is created.
        if (string.IsNullOrEmpty(effectPrefab)) return;
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPercentage;
        //update -----攻速处理
        var weaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
        // The character's multiplier stacks on the weapon's only when it is positive. A weapon
        // value of 1 and a character value of 1.6 give 1.6.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            weaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Frames shrink as speed rises: closing frame 8 at a speed of 1.6 becomes 5. The opening
        // frame of 0 stays 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultiple);
        // Any opening frame that rounds below 1 is forced to 0, so the collider opens on the first
        // event frame.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultiple);
        // The spawn position passed here is a placeholder. The effect is moved onto the player at
        // local zero in the callback, so it follows the player.
        ToolExpand.CreateEffect(effectPrefab, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {//创建特效回调
            // Kept in the inherited field so the base controller can reach the active hit effect.
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Umbrella/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // Keys are frame numbers counted by the effect controller. The collider opens with the
            // weapon's knockback and camera shake, then closes and cancels the weapon's attack
            // force.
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
            effectController.SetHurtEndCallBack(ceffectController_OnHurtEnd_A);
        }, followOwnerDisappear: true);

        // Same speed-boost rule as hit 3 and sharing its hadSpeedUp flag, so a boost from either
        // kind of hit blocks the other until it ends.
        void ceffectController_OnHurtEnd_A(CharacterController characterController)
        {
            if (characterController is EnemyController)
            {
                if (ownerPlayerController && !ownerPlayerController.IsDeath)
                {
                    if (hadSpeedUp) return;
                    hadSpeedUp = true;
                    ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.移动速度提升, 3f, 3f, () =>
                    {
                        hadSpeedUp = false;
                    });
                }
            }
        }
    }

    /// <summary>
    /// 创建穿戴物品音效
    /// </summary>
    /// <param name="attackIndex">攻击段数</param>
    /// <param name="soundIndex">音效段数</param>
    /// <param name="playerWearItemController">玩家穿戴物品控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Without an owner no sound is made.
        if (!ownerPlayerController) return;
        string soundPrefab = string.Empty;
        int soundAttackFrame = 0;
        switch (attackIndex)
        {
            case 1:
                soundPrefab = SoundResourcesPrefabsPath + "Umbrella/AttackA";
                soundAttackFrame = 8;
                break;
            case 2:
                // Hit 2's sound is only played from CreateWearItemEffect, which passes soundIndex
                // 2. Any caller passing 1 or less gets no sound.
                if (soundIndex <= 1) return;
                soundPrefab = SoundResourcesPrefabsPath + "Umbrella/AttackB";
                soundAttackFrame = 0;
                break;
            case 3:
                soundPrefab = SoundResourcesPrefabsPath + "Umbrella/AttackC_Start";
                // Hit 3 plays only its start sound here; the projectile's looping sound is created
                // with the projectile.
                soundAttackFrame = 25;
                break;
        }
        // An attackIndex outside 1 to 3 leaves the path empty, and no sound is created.
        if (!string.IsNullOrEmpty(soundPrefab))
        {
            CreateWeaponAttackSound(soundPrefab, soundAttackFrame);
        }
    }
}
