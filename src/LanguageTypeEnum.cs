/// <summary>
/// 语言种类（Null 表示尚未选择；其余依次为语言表的各列，设置面板以 下拉序号 + 1 取值）
/// </summary>
public enum LanguageTypeEnum
{
    Null,
    简体中文,
    繁體中文,
    English,
}
