// The game's language manager (missing from the first commit, written from its callers): translates texts through the language table in Resources/Data/LanguageTable.
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 多语言管理器：语言表每行是同一文本的各语言版本（制表符分隔，首行为各列的语言种类），任一语言的文本都能找到所在行
/// </summary>
public class LanguageManage : BaseSingleManage<LanguageManage>
{
    /// <summary>
    /// 语言表的资源路径
    /// </summary>
    private const string languageTablePath = "Data/LanguageTable";
    /// <summary>
    /// 语言表各列的语言种类
    /// </summary>
    private List<LanguageTypeEnum> languageColumnList;
    /// <summary>
    /// 任一语言的文本与所在行的字典
    /// </summary>
    private Dictionary<string, string[]> textRowDictionary;
    /// <summary>
    /// 把文本翻译为当前设置的语言（语言表中没有的文本原样返回）
    /// </summary>
    /// <param name="text">任一语言的文本</param>
    /// <returns>当前语言的文本</returns>
    public string Translate(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        // The table is read only on the first call; later calls return at once because the
        // dictionary already exists.
        LoadLanguageTable();
        if (!textRowDictionary.TryGetValue(text, out string[] row))
        {
            return text;
        }
        // The column is the position of the current setting in the header row, e.g. header 简体中文,
        // English with English set gives column 1.
        int column = languageColumnList.IndexOf(BaseSingleManage<SettingManage>.Instance.LanguageType);
        // Falls back to the input text when the language has no column, the row is shorter than
        // the header, or that cell is empty.
        if (column < 0 || column >= row.Length || string.IsNullOrEmpty(row[column]))
        {
            return text;
        }
        return row[column];
    }
    /// <summary>
    /// 第一次使用时读取语言表
    /// </summary>
    private void LoadLanguageTable()
    {
        if (textRowDictionary != null)
        {
            return;
        }
        // Both collections are created before the asset check, so a missing table leaves them
        // empty, is never retried, and every text comes back unchanged.
        textRowDictionary = new Dictionary<string, string[]>();
        languageColumnList = new List<LanguageTypeEnum>();
        TextAsset languageTable = BaseSingleManage<ResourceManage>.Instance.LoadResource<TextAsset>(languageTablePath);
        if (!languageTable)
        {
            return;
        }
        string[] lines = languageTable.text.Replace("\r", string.Empty).Split('\n');
        //首行：各列的语言种类
        foreach (string languageName in lines[0].Split('\t'))
        {
            // A header cell that does not parse leaves languageType at Null, yet its column is
            // still added so later columns stay aligned with the row cells.
            System.Enum.TryParse(languageName.Trim(), out LanguageTypeEnum languageType);
            languageColumnList.Add(languageType);
        }
        for (int i = 1; i < lines.Length; i++)
        {
            if (string.IsNullOrEmpty(lines[i]))
            {
                continue;
            }
            string[] row = lines[i].Split('\t');
            foreach (string cell in row)
            {
                //同一文本只记录第一次出现的行
                if (!string.IsNullOrEmpty(cell) && !textRowDictionary.ContainsKey(cell))
                {
                    // Every non-empty cell maps to its whole row, so a text in any language finds
                    // all its translations.
                    textRowDictionary.Add(cell, row);
                }
            }
        }
    }
}
