/// <summary>
/// 计时器名称（用作循环计时的键名）
/// </summary>
public enum TimeCountdownName
{
    /// <summary>
    /// Value 0; later members count up in declaration order from here.
    /// </summary>
    Attack,
    SpiralBallShooting,
    ShieldStonePopcornBallShooting,
    AvoidBeHurt
}
