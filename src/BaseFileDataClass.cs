/*
 * Root save record that Unity serializes through its private SerializeField fields. It holds the
 * index of the slot in play, an array of slot summaries and the settings, and each property reads
 * or writes its field with no checks.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseFileDataClass
{
    /// <summary>
    /// Nothing here ties this index to the length of gameDataSaveFileList, so any value is stored
    /// as given.
    /// </summary>
    [SerializeField]
    private int currentGameDataSaveFileIndex;//當前進行的遊戲存檔
    public int CurrentGameDataSaveFileIndex { get { return this.currentGameDataSaveFileIndex; } set { this.currentGameDataSaveFileIndex = value; } }

    [SerializeField]
    private GameDataSaveFileClass[] gameDataSaveFileList;//遊戲存檔列表
    public GameDataSaveFileClass[] GameDataSaveFileList { get { return this.gameDataSaveFileList; } set { this.gameDataSaveFileList = value; } }

    [SerializeField]
    private SettingDataClass settingData;//設定資料
    public SettingDataClass SettingData { get { return this.settingData; } set { this.settingData = value; } }
}
