/// <summary>
/// 角色动画状态（默认值为待机；敌人存档以数值保存）
/// </summary>
public enum CharacterAnimationStatusEnum
{
    /// <summary>
    /// Value 0, the default; enemy saves store statuses by number, so order matters.
    /// </summary>
    待机,
    行走,
    跳跃,
    闪避,
    爬梯,
    攀爬,
    穿墙,
    下落重击,
    攻击,
    不可打断使用道具,
    可打断使用道具,
    反击处决,
    瞬移,
    战斗,
    死亡,
    受伤,
}
