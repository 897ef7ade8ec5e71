/// <summary>
/// 获得键的状态（按下 / 长按 / 抬起）
/// </summary>
public enum GetKeyStatusEnum
{
    按下键,
    长按键,
    抬起键,
}
