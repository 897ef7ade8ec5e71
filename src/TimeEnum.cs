/// <summary>
/// 计时使用的时间增量（对应 Time 的同名属性）
/// </summary>
public enum TimeEnum
{
    deltaTime,
    unscaledDeltaTime,
    fixedDeltaTime,
    fixedUnscaledDeltaTime,
}
