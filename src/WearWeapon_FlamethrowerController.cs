/*
 * Fires a flamethrower that spawns fire effects while the use key is held, as long as use count
 * remains. Key-down starts the base attack only when uses remain. While the key is held, time
 * builds up during the looping animation, and once it reaches UseWearItemGetKeyTime the key-down
 * handler is called again. Key-up resets that shared timer and clears the owner's weapon key
 * stack. CreateWearItemEffect spawns fire at the weapon's "ShotPoint", scales its damage by the
 * owner's strengthen percentage, and sets burning on living enemies it hurts.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

//远程武器：火焰喷射器
public class WearWeapon_FlamethrowerController : PlayerWeaponController
{
    /// <summary>
    /// Scaled seconds the key has been held during the looping phase. Compared against
    /// UseWearItemGetKeyTime and set back to 0 only by the key-up handler.
    /// </summary>
    private float useWearItemGetKeyTime;
    /// <summary>
    /// Muzzle transform found by name on the spawned weapon. It is looked up on first use and then
    /// reused.
    /// </summary>
    private Transform shotPoint;
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "Flamethrower/Flamethrower";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 20;
        AttackRangeY = 5;
        maxAttackIndex = -1;
        // Threshold, in scaled seconds of looping time, before a held key starts calling key-down
        // again.
        UseWearItemGetKeyTime = 0.25f;
        InitialUseWearItemMaxCount = 20;
        PlayerWearItemData = playerWearItemData;

        // Binding the overrides to these delegates is what routes input to them. The IK handler
        // bound here is empty.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;
        IKAnimation = IKAnimationAction;
        return this;
    }

    //获取攻击动画
    protected override string GetAttackAnimation()
    {
        string attackStatusAnimatorPath = "Base Layer.WeaponAnimation.Flamethrower.AttackStart";
        // An index of 1 or lower gives the start clip, and any index above 1 gives the looping
        // clip. There is no upper wrap, unlike the melee weapons.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            attackStatusAnimatorPath = "Base Layer.WeaponAnimation.Flamethrower.AttackLooping";
        }
        return attackStatusAnimatorPath;
    }

    //当该武器装备的武器被使用(第一次按下武器使用键)
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left, the press is ignored and no attack starts.
        if (UseWearItemCount <= 0) return;
        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    //当该武器装备的武器被持续使用(持续按下武器使用键)
    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Running out of uses, or being in a status other than attack or idle, is handled like
        // releasing the key, which resets the timer.
        if (UseWearItemCount <= 0 || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            UseWearItemGetKeyUpAction();
            return;
        }
        // Time only counts during the looping phase and scales with the owner's time scale, so at
        // 0.5 speed the 0.25 s threshold takes 0.5 s of real time.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }
        // The timer is not reset after firing, so every later held frame calls key-down until
        // key-up. At 60 fps and scale 1, that starts after about 15 looping frames.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            UseWearItemGetKeyDownAction();
        }
    }

    //当武器装备的武器使用武器使用键(KeyUp)
    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        // The key stack is cleared only if the hold actually passed the threshold and the owner is
        // still attacking. A short tap leaves the stack alone.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null && (ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击)))
        {
            ownerPlayerController.ClearWeaponKeyDownStack();
        }
        useWearItemGetKeyTime = 0;
    }

    //创建武器特效
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // UpdateUseWearItemCount runs before the shot point is resolved, so it also runs when the
        // method returns below without spawning fire.
        if (UseWearItemCount <= 0) return;
        UpdateUseWearItemCount();
        // If the weapon model has not been spawned yet, return without caching. The lookup is
        // retried on the next call.
        if (!shotPoint)
        {
            if (!currentCreateWeapon)
            {
                return;
            }
            shotPoint = currentCreateWeapon.FindTransformByName("ShotPoint");
        }
        if (!shotPoint)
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
        // Damage is increased by the owner's percentage. Base 10 with 0.2 gives 12.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        // The fire spawns at the muzzle, rotated like the body direction.
        ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "Flamethrower/Effect_Fire", ownerPlayerController, shotPoint.position, ownerPlayerController.BodyDirection.rotation, (effectController) =>
        {
            //创建装备一次性装备使用技能的音效
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "Flamethrower/Attack", (audioSource) =>
            {
                if (!audioSource) return;
                // The attack sound is attached to the effect object and looped.
                audioSource.loop = true;
                audioSource.Play();
            });

            effectController.OpenClosedCollider(true);
            effectController.SetAllowExistTime(-1);
            effectController.SetAttackTransform(effectController.transform);
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // Pushes the effect along its own right axis with force 10. Its rotation came from
            // BodyDirection, so this is the facing direction.
            effectController.AddForce(effectController.transform.right * 10);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                //释放后0.7秒关闭击中角色碰撞体
                { 70, ()=>{ effectController.OpenClosedCollider(false); } },
            });
            // Each hurt on a living enemy adds 4 s of burning. The base of 5 per second is scaled
            // by the same percentage, so 0.2 gives 6.
            effectController.SetHurtEndCallBack((characterController) =>
            {
                if (characterController is EnemyController && !characterController.IsDeath)
                {
                    float perSecondHurt = 5;
                    perSecondHurt += perSecondHurt * attackPowerStrengthenPercentage;
                    characterController.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 4f, perSecondHurt);
                }
            });
        });
    }

    //IK动画(例如设置脚部IK动画, 让角色即使在不平整的地形中,双脚也可以站立在地面上)
    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {

    }
}
