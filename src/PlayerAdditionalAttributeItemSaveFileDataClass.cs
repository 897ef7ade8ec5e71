/*
 * Holds the saved state of an additional-attribute item before it is picked up. The class is
 * serializable, and its private fields carry SerializeField so Unity's serializer writes them. The
 * name, icon resource path and description are fixed by the constructor through private setters.
 * The check flag, appear flag and check index stay writable through public properties.
 */
using UnityEngine;

/// <summary>
/// 附加属性道具存档数据类（拾取道具前的状态数据）
/// </summary>
[System.Serializable]
public class PlayerAdditionalAttributeItemSaveFileDataClass
{
    [SerializeField]
    private bool isAttributeItemCheck = false;
    [SerializeField]
    private bool isAttributeItemAppear = false;
    [SerializeField]
    private int checkIndex = -1;
    [SerializeField]
    private string attributeItemName = string.Empty;
    [SerializeField]
    private string attributeItemIconResourcePath = string.Empty;
    [SerializeField]
    private string attributeItemDescription = string.Empty;

    /// <summary>
    /// Only the three text values are set here. The two flags start false and CheckIndex starts at
    /// -1 until a caller changes them.
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass(string AttributeItemName, string AttributeItemIconResourcePath, string AttributeItemDescription)
    {
        this.AttributeItemName = AttributeItemName;
        this.AttributeItemIconResourcePath = AttributeItemIconResourcePath;
        this.AttributeItemDescription = AttributeItemDescription;
    }

    public bool IsAttributeItemCheck
    {
        get => isAttributeItemCheck;
        set => isAttributeItemCheck = value;
    }
    public bool IsAttributeItemAppear
    {
        get => isAttributeItemAppear;
        set => isAttributeItemAppear = value;
    }
    public int CheckIndex
    {
        get => checkIndex;
        set => checkIndex = value;
    }
    public string AttributeItemName
    {
        get => attributeItemName;
        private set { attributeItemName = value; }
    }
    public string AttributeItemIconResourcePath
    {
        get => attributeItemIconResourcePath;
        private set { attributeItemIconResourcePath = value; }
    }
    public string AttributeItemDescription
    {
        get => attributeItemDescription;
        private set { attributeItemDescription = value; }
    }
}
