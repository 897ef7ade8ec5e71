/*
 * Serializable summary of one save slot, one element of the array in BaseFileDataClass. It holds
 * the file name, the title, the last-update time, the total and current-run play times as floats,
 * and a completed-loop count.
 */
using System;
using UnityEngine;

[Serializable]
public class GameDataSaveFileClass
{
    [SerializeField]
    private string gameDataSaveFileName;//檔案名稱
    public string GameDataSaveFileName { get { return this.gameDataSaveFileName; } set { this.gameDataSaveFileName = value; } }

    [SerializeField]
    private string gameDataSaveTitleName;//檔案標題名稱
    public string GameDataSaveTitleName { get { return this.gameDataSaveTitleName; } set { this.gameDataSaveTitleName = value; } }

    /// <summary>
    /// Kept as text, so sorting or comparing slots by time depends on whatever format the writer
    /// uses.
    /// </summary>
    [SerializeField]
    private string lastUpdateTime;//最後更新時間
    public string LastUpdateTime { get { return this.lastUpdateTime; } set { this.lastUpdateTime = value; } }

    [SerializeField]
    private float totalPlayTime;//遊戲總時間
    public float TotalPlayTime { get { return this.totalPlayTime; } set { this.totalPlayTime = value; } }

    [SerializeField]
    private int playLoopCount;//遊戲完成次數
    public int PlayLoopCount { get { return this.playLoopCount; } set { this.playLoopCount = value; } }

    [SerializeField]
    private float currentPlayLoopPlayTime;//當前進行時間
    public float CurrentPlayLoopPlayTime { get { return this.currentPlayLoopPlayTime; } set { this.currentPlayLoopPlayTime = value; } }
}
