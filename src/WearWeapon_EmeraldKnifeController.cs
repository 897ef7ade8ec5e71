/*
 * Drives a four-step right-handed melee knife combo. GetAttackAnimation wraps the animator's
 * AttackIndex back to 1 past step 4 and maps steps 1 to 4 onto the AttackA to AttackD states. For
 * each step CreateWearItemEffect picks a slash effect mirrored by facing, scales its collider open
 * and close frames by attack speed, parents it to the owner with the damage values, and heals the
 * owner by 5 percent of max HP when a hit kills an enemy. CreateWearItemSound plays the step's
 * swing sound from a fixed frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 装备武器翡翠短匕首控制器
/// </summary>
public class WearWeapon_EmeraldKnifeController : PlayerWeaponController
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
        weaponPrefabPath = LoadResourcesPrefabsPath + "EmeraldKnife/EmeraldKnife";
        //武器击中手属性
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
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

        // The wrap is written back into the animator, so index 5 becomes 1 and the combo restarts
        // at AttackA.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animation = "Base Layer.WeaponAnimation.EmeraldKnife.AttackA";
                break;
            case 2:
                animation = "Base Layer.WeaponAnimation.EmeraldKnife.AttackB";
                break;
            case 3:
                animation = "Base Layer.WeaponAnimation.EmeraldKnife.AttackC";
                break;
            case 4:
                animation = "Base Layer.WeaponAnimation.EmeraldKnife.AttackD";
                break;
        }

        // Indexes below 1 match no case and return an empty string.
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
        // Each valid case reassigns every value; these defaults only remain for an unknown
        // attackIndex, which returns before they are used.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        switch (attackIndex)
        {
            case 1:
                // The suffix follows the body's facing: a positive right.x picks the right-facing
                // prefab, and zero or negative picks the left one.
                resoucesPath = LoadResourcesPrefabsPath + "EmeraldKnife/Effect_AttackA" + (this.ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 6;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                resoucesPath = LoadResourcesPrefabsPath + "EmeraldKnife/Effect_AttackB" + (this.ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                resoucesPath = LoadResourcesPrefabsPath + "EmeraldKnife/Effect_AttackC" + (this.ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 5;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10F;
                attackBeAddForce = 0f;
                break;
            case 4:
                resoucesPath = LoadResourcesPrefabsPath + "EmeraldKnife/Effect_AttackD" + (this.ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 6;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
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
        // strengthen percentage, e.g. 20 with 0.5 gives 30, and crit chance adds the owner's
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
            // The character's multiplier is applied only when positive, so zero or a negative
            // value leaves the weapon's own multiplier.
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Frames shrink as speed rises, e.g. at multiplier 1.2 AttackB closes at 8 / 1.2 = 6.67,
        // rounded to 7, while frame 0 stays 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        // Any open frame under 1 is held at 0.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

        ToolExpand.CreateEffect(resoucesPath, ownerPlayerController,
            Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController)
        {
            //配置武器特效
            currentWeaponEffect = effectController;

            //设置特效朝向
            effectController.transform.SetParent(ownerPlayerController.transform);
            // The negative-infinity spawn position is overridden here: the effect sits at the
            // owner's origin and follows it as a child, with identity world rotation and unit
            // local scale.
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;

            //攻击被地面墙壁推开的力
            effectController.SetAttackBeAddForce(attackBeAddForce);
            //配置伤害
            //设置攻击变换（朝向）
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            //配置击中特效预设件路径
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "EmeraldKnife/Effect_Hit");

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
                        // Open and close frames are both dictionary keys, so they must differ
                        // after scaling, since a repeated key in the initializer throws; opening
                        // also applies the weapon's attack force and a 0.15-second camera shake of
                        // 5 or 10 per axis.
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

            //击中回调
            effectController.SetHurtEndCallBack(delegate (CharacterController enemyController)
            {
                CharacterController playerController = effectController.OwnerController;
                // Only hits on an EnemyController by a living owner that has character data go on
                // to the heal check.
                if (enemyController == null || !(enemyController is EnemyController) || playerController == null || playerController.CharacterData == null || playerController.IsDeath)
                {
                    return;
                }

                //击杀回血
                if (enemyController.IsDeath)
                {
                    // Healing needs the enemy to be dead after this hit and the owner below max
                    // HP.
                    if (playerController.CharacterData.HP < playerController.CharacterData.MaxHP)
                    {
                        //回复HP
                        float killCenterHPIncreaseValue = 0.05f * playerController.CharacterData.MaxHP;
                        // Adds 5 percent of max HP, e.g. 10 for a max of 200, and then raises the
                        // HP-increase event for the owner.
                        playerController.CharacterData.HP += killCenterHPIncreaseValue;

                        //抛出事件
                        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.角色HP增加, playerController);
                    }
                }
            });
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
        // An unknown attackIndex leaves the path empty and plays nothing.
        switch (attackIndex)
        {
            case 1:
                path = SoundResourcesPrefabsPath + "EmeraldKnife/AttackA";
                weaponCanDestroyCutGrassFrame = 8;
                break;
            case 2:
                path = SoundResourcesPrefabsPath + "EmeraldKnife/AttackB";
                weaponCanDestroyCutGrassFrame = 8;
                break;
            case 3:
                path = SoundResourcesPrefabsPath + "EmeraldKnife/AttackC";
                weaponCanDestroyCutGrassFrame = 6;
                break;
            case 4:
                path = SoundResourcesPrefabsPath + "EmeraldKnife/AttackD";
                weaponCanDestroyCutGrassFrame = 10;
                break;
        }

        //音效
        if (!string.IsNullOrEmpty(path))
        {
            // The frame after which this swing can cut grass is also the frame after which its
            // sound plays on. It is fixed per combo step and is not scaled by attack speed.
            CreateWeaponAttackSound(soundPrefabPath: path, allowPlayFrame: weaponCanDestroyCutGrassFrame);
        }
    }

    #endregion
}
