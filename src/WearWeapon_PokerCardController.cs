/*
 * Runs a limited-use card weapon. Setup gives it a starting use count of 10. Each attack first
 * checks that uses remain, calls UpdateUseWearItemCount, plays a sound, and throws a fan of three
 * card projectiles in front of the body. Each card carries the item's damage combined with the
 * owner's bonuses and rolls its own crit. When a card first hurts a living enemy that can be hurt
 * and has data, it may switch to full-toughness damage with a one-second dizzy time.
 */
using UnityEngine;
using static ToolExpand;

public class WearWeapon_PokerCardController : PlayerWeaponController
{
    /// <summary>
    /// Sets fixed weapon settings, a combo length of 2 and 10 initial uses, and stores the item
    /// data read by the effect code. Returns the controller itself.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 设置武器类型为近战
        WeaponType = WeaponTypeEnum.近战;
        // 武器预制体的路径
        weaponPrefabPath = LoadResourcesPrefabsPath + "PokerCard/PokerCard";
        // 武器的攻击附着手的属性：右手
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // 设置攻击范围X的大小
        AttackRangeX = 3;
        // 设置最大攻击序列
        maxAttackIndex = 2;
        // 设置使用装备的次数
        InitialUseWearItemMaxCount = 10;

        // 存储初始玩家装备数据
        PlayerWearItemData = playerWearItemData;
        // 装备按键按下时的回调方法
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    /// <summary>
    /// 获取攻击动画的名称
    /// </summary>
    protected override string GetAttackAnimation()
    {
        // 最终返回结果
        string animationName = string.Empty;
        // 如果动画管理器参数中的AttackIndex大于最大攻击序列，则AttackIndex变为1
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            // An index of 3 or higher is reset to 1. An index of 0 or less matches no case and
            // gives an empty string.
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        // 根据攻击序列来设置动画名称
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.PokerCard.AttackA";
                break;
            case 2:
                // 名称必须为人物控制器动画状态机之中的名称
                animationName = "Base Layer.WeaponAnimation.PokerCard.AttackB";
                break;
        }

        return animationName;
    }

    /// <summary>
    /// Wraps the base key-press action so that a remaining count of 0 or less ignores the press
    /// before the base runs.
    /// </summary>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // 如果剩余使用次数小于等于0，就不执行动作
        if (UseWearItemCount <= 0)
        {
            return;
        }

        base.UseWearItemGetKeyDownAction(playerWearItemController);
    }

    /// <summary>
    /// 创建装备效果
    /// </summary>
    /// <param name="attackIndex">攻击序列</param>
    /// <param name="effectIndex">效果序列</param>
    /// <param name="playerWearItemController">装备控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // 如果剩余使用次数小于等于0，就不执行动作
        if (UseWearItemCount <= 0)
        {
            // The count is checked here as well, so a call that reaches effect creation at 0 uses
            // returns before UpdateUseWearItemCount and before any sound or card is made.
            return;
        }

        // 更新使用装备的次数
        UpdateUseWearItemCount();

        // 创建攻击音效
        CreateWearItemSound(attackIndex, 2);

        // 设置该武器的伤害值
        float attackPower = PlayerWearItemData.ItemHurtValue;
        // Bonus is a fraction of base damage: 20 with 0.5 gives 30.
        float attackPercentage = 0;

        float critProbability = PlayerWearItemData.ItemCritProbability;
        // Owner bonuses to damage and crit are added only when an owner is present.
        if (ownerPlayerController)
        {
            attackPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }

        attackPower += attackPower * attackPercentage;

        // 攻击速度倍乘
        float AttackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            AttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }

        // 扑克卡攻击效果路径
        string effectPath = LoadResourcesPrefabsPath + "PokerCard/Effect_Attack";
        // 设置创建攻击特效的位置
        Vector3 wayDirection = ownerPlayerController.BodyDirection.position + ownerPlayerController.BodyDirection.right;
        // 扑克卡攻击效果创建的总数
        int num = 3;
        // 要偏移的角度
        float angle = -10;
        // 改变的角度量值
        float angleNum = 10;
        // Three cards are thrown at angle + i × angleNum, which gives -10, 0 and +10 degrees
        // around the body's forward axis. They start one unit along the body's right vector from
        // the body's position.
        for (int i = 0; i < num; i++)
        {
            // 攻击方向
            Quaternion rotation = ownerPlayerController.BodyDirection.rotation * Quaternion.AngleAxis(angle + i * angleNum, ownerPlayerController.BodyDirection.forward);
            // The spread is applied after the body's rotation, so the fan stays centred on the
            // direction the body faces. Each card clears its trail, uses its own transform as the
            // attack transform, opens its collider at once, disappears on its first trigger, and
            // is pushed along its right vector with force 25. The crit roll runs inside the
            // callback, so each card rolls separately.
            CreateEffect(effectPath, ownerPlayerController, wayDirection, rotation, (effectController) =>
            {
                // 清除拖动残影，避免创建时产生不必要的视觉残影
                effectController.TrailRenderersClear();
                // 设置攻击附着的对象
                effectController.SetAttackTransform(effectController.transform);
                // 设置击中效果的路径
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "PokerCard/Effect_Hit");
                // 设置伤害值
                effectController.SetHurtValue(attackPower);
                // 设置韧性受伤值
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                // 设置受伤种类
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                // 设置本装备的暴击几率
                effectController.SetIsCrit(RandomProbability(critProbability));
                // 设置本次攻击造成的受击角色的眩晕时间
                effectController.SetHitDizzyTime(defaultHitDizzyTime);
                // 攻击触发时是否消失
                effectController.SetIsTriggerDisappear(true);
                // 开关碰撞体，用于设置造成伤害
                effectController.OpenClosedCollider(true, true);
                // 效果预制体的力(分量)
                effectController.AddForce(effectController.transform.right * 25);
                // Runs when this card starts hurting a character. It only changes the card's
                // toughness damage and dizzy time, and only for enemies.
                effectController.SetHurtStartCallBack((characterController) =>
                {
                    // 如果受击对象不是敌人，就返回
                    if (!(characterController is EnemyController))
                    {
                        return;
                    }
                    // 强制转换为敌人控制器
                    EnemyController enemyController = characterController as EnemyController;
                    // 如果敌人处于不可受伤状态或者死亡状态 或者 敌人数据为空，就返回
                    if (enemyController.IsNotBeHurt || enemyController.IsDeath || enemyController.CharacterData == null)
                    {
                        // Enemies that cannot be hurt, are dead, or have no CharacterData keep the
                        // card's normal values.
                        return;
                    }
                    // 按概率打出破防1秒
                    if (RandomProbability(1))
                    {
                        // 直接把敌人韧性打满
                        effectController.SetHurtToughnessValue(enemyController.CharacterData.MaxToughness);
                        // 设置破防时间
                        effectController.SetHitDizzyTime(1);
                    }
                });
            }, false, true);
        }
    }

    /// <summary>
    /// 创建装备音效
    /// </summary>
    /// <param name="attackIndex">攻击序列</param>
    /// <param name="soundIndex">音效序列</param>
    /// <param name="playerWearItemController">装备控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // No sound is created when there is no owner.
        if (!ownerPlayerController)
        {
            return;
        }

        // Only soundIndex 2 or higher plays. The effect method calls this with 2 once per attack,
        // not once per card.
        if (soundIndex <= 1)
        {
            return;
        }

        string path = string.Empty;
        int soundRange = 0;

        switch (attackIndex)
        {
            // Both combo steps share one clip with a value of 0.
            case 1:
            case 2:
                path = SoundResourcesPrefabsPath + "PokerCard/Attack";
                soundRange = 0;
                break;
        }

        // An attack index other than 1 or 2 leaves the path empty, so nothing plays.
        if (!string.IsNullOrEmpty(path))
        {
            CreateWeaponAttackSound(path, soundRange);
        }
    }
}
