/// <summary>
/// 宝箱类型（无效 必须为第一个：随机抽取时从序号 1 开始）
/// </summary>
public enum TreasureBoxTypeEnum
{
    无效,
    强化宝箱,
    属性宝箱,
    金币宝箱,
    水晶宝箱,
    道具宝箱,
}
