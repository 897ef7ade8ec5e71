/// <summary>
/// 声音类型
/// </summary>
public enum SoundTypeEnum
{
    背景音乐,
    特效音效,
    UI音效,
}
