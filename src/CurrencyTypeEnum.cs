/// <summary>
/// 货币类型
/// </summary>
public enum CurrencyTypeEnum
{
    金币,
    水晶,
}
