/// <summary>
/// 物品类型
/// </summary>
public enum ItemTypeEnum
{
    武器,
    道具,
    一次性物品,
}
