/*
 * Fires a rocket launcher with a limited use count. Pressing the key starts the AttackStart
 * animation. Holding the key builds up time once the animator's AttackIndex passes 1, and after a
 * threshold it re-presses every frame. Releasing the key, or leaving the attack and idle states,
 * ends the hold and resets the timer. CreateWearItemEffect spends a use and spawns a bullet at the
 * weapon's ShotPoint. When the bullet touches a door, a live enemy or a wall, it spawns an
 * explosion that carries the damage and goes back to its pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// 火箭筒装备操作控制类
/// </summary>
public class WearWeapon_BazookaController : PlayerWeaponController
{
    // 长按锁定持续时间
    private float useWearItemGetKeyTime;
    // 射击点
    private Transform shotPoint;

    /// <summary>
    /// 玩家装备物品 - 初始化（武器类各属性初始化操作）
    /// （此方法需要自动调用）
    /// </summary>
    /// <param name="playerWearItemData"></param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        // 我注意要放到生成武器前加载
        weaponPrefabPath = LoadResourcesPrefabsPath + "Bazooka/Bazooka";
        AttackRangeX = 20;
        AttackRangeY = 5;
        // GetAttackAnimation here compares AttackIndex only with 1 and does not consult this
        // value.
        maxAttackIndex = -1;
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // Once 0.25 s of hold time has built up in the loop, each further held frame fires again.
        UseWearItemGetKeyTime = 0.25f;
        // Starting use count 2 and bullet cooldown 5 s; both the press handler and
        // CreateWearItemEffect refuse to act when UseWearItemCount is 0 or less.
        InitialUseWearItemMaxCount = 2;
        bulletCDTime = 5.0f;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        // Hold, release and IK handlers are all assigned here, which the repeat-fire loop depends
        // on.
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;
        IKAnimation = IKAnimationAction;

        return this;
    }

    #region 继承于 PlayerWeaponController

    /// <summary>
    /// 获取武器攻击动画
    /// </summary>
    /// <returns></returns>
    protected override string GetAttackAnimation()
    {
        string animationPath = "Base Layer.WeaponAnimation.Bazooka.AttackStart";

        // Index 1 or lower plays the wind-up and 2 or above plays the loop; nothing wraps back.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            animationPath = "Base Layer.WeaponAnimation.Bazooka.AttackLooping";
        }

        return animationPath;
    }

    /// <summary>
    /// 使用装备按键按下行为
    /// </summary>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no uses left, the press stops before the base press handling runs.
        if (UseWearItemCount <= 0)
        {
            return;
        }

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    /// <summary>
    /// 使用装备按键持续按行为（类似Update，与按下事件搭配使用）
    /// </summary>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    protected override void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        // 符合武器单发持续射击条件时，持续检查装备武器按键
        if (UseWearItemCount <= 0 || ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机) == false)
        {
            // Running out of uses, or being in any status other than attack or idle, ends the hold
            // exactly as a key release would.
            UseWearItemGetKeyUpAction();
            return;
        }

        // Time counts only in the looping phase, so the wind-up alone never triggers repeat fire;
        // at 60 fps and time scale 1, about 15 looping frames reach 0.25 s.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
        {
            // 达到武器输入锁定持续时间后取消停顿，继续攻击
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;
        }

        // The timer is not reset here, so once past the threshold every held frame calls the press
        // handler again until its use check turns it away.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            UseWearItemGetKeyDownAction();
        }
    }

    /// <summary>
    /// 使用装备按键放起行为
    /// </summary>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    protected override void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Only a hold that reached repeat fire, while the owner is still in the attack status,
        // clears the owner's weapon key-down stack; a short tap leaves that stack alone.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null)
        {
            if (ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
            {
                ownerPlayerController.ClearWeaponKeyDownStack();
            }
        }

        // Reset on every call, including calls from the hold handler, so the next hold starts from
        // zero.
        useWearItemGetKeyTime = 0f;
    }

    /// <summary>
    /// 装备武器的IK动画相关行为
    /// （通过LateUpdate方法里动画与武武器伪骨骼绑定）
    /// </summary>
    /// <param name="layerIndex"></param>
    protected override void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Only layer 0's current state is checked, whatever layerIndex is; any state other than
        // the two attack states skips the base IK binding.
        AnimatorStateInfo animatorStateInfo = ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        if (animatorStateInfo.IsName("Base Layer.WeaponAnimation.Bazooka.AttackLooping") || animatorStateInfo.IsName("Base Layer.WeaponAnimation.Bazooka.AttackStart"))
        {
            base.IKAnimationAction(layerIndex);
        }
    }

    /// <summary>
    /// 创建武器装备特效
    /// </summary>
    /// <param name="attackIndex">攻击连击序号</param>
    /// <param name="effectIndex">特效序号</param>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (UseWearItemCount <= 0)
        {
            return;
        }

        // The use count is updated here, before the spawn point is looked up.
        UpdateUseWearItemCount();

        string effectPrefabPath;

        // The lookup needs the weapon model to be spawned; if the model or its ShotPoint child is
        // missing, no bullet is fired.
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
        // Same fraction rule as the melee weapons: a base of 40 with a 0.25 strengthen gives 50.
        // Power and crit chance are captured at firing time and reused when the explosion spawns
        // later.
        attackPower += (attackPower * attackPowerStrengthenPercentage);
        effectPrefabPath = LoadResourcesPrefabsPath + "Bazooka/Effect_Bullet";
        ToolExpand.CreateEffect(PrefabPath: effectPrefabPath, ownerController: ownerPlayerController, shotPoint.position,
            shotPoint.rotation, effectController =>
            {
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "Bazooka/Attack_Bullet", audioSource =>
                {
                    audioSource.Play();
                });
                // The bullet lives at most 2 s, is removed on trigger, and is pushed along its own
                // right axis, which comes from ShotPoint's rotation.
                effectController.SetAllowExistTime(2f);
                effectController.SetIsTriggerDisappear(true);
                effectController.OpenClosedCollider(true, true);
                effectController.AddForce(effectController.transform.right * 50);
                effectController.SetOnTriggerEnterCallBack(other =>
                {
                    // Other tags are ignored and the bullet flies on.
                    if (other.transform.CompareTag("InteractiveItem") || other.transform.CompareTag("Enemy") || other.transform.CompareTag("Wall"))
                    {
                        Vector3 effectPosition;
                        if (other.transform.CompareTag("InteractiveItem"))
                        {
                            DoorInteractiveController doorInteractiveController = other.transform.GetComponent<DoorInteractiveController>();
                            // An interactive item that is not a door is ignored and the bullet
                            // stays in flight; a door is destroyed and given this controller's
                            // position.
                            if (!doorInteractiveController)
                            {
                                return;
                            }
                            doorInteractiveController.DoorBeDestroy(transform.position);
                        }
                        if (other.transform.CompareTag("Enemy"))
                        {
                            EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                            // The enemy component may sit on a parent of the hit collider; a
                            // missing or dead enemy is passed through.
                            if (!enemyController)
                            {
                                enemyController = other.GetComponentInParent<EnemyController>();
                            }
                            if (!enemyController || enemyController.IsDeath)
                            {
                                return;
                            }
                        }
                        effectPosition = effectController.transform.position;
                        // Backing off by the velocity over 0.02 s, about one default physics step,
                        // moves the point to before the bullet entered the collider.
                        // ClosestPointOnBounds then snaps it onto the surface. For example, a
                        // velocity of (50, 0, 0) moves it back 1 unit.
                        if (effectController.rb)
                        {
                            effectPosition -= effectController.rb.velocity * 0.02f;
                        }
                        effectPosition = other.ClosestPointOnBounds(effectPosition);

                        // This reassigns the enclosing method's local variable, which the bullet
                        // spawn has already used.
                        effectPrefabPath = LoadResourcesPrefabsPath + "Bazooka/Effect_Hit";
                        ToolExpand.CreateEffect(PrefabPath: effectPrefabPath, ownerController: ownerPlayerController, (Vector2)effectPosition, Quaternion.identity, ec_Hit =>
                        {
                            SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Hit.gameObject, SoundResourcesPrefabsPath + "Bazooka/Attack_Explosion", audioSource =>
                            {
                                audioSource.Play();
                            });
                            // The explosion, not the bullet, deals the damage, and crit is rolled
                            // per explosion.
                            ec_Hit.SetHurtValue(attackPower);
                            ec_Hit.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                            ec_Hit.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                            ec_Hit.SetIsCrit(RandomProbability(critProbability));
                            ec_Hit.SetHitDizzyTime(defaultHitDizzyTime);
                            // The explosion collider is active from frame 6 to frame 70; these
                            // frames are not scaled by attack speed.
                            ec_Hit.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                            {
                                { 6, () => { ec_Hit.OpenClosedCollider(true, true); } },
                                { 70, () => { ec_Hit.OpenClosedCollider(false, true); } },
                            });
                        });

                        // The bullet returns to its pool right after the explosion is requested.
                        effectController.PushPool();
                    }
                });
            });

        // 水平后坐力
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 20);
    }

    /// <summary>
    /// 创建武器装备声效
    /// </summary>
    /// <param name="attackIndex">攻击连击序号</param>
    /// <param name="soundIndex">声效序号</param>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }

        string soundPrefabPath = string.Empty;
        int soundFrame = 0;

        // Index 1 is the wind-up sound at frame 13 and index 2 is the looping shot at frame 10;
        // other indexes play nothing.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "Bazooka/AttackStart";
                soundFrame = 13;
                break;

            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "Bazooka/Attack";
                soundFrame = 10;
                break;
        }

        if (!string.IsNullOrEmpty(soundPrefabPath))
        {
            CreateWeaponAttackSound(soundPrefabPath, soundFrame);
        }
    }

    #endregion
}
