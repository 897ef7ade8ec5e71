/*
 * Player save data built on CharacterSaveFileDataClass, so the inherited prefab path, position,
 * rotation, animation status and character data are saved with it. It adds recovery-item counts
 * and their cap, worn items, money and crystals, HP and power strengthen level/value pairs, chosen
 * additional attributes and a talent record. PlayerTalentSaveFileDataClass bundles six independent
 * talent entries of one item type. Every member is a pass-through property over a SerializeField
 * field, so no range or relation between values is enforced here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerSaveFileDataClass : CharacterSaveFileDataClass
{
    /// <summary>
    /// Nothing here keeps currentRecoveryHPItemCount at or below this cap; each count is set on its
    /// own through its property.
    /// </summary>
    [SerializeField]
    private int currentMaxRecoveryHPItemCount;//可帶恢復血量道具的數量
    public int CurrentMaxRecoveryHPItemCount { get { return this.currentMaxRecoveryHPItemCount; } set { this.currentMaxRecoveryHPItemCount = value; } }

    [SerializeField]
    private int currentRecoveryHPItemCount;//恢復血量道具數量
    public int CurrentRecoveryHPItemCount { get { return this.currentRecoveryHPItemCount; } set { this.currentRecoveryHPItemCount = value; } }

    [SerializeField]
    private List<PlayerWearItemSaveFileDataClass> playerWearItemDataList;//玩家裝備資料
    public List<PlayerWearItemSaveFileDataClass> PlayerWearItemDataList { get { return this.playerWearItemDataList; } set { this.playerWearItemDataList = value; } }

    /// <summary>
    /// Money and crystals are plain ints with no lower bound here, so a negative value is stored as
    /// given.
    /// </summary>
    [SerializeField]
    private int moneyCount;//金幣數量
    public int MoneyCount { get { return this.moneyCount; } set { this.moneyCount = value; } }

    [SerializeField]
    private int crystalCount;//水晶數量
    public int CrystalCount { get { return this.crystalCount; } set { this.crystalCount = value; } }

    /// <summary>
    /// The strengthen value is stored beside the level rather than computed from it, so both have
    /// to be written together to stay consistent; the power pair below follows the same pattern.
    /// </summary>
    [SerializeField] 
    private int _HPStrengthenLevel;//HP強化等級
    public int HPStrengthenLevel { get { return this._HPStrengthenLevel; } set { this._HPStrengthenLevel = value; } }

    [SerializeField]
    private float _HPStrengthenValue;//HP強化數
    public float HPStrengthenValue { get { return this._HPStrengthenValue; } set { this._HPStrengthenValue = value; } }
    
    [SerializeField]
    private int powerStrengthenLevel;//攻擊強化等級
    public int PowerStrengthenLevel { get { return this.powerStrengthenLevel; } set { this.powerStrengthenLevel = value; } }

    [SerializeField]
    private float powerStrengthenValue;//攻擊強化數
    public float PowerStrengthenValue { get { return this.powerStrengthenValue; } set { this.powerStrengthenValue = value; } }

    /// <summary>
    /// Shares its element type with
    /// RandomMapTreasureBoxDataClass.PlayerAdditionalAttributeItemList, so items from a box's list
    /// fit this list without conversion.
    /// </summary>
    [SerializeField]
    private List<PlayerAdditionalAttributeItemSaveFileDataClass> playerAdditionalAttributeCheckList;//揀選的屬性能力
    public List<PlayerAdditionalAttributeItemSaveFileDataClass> PlayerAdditionalAttributeCheckList { get { return this.playerAdditionalAttributeCheckList; } set { this.playerAdditionalAttributeCheckList = value; } }

    [SerializeField]
    private PlayerAdditionalAttributeSaveFileDataClass playerAdditionalAttributeData;//揀選的屬性資料
    public PlayerAdditionalAttributeSaveFileDataClass PlayerAdditionalAttributeData { get { return this.playerAdditionalAttributeData; } set { this.playerAdditionalAttributeData = value; } }

    [SerializeField]
    private PlayerTalentSaveFileDataClass playerTalentSaveFileData;//角色天賦
    public PlayerTalentSaveFileDataClass PlayerTalentSaveFileData { get { return this.playerTalentSaveFileData; } set { this.playerTalentSaveFileData = value; } }
}

/// <summary>
/// The six talent fields are independent records, and none is created here, so a new instance made
/// with new has all six null.
/// </summary>
[Serializable]
public class PlayerTalentSaveFileDataClass
{
    [SerializeField]
    private PlayerTalentItemSaveFileDataClass maxRecoveryHPItemCount;//最大恢復血量道具數量
    public PlayerTalentItemSaveFileDataClass MaxRecoveryHPItemCount { get { return this.maxRecoveryHPItemCount; } set { this.maxRecoveryHPItemCount = value; } }

    [SerializeField]
    private PlayerTalentItemSaveFileDataClass maxAdditionalAttributeCount;//最大額外屬性道具數量
    public PlayerTalentItemSaveFileDataClass MaxAdditionalAttributeCount { get { return this.maxAdditionalAttributeCount; } set { this.maxAdditionalAttributeCount = value; } }

    [SerializeField]
    private PlayerTalentItemSaveFileDataClass deathKeepMoneyCount;//死亡護持金幣數量
    public PlayerTalentItemSaveFileDataClass DeathKeepMoneyCount { get { return this.deathKeepMoneyCount; } set { this.deathKeepMoneyCount = value; } }
    
    [SerializeField]
    private PlayerTalentItemSaveFileDataClass startAdditionalWeaponCount;//額外裝備數量
    public PlayerTalentItemSaveFileDataClass StartAdditionalWeaponCount { get { return this.startAdditionalWeaponCount; } set { this.startAdditionalWeaponCount = value; } }

    [SerializeField]
    private PlayerTalentItemSaveFileDataClass startAdditionalItemCount;//額外擁有的道具數量
    public PlayerTalentItemSaveFileDataClass StartAdditionalItemCount { get { return this.startAdditionalItemCount; } set { this.startAdditionalItemCount = value; } }

    [SerializeField]
    private PlayerTalentItemSaveFileDataClass takeAdditionalWeaponCount;//額外攜帶的武器裝備數量
    public PlayerTalentItemSaveFileDataClass TakeAdditionalWeaponCount { get { return this.takeAdditionalWeaponCount; } set { this.takeAdditionalWeaponCount = value; } }
}
