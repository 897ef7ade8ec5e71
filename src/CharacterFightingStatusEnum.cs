/// <summary>
/// 角色战斗状态（动画参数 FightingStatus 的值：0 为非战斗，1 为战斗）
/// </summary>
public enum CharacterFightingStatusEnum
{
    战斗状态 = 1,
}
