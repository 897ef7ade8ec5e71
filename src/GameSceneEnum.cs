/// <summary>
/// 游戏场景（场景文件名由 ToolExpand.ConversionGameSceneEnumName 换算；空 表示未设置）
/// </summary>
public enum GameSceneEnum
{
    /// <summary>
    /// Value 0, so an unset field reads as this member; it is separate from 无, which comes next as
    /// value 1.
    /// </summary>
    空,
    无,
    初始,
    中转营地,
    森林,
    城堡,
    峭壁,
    火山,
    冰原,
    赛博,
    最终,
    Boss场景_森林_朽木巨人,
    Boss场景_峭壁_女剑士,
    Boss场景_峭壁_和尚,
    Boss场景_城堡_女战士,
    Boss场景_城堡_教皇,
    Boss场景_火山_恶魔,
    Boss场景_火山_野兽,
    Boss场景_冰原_铁铳骑士,
    Boss场景_冰原_冰龙骑士,
    Boss场景_赛博_泰坦,
    Boss场景_赛博_赛博枪手,
    Boss场景_最终,
    结局动画,
    结束游戏,
}
