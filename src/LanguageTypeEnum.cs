/// <summary>
/// 语言种类（Null 表示尚未选择；其余依次为语言表的各列，设置面板的下拉列表含全部取值，以下拉序号取值）
/// </summary>
public enum LanguageTypeEnum
{
    Null,
    简体中文,
    繁體中文,
    English,
}
