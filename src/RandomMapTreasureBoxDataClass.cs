/*
 * Serializable state of one treasure box on the generated map: its type, position, a usable flag,
 * the attribute items it holds and an integer count limit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class RandomMapTreasureBoxDataClass
{
    [SerializeField]
    private TreasureBoxTypeEnum treasureBoxType;
    public TreasureBoxTypeEnum TreasureBoxType { get { return this.treasureBoxType; } set { this.treasureBoxType = value; } }

    [SerializeField]
    private Vector3 treasureBoxPosition;
    public Vector3 TreasureBoxPosition { get { return this.treasureBoxPosition; } set { this.treasureBoxPosition = value; } }

    /// <summary>
    /// Field initializers give new boxes IsAllowUse true and AllowRandomCount -1 instead of the
    /// type defaults false and 0.
    /// </summary>
    [SerializeField]
    private bool isAllowUse = true;
    public bool IsAllowUse { get { return this.isAllowUse; } set { this.isAllowUse = value; } }

    [SerializeField]
    private List<PlayerAdditionalAttributeItemSaveFileDataClass> playerAdditionalAttributeItemList;
    public List<PlayerAdditionalAttributeItemSaveFileDataClass> PlayerAdditionalAttributeItemList { get { return this.playerAdditionalAttributeItemList; } set { this.playerAdditionalAttributeItemList = value; } }

    [SerializeField]
    private int allowRandomCount = -1;
    public int AllowRandomCount { get { return this.allowRandomCount; } set { this.allowRandomCount = value; } }
}
