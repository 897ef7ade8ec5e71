/*
 * Drives a melee sword with a three-step combo. GetAttackAnimation wraps the animator's
 * AttackIndex back to 1 after 3 and maps it to one of three states. CreateWearItemEffect then
 * spawns a slash effect chosen by facing and parented to the player; its collider opens and closes
 * on frames rescaled by attack speed. The third attack also schedules a flying projectile that, on
 * striking an enemy, resets the player and moves them behind that enemy. CreateWearItemSound
 * supplies a separate sound per attack, with its own count.
 */
using DG.Tweening;
using System;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// 星空之剑的控制器
/// 近战武器
/// </summary>
public class WearWeapon_StarrySkySwordController : PlayerWeaponController
{

    #region 变量


    #endregion

    #region 方法

    /// <summary>
    /// This setup wires only the key-down delegate, and it sets no AttackRangeY or ammo count.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "StarrySkySword/StarrySkySword";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AttackRangeX = 3f;
        // Combo length; GetAttackAnimation wraps any AttackIndex above this back to 1.
        maxAttackIndex = 3;

        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    protected override string GetAttackAnimation()
    {
        string animationName = String.Empty;
        // Writes the wrapped value back to the animator, so after AttackC the next attack reads 1
        // and plays AttackA. An index of 0 or lower matches no case and yields an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > this.maxAttackIndex)
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animationName = "Base Layer.WeaponAnimation.StarrySkySword.AttackA";
                break;
            case 2:
                animationName = "Base Layer.WeaponAnimation.StarrySkySword.AttackB";
                break;
            case 3:
                animationName = "Base Layer.WeaponAnimation.StarrySkySword.AttackC";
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
        int createFlyingObjectFrame = -1;
        // Each case sets the effect path, the collider window in frames, the shake and the
        // knockback. Indices outside 1–3 leave the path empty, and the method returns before any
        // damage or effect work.
        switch (attackIndex)
        {
            case 1:
                // The suffix follows facing: a positive BodyDirection.right.x picks _Right, and
                // anything else, including exactly 0, picks _Left.
                effectPrefabPath = this.LoadResourcesPrefabsPath + "StarrySkySword/Effect_AttackA" + (
                    ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");   //后续视效预制体的后缀需要考虑角色朝向
                openColliderFrame = 0;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;

            case 2:
                effectPrefabPath = this.LoadResourcesPrefabsPath + "StarrySkySword/Effect_AttackB" + (
                    ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");   //后续视效预制体的后缀需要考虑角色朝向
                openColliderFrame = 0;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;

            case 3:
                effectPrefabPath = this.LoadResourcesPrefabsPath + "StarrySkySword/Effect_AttackC" + (
                    ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");   //后续视效预制体的后缀需要考虑角色朝向
                openColliderFrame = 0;
                closedColliderFrame = 11;
                // Only the finisher shakes at strength 10 instead of 5.
                cameraShakeTime = 0.15f; cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                // Only the finisher sets a projectile frame; the default -1 fails the later check,
                // so the other attacks never schedule one.
                createFlyingObjectFrame = 5;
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
        // Same additive formula as the damage bonus elsewhere: 100 base with 0.5 strengthen gives
        // 150.
        attackPower += attackPower * tempPercentage;

        //计算攻击速度加成
        float tempAttackSpeedMultiple = this.WeaponAttackSpeedMultiple;
        // A missing CharacterData or a non-positive character multiple leaves the weapon multiple
        // as it is, so the character side never contributes a zero factor.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
            tempAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / tempAttackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        // Frames are divided by the combined speed, so faster attacks open and close earlier. For
        // example, weapon 1 × character 1.5 turns the 11-frame close into 7 (7.33 rounded). An
        // open frame that rounds below 1 becomes 0.
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / tempAttackSpeedMultiple);

        //立即播放攻击视效
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity,
            (EffectController effectController) =>
        {
            // The position given to CreateEffect is overridden here. The effect is parented to the
            // player at the local origin, with world rotation reset and unit scale, so it follows
            // the player; direction comes from the _Left/_Right prefab rather than from rotation.
            this.currentWeaponEffect = effectController;
            // 攻击特效挂载到角色上，这样可以跟随角色移动而自动移动，不用修改特效移动的代码
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            //设置武器伤害值和击飞时间
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "StarrySkySword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once, when the effect spawns, so every enemy struck by this slash
            // shares the result.
            effectController.SetIsCrit(ToolExpand.RandomProbability(tempCritProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetEventActionDictionary(new()
            {
                { openColliderFrame, ()=>
                {
                    // On the open frame the collider turns on with the weapon's X/Y force and this
                    // attack's shake. On the close frame it turns off and the weapon force is
                    // cancelled.
                    effectController.OpenClosedCollider(true, true, new Vector3(this.weaponAttackForceX, this.weaponAttackForceY),
                        cameraShakeTime, cameraShakeStrength);
                } },
                { closedColliderFrame, () =>
                {
                    effectController.OpenClosedCollider(false);
                    CancelWeaponAttackForce();
                } }
            });
            // Scheduled on raw frame 5 of the effect; unlike the collider frames, it is not
            // rescaled by attack speed.
            if (createFlyingObjectFrame > 0)
            {
                effectController.AddEventAction(createFlyingObjectFrame, () =>
                {
                    //创建飞行武器
                    effectPrefabPath = this.LoadResourcesPrefabsPath + "StarrySkySword/Effect_AttackC_FlyingObject";
                    // Spawns at the player's pivot, facing BodyDirection, so the force of 25 along
                    // its own right pushes it the way the player faces.
                    Vector3 tempCreatePosition = ownerPlayerController.transform.position;
                    ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, tempCreatePosition, ownerPlayerController.BodyDirection.rotation,
                    (EffectController ec_FlyingObject) =>
                    {
                        //播放攻击音效
                        BaseSingleManage<SoundManage>.Instance.CreateSound(
                            SoundTypeEnum.特效音效,
                            ec_FlyingObject.gameObject,
                            SoundResourcesPrefabsPath + "StarrySkySword/AttackC_FlyingObject",
                            (AudioSource audioSource) =>
                            {
                                // The looping sound is attached to the projectile object and plays
                                // for as long as that object exists.
                                audioSource.loop = true;
                                audioSource.Play();

                            },
                            true);

                        //设置攻击时长
                        ec_FlyingObject.SetAllowExistTime(1f);
                        //设置武器伤害值和击飞时间
                        ec_FlyingObject.SetAttackTransform(ec_FlyingObject.transform);
                        // Carries the same computed damage as the slash but rolls its own crit. It
                        // lives for 1 s unless a trigger hit returns it to the pool first.
                        ec_FlyingObject.SetHurtValue(attackPower);
                        ec_FlyingObject.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                        ec_FlyingObject.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                        ec_FlyingObject.SetIsCrit(ToolExpand.RandomProbability(tempCritProbability));
                        ec_FlyingObject.SetHitDizzyTime(defaultHitDizzyTime);
                        //开启攻击碰撞
                        ec_FlyingObject.OpenClosedCollider(true);
                        ec_FlyingObject.AddForce(ec_FlyingObject.transform.right * 25f);
                        //注册碰撞回调
                        ec_FlyingObject.AddOnTriggerEnterCallBack("Enter_EnemyWall", (Collider other) =>
                        {
                            // 敌人检测
                            if (other.transform.CompareTag("Enemy"))
                            {
                                EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                                // Enemies flagged IsNotBeHurt, or already dead, are ignored and
                                // the projectile flies on. Otherwise the projectile is pooled
                                // after the teleport, and hitting a Wall-tagged collider pools it
                                // with no other effect.
                                if (enemyController.IsNotBeHurt || enemyController.IsDeath)
                                    return;

                                //播放飞行武器击中反馈特效到敌人身上
                                effectPrefabPath = this.LoadResourcesPrefabsPath + "StarrySkySword/Effect_AttackC_FlyingObject_Hit";
                                // Hit feedback spawns with no owner, at the enemy's body position.
                                ToolExpand.CreateEffect(effectPrefabPath, null, enemyController.BodyDirection.position, Quaternion.identity,
                                null, false, true, null, true, true);

                                //重置角色，然后将角色放置到击中物体的身后
                                ownerPlayerController.ResetPlayer();
                                // The player is reset, then placed one unit behind the enemy: the
                                // enemy's position minus its BodyDirection.right, with the Vector2
                                // cast setting z to 0. An enemy at (10,0) facing +x puts the
                                // player at (9,0).
                                ownerPlayerController.transform.position = (Vector2)(enemyController.transform.position - enemyController.BodyDirection.right);

                                //回收子弹
                                ec_FlyingObject.PushPool();
                            }
                            //墙壁检测
                            if (other.transform.CompareTag("Wall"))
                            {
                                //回收子弹
                                ec_FlyingObject.PushPool();
                            }
                        });
                    }, false, true, null, true, true);
                });
            }

        }, false, true, null, true, true);
    }


    /// <summary>
    /// 星空之剑的播放部分武器使用的声音（非音效播放的声音，如战吼）
    /// </summary>
    /// <param name="attackIndex"></param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Without an owner, no sound is created.
        if (!ownerPlayerController)
            return;
        string soundPrefabPath = string.Empty;
        int createCount = 0;
        // Each attack maps to its own sound prefab and a count passed to CreateWeaponAttackSound.
        // Unmatched indices keep the path empty, and nothing plays.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = this.SoundResourcesPrefabsPath + "StarrySkySword/AttackA";
                createCount = 6;
                break;

            case 2:
                soundPrefabPath = this.SoundResourcesPrefabsPath + "StarrySkySword/AttackB";
                createCount = 13;
                break;

            case 3:
                soundPrefabPath = this.SoundResourcesPrefabsPath + "StarrySkySword/AttackC";
                createCount = 6;
                break;
        }

        if (!string.IsNullOrEmpty(soundPrefabPath))
            CreateWeaponAttackSound(soundPrefabPath, createCount);
    }


    #endregion

}
