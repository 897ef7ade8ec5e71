/// <summary>
/// 角色效果状态（无 表示没有状态）
/// </summary>
public enum CharacterEffectStatusEnum
{
    /// <summary>
    /// Value 0, the enum's default, meaning the character has no effect status.
    /// </summary>
    无,
    冰冻,
    燃烧,
    禁锢,
    晕眩,
    定身,
    不受控制,
    控制反转,
    触电,
    减免伤害,
    剥夺穿戴道具,
    隐身,
    暴击率提升,
    攻击伤害提升,
    移动速度提升,
    免疫伤害,
    无限弹药,
}
