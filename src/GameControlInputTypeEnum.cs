/// <summary>
/// 游戏控制输入方式（默认值为键盘鼠标）
/// </summary>
public enum GameControlInputTypeEnum
{
    键盘鼠标,
    手柄摇杆,
    手柄,
}
