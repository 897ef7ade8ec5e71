/*
 * Drives a four-step left-handed rapier combo that wraps AttackIndex back to 1 past step 4 and
 * maps steps 1 to 4 onto the AttackA to AttackD states. Steps 1 and 2 use slash effects mirrored
 * by facing; steps 3 and 4 use one prefab rotated to the body direction. Each effect is parented
 * to the owner with the item's damage values, and its collider open and close frames are divided
 * by attack speed. Step 3 also passes a callback that opens a second hit window after the first.
 * CreateWearItemSound plays each step's swing sound from a fixed frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 装备武器刺剑控制器
/// </summary>
public class WearWeapon_FencingController : PlayerWeaponController
{
    #region 方法
    /// <summary>
    /// 初始化玩家装备道具（包含一次加默认配置数据，与动态数据无关的内容）
    /// </summary>
    /// <param name="playerWearItemData">玩家装备道具数据</param>
    /// <return></return>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        //配置武器类型
        WeaponType = WeaponTypeEnum.近战;
        //武器预设件路径
        weaponPrefabPath = LoadResourcesPrefabsPath + "Fencing/Fencing";
        //武器击中手属性
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        //攻击范围X
        AttackRangeX = 3f;
        //最大攻击索引
        maxAttackIndex = 4;
        //配置武器数据
        this.PlayerWearItemData = playerWearItemData;

        //使用装备道具按键按下
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }




    /// <summary>
    /// 获取攻击动画
    /// </summary>
    /// <return></return>
    protected override string GetAttackAnimation()
    {
        string animation = string.Empty;

        // The wrap is written back into the animator, so index 5 becomes 1; indexes below 1 match
        // no case and return an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animation = "Base Layer.WeaponAnimation.Fencing.AttackA";
                break;
            case 2:
                animation = "Base Layer.WeaponAnimation.Fencing.AttackB";
                break;
            case 3:
                animation = "Base Layer.WeaponAnimation.Fencing.AttackC";
                break;
            case 4:
                animation = "Base Layer.WeaponAnimation.Fencing.AttackD";
                break;
        }

        return animation;
    }




    /// <summary>
    /// 创建装备道具特效
    /// </summary>
    /// <param name="attackIndex">攻击索引（当前索引下配置特效，如AttackA、AttackB）</param>
    /// <param name="effectIndex">特效索引（分多个特效设置，如动画中有两个特效）</param>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string resoucesPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        Quaternion effectRotation = Quaternion.identity;
        // Extra setup that runs last on the spawned effect, after the collider dictionary is set;
        // only step 3 assigns one.
        UnityAction<EffectController> callBack = null;
        switch (attackIndex)
        {
            case 1:
                // A positive body right.x picks the right-facing prefab; zero or negative picks
                // the left one.
                resoucesPath = LoadResourcesPrefabsPath + "Fencing/Effect_AttackA" + (this.ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 5;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                resoucesPath = LoadResourcesPrefabsPath + "Fencing/Effect_AttackB" + (this.ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 5;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                // Step 3 has no facing suffix; the effect is rotated to the body direction
                // instead, and its first window opens at frame 5 rather than 0.
                resoucesPath = LoadResourcesPrefabsPath + "Fencing/Effect_AttackC";
                openColliderFrame = 5;
                closedColliderFrame = 14;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                effectRotation = ownerPlayerController.BodyDirection.rotation;
                callBack = delegate (EffectController effectController)
                {
                    // Attack speed is read again when the effect is ready, by the same rule as the
                    // first window: weapon multiplier times the character's when that is positive.
                    float secondWindowSpeed = WeaponAttackSpeedMultiple;
                    if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
                    {
                        secondWindowSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
                    }
                    //添加事件动作
                    effectController.AddEventAction(Mathf.RoundToInt(15 / secondWindowSpeed), delegate () {
                        // Thrust C gets a second hit window from frame 15 to 23 on top of the
                        // scaled 5 to 14 window. These extra frames are divided by attack
                        // speed too, so they stay in line with the first window.
                        effectController.OpenClosedCollider(isOpen: true, isAttackAddForce: true, attackForce: new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime: cameraShakeTime,
                        cameraShakeStrength: cameraShakeStrength);
                    });
                    // At speed 1.25 the first window runs from frame 4 to 11 (5 and 14 divided and
                    // rounded) and the second from 12 to 18 (15 and 23 divided, 18.4 rounded
                    // down).
                    effectController.AddEventAction(Mathf.RoundToInt(23 / secondWindowSpeed), delegate () {
                        effectController.OpenClosedCollider(isOpen: false, attackForce: default, cameraShakeTime: 0f, cameraShakeStrength: default);
                        //取消武器攻击力
                        CancelWeaponAttackForce();
                    });
                };
                break;
            case 4:
                resoucesPath = LoadResourcesPrefabsPath + "Fencing/Effect_AttackD";
                openColliderFrame = 0;
                closedColliderFrame = 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                // Step 4, like step 3, is rotated to the body direction but has a single window
                // from frame 0 to 10.
                effectRotation = ownerPlayerController.BodyDirection.rotation;
                break;
        }

        // An attackIndex outside 1 to 4 leaves the path empty and nothing is spawned.
        if (string.IsNullOrEmpty(resoucesPath))
        {
            return;
        }


        //伤害值
        float attackPower = this.PlayerWearItemData.ItemHurtValue;
        // Owner bonuses start at zero; with an owner, damage becomes base plus base times the
        // strengthen percentage, e.g. 10 with 0.3 gives 13, and crit chance adds the owner's
        // chance.
        float totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = this.PlayerWearItemData.ItemCritProbability;

        //检查异常
        if (ownerPlayerController)
        {
            //总攻击力加强百分比
            totalAttackPowerStrengthenPercentage += this.ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            //暴击概率
            critProbability += this.ownerPlayerController.TotalCritProbability;
        }
        //叠加总攻击力加强百分比
        attackPower += attackPower * totalAttackPowerStrengthenPercentage;


        //攻击速度倍数
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        //检查玩家角色数据
        if (ownerPlayerController.CharacterData != null 
&& ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // At multiplier 2 step 3 opens at 5 / 2 = 2.5, which RoundToInt rounds to the even 2, and
        // closes at 14 / 2 = 7.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

        ToolExpand.CreateEffect(resoucesPath, ownerPlayerController,
            Vector3.negativeInfinity, effectRotation, delegate (EffectController effectController)
        {
            //配置武器特效
            currentWeaponEffect = effectController;

            //设置特效朝向
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            // World rotation is applied after parenting: identity for steps 1 and 2, the body
            // direction for steps 3 and 4.
            effectController.transform.rotation = effectRotation;
            effectController.transform.localScale = Vector3.one;

            //攻击被地面墙壁推开的力
            effectController.SetAttackBeAddForce(attackBeAddForce);
            //配置伤害
            //设置攻击变换（朝向）
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            //配置击中特效预设件路径
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Fencing/Effect_Hit");

            //设置伤害上的变量
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(this.PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(this.PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);

            //配置效果时机结点动作字典
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                //攻击开始，开启碰撞器
                {
                    openColliderFrame,
                    delegate () {
                        // Open and close frames are both dictionary keys and must differ after
                        // scaling, since a repeated key in the initializer throws; opening applies
                        // the weapon's attack force and the step's camera shake.
                        effectController.OpenClosedCollider(isOpen: true, isAttackAddForce: true, attackForce: new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime: cameraShakeTime,
                        cameraShakeStrength: cameraShakeStrength);
                    }
                },
                //攻击结束，关闭碰撞器
                {
                    closedColliderFrame,
                    delegate () {
                        // Closing drops the shake and cancels the weapon attack force that opening
                        // applied.
                        effectController.OpenClosedCollider(isOpen: false, attackForce: default, cameraShakeTime: 0f, cameraShakeStrength: default);
                        //取消武器攻击力
                        CancelWeaponAttackForce();
                    }
                },
            });

            //特殊事件回调
            callBack?.Invoke(effectController);
        }, false, true, null, true, true);
    }




    /// <summary>
    /// 创建（玩家装备道具脚本）音效
    /// </summary>
    /// <param name="attackIndex">攻击索引（当前索引下配置特效，如AttackA、AttackB）</param>
    /// <param name="soundIndex">音效索引（分多个音效设置，如动画中有两个音效）</param>
    /// <param name="playerWearItemController">玩家装备道具控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        //检查异常
        if (!ownerPlayerController)
        {
            // Without an owner no sound is played.
            return;
        }

        string path = string.Empty;
        int weaponCanDestroyCutGrassFrame = 0;
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "Fencing/AttackA";
                // Step 1's sound may play from frame 1, the earliest of the four steps.
                weaponCanDestroyCutGrassFrame = 1;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + "Fencing/AttackB";
                weaponCanDestroyCutGrassFrame = 6;
                break;
            case 3:
                path = SoundResourcesPrefabsPath + "Fencing/AttackC";
                weaponCanDestroyCutGrassFrame = 6;
                break;
            case 4:
                path = SoundResourcesPrefabsPath + "Fencing/AttackD";
                weaponCanDestroyCutGrassFrame = 14;
                break;
        }

        //音效
        if (!string.IsNullOrEmpty(path))
        {
            // Sound frames are fixed per step and, unlike the collider frames, are not divided by
            // attack speed.
            CreateWeaponAttackSound(soundPrefabPath: path, allowPlayFrame: weaponCanDestroyCutGrassFrame);
        }
    }

    #endregion
}
