/*
 * Drives a six-round ranged weapon whose held attack key turns into automatic fire.
 * InitialPlayerWearItem fills in the configuration and wires the key-down, key-held and key-up
 * handlers plus the IK hook. Once the animator's AttackIndex passes 1, the held handler
 * accumulates a timer, and past the threshold it re-enters the key-down handler every frame.
 * CreateWearItemEffect spends a round, plays the shot sound and spawns a bullet effect at the
 * weapon's ShotPoint; on that effect's event 5 it box-casts along the body's facing and damages
 * each enemy hit, with falloff by distance. The hold timer is the only state the key handlers
 * share.
 */
using DG.Tweening;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// 扳机散弹枪的控制器
/// </summary>
public class WearWeapon_ShotgunController : PlayerWeaponController
{

    #region 变量

    /// <summary>
    /// 按住攻击键的计时
    /// </summary>
    private float useWearItemGetKeyTime;

    /// <summary>
    /// 生成射击点
    /// </summary>
    private Transform shotPoint;

    #endregion

    #region 方法

    /// <summary>
    /// Sets the weapon's fixed configuration and hooks this instance's handlers into the base
    /// delegates, then returns itself to the caller.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.远程;
        weaponPrefabPath = LoadResourcesPrefabsPath + "Shotgun/Shotgun";
        weaponPrefabCreateName = "Bow";
        needRebindAnimator = true;    //要重新绑定Animator，因为在武器预制体中还有IK等组件
        AttackRangeX = 22.5f;
        AttackRangeY = 5f;

        maxAttackIndex = -1;

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        // Hold time in seconds before auto-fire begins; the held and release handlers both compare
        // useWearItemGetKeyTime against it.
        UseWearItemGetKeyTime = 0.25f;

        // Magazine size; the key-down handler and CreateWearItemEffect refuse to act once
        // UseWearItemCount is 0 or below.
        InitialUseWearItemMaxCount = 6;

        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        UseWearItemGetKey = UseWearItemGetKeyAction;
        UseWearItemGetKeyUp = UseWearItemGetKeyUpAction;

        //添加IK格挡动画
        IKAnimation = IKAnimationAction;

        return this;
    }

    /// <summary>
    /// Picks the opening shot for an AttackIndex of 1 or lower and the looping shot for any later
    /// index, so a held trigger keeps cycling the loop state.
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string animationName = "Base Layer.WeaponAnimation.Shotgun.AttackStart";
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
            animationName = "Base Layer.WeaponAnimation.Shotgun.AttackLooping";
        return animationName;
    }


    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // With an empty magazine the press is swallowed, so the base class never starts an attack.
        if (this.UseWearItemCount <= 0f)
            return;

        // 调用基类方法
        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }


    protected override void UseWearItemGetKeyAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Runs every frame the key is held. When out of ammo, or in any animation status other
        // than attack or idle, it behaves as a release: the timer resets, and auto-fire must wind
        // up again.
        if (this.UseWearItemCount <= 0f || !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.待机))
        {
            UseWearItemGetKeyUpAction(null);
            return;
        }

        //开始准备计时
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > 1)
            useWearItemGetKeyTime += Time.deltaTime * ownerPlayerController.objectTimeScale;

        //如果计时完成，开始自动连发
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime)
        {
            // The timer only grows while AttackIndex is above 1, that is, after the first shot,
            // and it is scaled by the owner's objectTimeScale. After 0.25 s of such holding, each
            // further frame re-issues a key-down; at 60 fps and scale 1 that takes about 15
            // frames.
            UseWearItemGetKeyDownAction(null);
        }
    }

    //松手恢复起始状态
    protected override void UseWearItemGetKeyUpAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Only a release after auto-fire actually engaged, and while still attacking, clears the
        // owner's weapon key-down stack. A tap shorter than the threshold leaves that stack
        // untouched.
        if (useWearItemGetKeyTime >= UseWearItemGetKeyTime && ownerPlayerController != null && ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.攻击))
            ownerPlayerController.ClearWeaponKeyDownStack();
        // Reset on every release, so each new hold counts from zero.
        useWearItemGetKeyTime = 0f;
    }


    /// <summary>
    /// Applies the base IK only while base layer 0 is in one of the three shotgun attack states; in
    /// any other state the hook does nothing.
    /// </summary>
    protected override void IKAnimationAction(int layerIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        AnimatorStateInfo animatorStateInfo = ownerPlayerController.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
        if (animatorStateInfo.IsName("Base Layer.WeaponAnimation.Shotgun.AttackLooping") ||
                animatorStateInfo.IsName("Base Layer.WeaponAnimation.Shotgun.AttackStart") ||
                animatorStateInfo.IsName("Base Layer.WeaponAnimation.Shotgun.AttackEnd"))
            base.IKAnimationAction(layerIndex);
    }


    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        //子弹消耗 
        if (this.UseWearItemCount <= 0f)
            return;
        // Runs before the ShotPoint checks, so the count update still happens if the shot is then
        // aborted for a missing weapon or ShotPoint.
        UpdateUseWearItemCount();

        //获取生成枪弹点
        if (!shotPoint)
        {
            if (!currentCreateWeapon)
                return;

            // Looked up once by name under the spawned weapon and cached in the field, so later
            // shots reuse it.
            shotPoint = ToolExpand.FindTransformByName(currentCreateWeapon, "ShotPoint");
        }
        if (!shotPoint)
            return;

        //播放攻击音效
        if (currentCreateWeapon)
            BaseSingleManage<SoundManage>.Instance.CreateSound(
                SoundTypeEnum.特效音效,
                currentCreateWeapon.gameObject,
                SoundResourcesPrefabsPath + "Shotgun/Attack",
                (AudioSource audioSource) =>
                {
                    audioSource.Play();
                },
                true);

        //计算攻击伤害
        float attackPower = PlayerWearItemData.ItemHurtValue;    //物理攻击力
        float tempPercentage = 0f;  //攻击增幅系数
        float tempCritProbability = PlayerWearItemData.ItemCritProbability;   //暴击概率
        if (ownerPlayerController)
        {
            tempPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            tempCritProbability += ownerPlayerController.TotalCritProbability;
        }
        // The bonus is an additive percentage: ItemHurtValue 100 with
        // TotalAttackPowerStrengthenPercentage 0.3 gives 130. Crit chance is likewise the plain
        // sum of the item and owner values.
        attackPower += attackPower * tempPercentage;

        //攻击视效
        string effectPrefabPath = this.LoadResourcesPrefabsPath + "Shotgun/Effect_Bullet";
        // The bullet effect spawns at the muzzle. Damage comes from the action registered under
        // key 5, not from the bullet's own collider.
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, shotPoint.position, shotPoint.rotation, (EffectController effectController) =>
        {
            effectController.SetIsCrit(ToolExpand.RandomProbability(tempCritProbability));
            effectController.SetEventActionDictionary(new()
            {
                { 5, ()=>
                    {
                        //射线检测
                        RaycastHit[] tempHits = Physics.BoxCastAll(ownerPlayerController.BodyDirection.position, new Vector3(0f,1f,10f), ownerPlayerController.BodyDirection.right, shotPoint.rotation, AttackRangeX,
                                LayerMask.GetMask("EnemyLayer"));
                        // The box has half extents 0×1×10 and is oriented by the ShotPoint
                        // rotation. It is swept from the body along BodyDirection.right for
                        // AttackRangeX (22.5) against EnemyLayer only; no hits means no damage and
                        // no hit effect.
                        if (tempHits.Length <= 0) return;

                        //范围敌人处理
                        effectPrefabPath = this.LoadResourcesPrefabsPath + "Shotgun/Effect_Hit";
                        for (int i = 0; i < tempHits.Length; i++)
                        {
                            RaycastHit tempHit = tempHits[i];
                            // A hit also needs the Enemy tag. The EnemyController is looked up on
                            // the hit transform, then on its parents, and targets without one, or
                            // dead ones, are skipped.
                            if (!tempHit.transform || !tempHit.transform.CompareTag("Enemy"))
                                continue;

                            //检测物体身上是否有EnemyController
                            EnemyController enemyController = tempHit.transform.GetComponent<EnemyController>();
                            if (!enemyController)
                                enemyController = tempHit.transform.GetComponentInParent<EnemyController>();
                            //角色死亡无操作
                            if (!enemyController || enemyController.IsDeath)
                                continue;


                            //远程伤害
                            float distance = tempHit.distance;
                            float tempAttackPower = attackPower;
                            // Falloff by hit distance: full damage up to 7.5, 90% beyond 7.5, 80%
                            // beyond 15. For example, 130 power deals 104 at distance 16 and 117
                            // at distance 10.
                            if (distance > 15f)
                                tempAttackPower = Mathf.Max(0, attackPower - attackPower * 0.2f);
                            else if (distance > 7.5f)
                                tempAttackPower = Mathf.Max(0, attackPower - attackPower * 0.1f);

                            //设置武器伤害值和击飞时间
                            effectController.SetHurtValue(tempAttackPower);
                            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                            // The single bullet effect is reconfigured before each Hurt call, so
                            // every enemy gets its own falloff damage and its own crit roll.
                            effectController.SetIsCrit(ToolExpand.RandomProbability(tempCritProbability));
                            effectController.SetHitDizzyTime(defaultHitDizzyTime);
                            effectController.SetHitEffectPrefabPath(effectPrefabPath);
                            effectController.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "Shotgun/Hit");
                            effectController.Hurt(enemyController);
                        }
                    }
                }
            });

        }, false, true, null, true, true);

        //震屏
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, Vector3.right * 20f);
    }

    #endregion

}
