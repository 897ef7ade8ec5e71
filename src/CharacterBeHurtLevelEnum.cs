/// <summary>
/// 角色受击等级（与攻击的伤害等级比较；攻击等级最高为4，无法僵直高于所有攻击等级）
/// </summary>
public enum CharacterBeHurtLevelEnum
{
    无法僵直 = 5,
}
