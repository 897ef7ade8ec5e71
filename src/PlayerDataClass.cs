/*
 * Holds a player's state on top of the inherited character data: money and crystal counts,
 * strengthen levels with their values, worn items and talent entries, all as plain read-write
 * properties with no logic.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// The player data class.
/// </summary>
public class PlayerDataClass : CharacterDataClass
{
    public PlayerAdditionalAttributeSaveFileDataClass PlayerAdditionalAttribute
    {
        get; set;
    }

    /// <summary>
    /// Null until a caller assigns it, and this class sets no array length.
    /// </summary>
    public IPlayerWearItemController[] PlayerWearItem
    {
        get; set;
    }

    public int MoneyCount
    {
        get; set;
    }

    public int CrystalCount
    {
        get; set;
    }

    /// <summary>
    /// Level and value are set separately and nothing here derives one from the other, so a caller
    /// changing one must update the other.
    /// </summary>
    public int HPStrengthenLevel
    {
        get; set;
    }

    public float HPStrengthenValue
    {
        get; set;
    }

    public int PowerStrengthenLevel
    {
        get; set;
    }

    public float PowerStrengthenValue
    {
        get; set;
    }

    /// <summary>
    /// The talent properties share one entry type and differ only by name.
    /// </summary>
    public PlayerTalentItemSaveFileDataClass MaxRecoveryHPItemCount
    {
        get; set;
    }

    public PlayerTalentItemSaveFileDataClass MaxAdditionalAttributeCount
    {
        get; set;
    }

    public PlayerTalentItemSaveFileDataClass DeathKeepMoneyCount
    {
        get; set;
    }

    public PlayerTalentItemSaveFileDataClass StartAdditionalWeaponCount
    {
        get; set;
    }

    public PlayerTalentItemSaveFileDataClass StartAdditionalItemCount
    {
        get; set;
    }

    /// <summary>
    /// Like every reference-typed property here, this stays null until assigned.
    /// </summary>
    public PlayerTalentItemSaveFileDataClass TakeAdditionalWeaponCount
    {
        get; set;
    }
}
