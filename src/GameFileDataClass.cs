/*
 * Serializable progress record for one save. It holds tutorial and NPC-dialogue flags, a reset
 * request, the next scene as an enum and as a name, the generated map, player and enemy state,
 * active effects, worn and unlocked items, collected items and opened book pages. Every member is
 * a private SerializeField with a property that reads or writes it unchanged, so Unity's
 * serializer rebuilds the object from these fields alone. Nothing is initialized here, so an
 * instance made with new has every list and reference null until assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameFileDataClass
{
	[SerializeField]
	private bool isEndBeforeStarting;//是否了解遊戲玩法訊息
	public bool IsEndBeforeStarting { get { return this.isEndBeforeStarting; } set { this.isEndBeforeStarting = value; } }

	[SerializeField]
	private bool isEndTeachingGetKey;//是否結束Key的教學
	public bool IsEndTeachingGetKey { get { return this.isEndTeachingGetKey; } set { this.isEndTeachingGetKey = value; } }
	
	[SerializeField]
	private bool isEndFirstTimeDialogueFirstNPC;//第一個NPC是否對過話
	public bool IsEndFirstTimeDialogueFirstNPC { get { return this.isEndFirstTimeDialogueFirstNPC; } set { this.isEndFirstTimeDialogueFirstNPC = value; } }
	
	[SerializeField]
	private bool isEndSecondTimeDialogueFirstNPC;//第一個NPC是否對話完成
	public bool IsEndSecondTimeDialogueFirstNPC { get { return this.isEndSecondTimeDialogueFirstNPC; } set { this.isEndSecondTimeDialogueFirstNPC = value; } }
	
	[SerializeField]
	private bool isEndFirstTimeDialogueSecondNPC;//第二個NPC是否對過話
	public bool IsEndFirstTimeDialogueSecondNPC { get { return this.isEndFirstTimeDialogueSecondNPC; } set { this.isEndFirstTimeDialogueSecondNPC = value; } }
	
	[SerializeField]
	private bool isEndSecondTimeDialogueSecondNPC;//第二個NPC是否對話完成
	public bool IsEndSecondTimeDialogueSecondNPC { get { return this.isEndSecondTimeDialogueSecondNPC; } set { this.isEndSecondTimeDialogueSecondNPC = value; } }
	
	[SerializeField]
	private bool isResetGameFileData;//是否需要重置遊戲進度
	public bool IsResetGameFileData { get { return this.isResetGameFileData; } set { this.isResetGameFileData = value; } }
	
    /// <summary>
    /// The enum and the scene-name string below are separate fields, and nothing here keeps them in
    /// agreement.
    /// </summary>
    [SerializeField]
	private GameSceneEnum nextGameScene;//下個要進行的場景
	public GameSceneEnum NextGameScene { get { return this.nextGameScene; } set { this.nextGameScene = value; } }
	
	[SerializeField]
	private string loadSceneName;//需要讀取的場景名稱
	public string LoadSceneName { get { return this.loadSceneName; } set { this.loadSceneName = value; } }

	/// <summary>
	/// Only the map's SerializeField members are stored, so its fog texture and teleport
	/// dictionaries reach the save only through what RandomMapDataClass.SaveFileData last copied
	/// into its byte array and point lists.
	/// </summary>
	[SerializeField]
	private RandomMapDataClass randomMapData;//隨機地圖資料
	public RandomMapDataClass RandomMapData { get { return this.randomMapData; } set { this.randomMapData = value; } }
	
	/// <summary>
	/// Because the player type derives from CharacterSaveFileDataClass, position, rotation,
	/// animation status and character data are saved along with the player-only values.
	/// </summary>
	[SerializeField]
	private PlayerSaveFileDataClass playerSaveFileData;//玩家存檔資料
	public PlayerSaveFileDataClass PlayerSaveFileData { get { return this.playerSaveFileData; } set { this.playerSaveFileData = value; } }

	[SerializeField]
	private List<EnemySaveFileDataClass> enemySaveFileDataList;//敵人存檔資料
	public List<EnemySaveFileDataClass> EnemySaveFileDataList { get { return this.enemySaveFileDataList; } set { this.enemySaveFileDataList = value; } }
	
	[SerializeField]
	private List<EffectSaveFileDataClass> effectSaveFileDataList;//當前場景所有特效
	public List<EffectSaveFileDataClass> EffectSaveFileDataList { get { return this.effectSaveFileDataList; } set { this.effectSaveFileDataList = value; } }

	/// <summary>
	/// Its element type differs from PlayerSaveFileData.PlayerWearItemDataList, which uses
	/// PlayerWearItemSaveFileDataClass; this list sits at the file level.
	/// </summary>
	[SerializeField]
	private List<PlayerWearItemDataClass> totalPlayerWearItemDataList;//整體玩家穿戴武器資訊
	public List<PlayerWearItemDataClass> TotalPlayerWearItemDataList { get { return this.totalPlayerWearItemDataList; } set { this.totalPlayerWearItemDataList = value; } }

    [SerializeField]
	private List<UnlockWearItemDataClass> totalUnlockWearItemDataList;//整體玩家解鎖武器資訊
	public List<UnlockWearItemDataClass> TotalUnlockWearItemDataList { get { return this.totalUnlockWearItemDataList; } set { this.totalUnlockWearItemDataList = value; } }

	[SerializeField]
	private List<HadCreatedItemDataClass> totalHadCreatedItemDataList;//整體玩家已經獲取的的道具資訊
	public List<HadCreatedItemDataClass> TotalHadCreatedItemDataList { get { return this.totalHadCreatedItemDataList; } set { this.totalHadCreatedItemDataList = value; } }

    /// <summary>
    /// A plain List of strings, so duplicate page entries are not prevented.
    /// </summary>
    [SerializeField]
    private List<string> bookPageList; //開啟書本的書頁
    public List<string> BookPageList { get { return this.bookPageList; } set { this.bookPageList = value; } }
}
