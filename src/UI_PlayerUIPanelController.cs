/*
 * Finds and serves the parts of the player's heads-up panel. A PC-specific child panel named
 * "UIPanel_PC" is found and activated on first need, then cached in UIPanel. Each private lookup
 * property finds a named RectTransform, or the key controller under it, below that panel on every
 * read. InitPlayerUIPanel is the entry point: it binds the HP display to this controller's
 * characterController and brings the panel to the front. Callers ask for the icon slots of worn
 * weapons, items and weapon bags as lists of "IconPanel" transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//UI玩家UI面板控制器类
public class UI_PlayerUIPanelController : UIController
{
    /// <summary>
    /// Cached PC-platform child panel. It stays null until InitUIPanel finds a child named
    /// "UIPanel_PC", and the lookups below retry that initialisation while it is null.
    /// </summary>
    private UIController UIPanel;//UI面板

    //获取按下恢复HP按键
    public bool GetKeyDown_RecoveryHP
    {
        get
        {
            return false;
        }
    }
    //获取按住恢复HP按键
    public bool GetKey_RecoveryHP
    {
        get
        {
            return false;
        }
    }
    //获取抬起恢复HP按键
    public bool GetKeyUP_RecoveryHP
    {
        get
        {
            return false;
        }
    }
    //获取按下武器A按键
    public bool GetKeyDown_WeaponA
    {
        get
        {
            return false;
        }
    }
    //获取按住武器A按键
    public bool GetKey_WeaponA
    {
        get
        {
            return false;
        }
    }
    //获取抬起武器A按键
    public bool GetKeyUP_WeaponA
    {
        get
        {
            return false;
        }
    }
    //获取按下武器B按键
    public bool GetKeyDown_WeaponB
    {
        get
        {
            return false;
        }
    }
    //获取按住武器B按键
    public bool GetKey_WeaponB
    {
        get
        {
            return false;
        }
    }
    //获取抬起武器B按键
    public bool GetKeyUP_WeaponB
    {
        get
        {
            return false;
        }
    }
    //获取按下道具A按键
    public bool GetKeyDown_ItemA
    {
        get
        {
            return false;
        }
    }
    //获取按住道具A按键
    public bool GetKey_ItemA
    {
        get
        {
            return false;
        }
    }
    //获取抬起道具A按键
    public bool GetKeyUP_ItemA
    {
        get
        {
            return false;
        }
    }
    //获取按下道具B按键
    public bool GetKeyDown_ItemB
    {
        get
        {
            return false;
        }
    }
    //获取按住道具B按键
    public bool GetKey_ItemB
    {
        get
        {
            return false;
        }
    }
    //获取抬起道具B按键
    public bool GetKeyUP_ItemB
    {
        get
        {
            return false;
        }
    }
    //获取按下闪避按键
    public bool GetKeyDown_Dodge
    {
        get
        {
            return false;
        }
    }
    //获取按住闪避按键
    public bool GetKey_Dodge
    {
        get
        {
            return false;
        }
    }
    //获取抬起闪避按键
    public bool GetKeyUP_Dodge
    {
        get
        {
            return false;
        }
    }
    //获取按下跳跃按键
    public bool GetKeyDown_Jump
    {
        get
        {
            return false;
        }
    }
    //获取按住跳跃按键
    public bool GetKey_Jump
    {
        get
        {
            return false;
        }
    }
    //获取抬起跳跃按键
    public bool GetKeyUP_Jump
    {
        get
        {
            return false;
        }
    }
    //获取按下交互检查按键
    public bool GetKeyDown_Interactive
    {
        get
        {
            return false;
        }
    }
    //获取按住交互检查按键
    public bool GetKey_Interactive
    {
        get
        {
            return false;
        }
    }
    //获取抬起交互检查按键
    public bool GetKeyUP_Interactive
    {
        get
        {
            return false;
        }
    }
    //玩家控制_闪避
    private UI_PlayerGetKeyController playerControl_Dodge
    {
        get
        {
            // Rebuilt on every read: the slot is found by name, then its children are searched for
            // the key controller. Nothing is cached.
            return GetPlayerWearItemGetKeyController("UI_PlayerControl_Dodge");
        }
    }
    //玩家控制_跳跃
    private UI_PlayerGetKeyController playerControl_Jump
    {
        get
        {
            return GetPlayerWearItemGetKeyController("UI_PlayerControl_Jump");
        }
    }
    //玩家控制_交互检查
    private UI_PlayerGetKeyController playerControl_Interactive
    {
        get
        {
            return GetPlayerWearItemGetKeyController("UI_PlayerControl_Interactive");
        }
    }

    //玩家穿戴物品_武器A
    private UI_PlayerGetKeyController playerWearItem_WeaponA
    {
        get
        {
            return GetPlayerWearItemGetKeyController("UI_PlayerWearItem_WeaponA");
        }
    }
    //玩家穿戴物品_武器B
    private UI_PlayerGetKeyController playerWearItem_WeaponB
    {
        get
        {
            return GetPlayerWearItemGetKeyController("UI_PlayerWearItem_WeaponB");
        }
    }
    //玩家穿戴物品_道具A
    private UI_PlayerGetKeyController playerWearItem_ItemA
    {
        get
        {
            return GetPlayerWearItemGetKeyController("UI_PlayerWearItem_ItemA");
        }
    }
    //玩家穿戴物品_道具B
    private UI_PlayerGetKeyController playerWearItem_ItemB
    {
        get
        {
            return GetPlayerWearItemGetKeyController("UI_PlayerWearItem_ItemB");
        }
    }

    //矩形变换_武器A
    private RectTransform rectTransform_WeaponA
    {
        get
        {
            // Nothing is cached, so each read repeats the name lookup under UIPanel. In
            // GetPlayerWearItemIconPanel, the null check and the later use are two separate
            // searches.
            return GetUIPanelRectTransform("UI_PlayerWearItem_WeaponA");
        }
    }
    //矩形变换_武器B
    private RectTransform rectTransform_WeaponB
    {
        get
        {
            return GetUIPanelRectTransform("UI_PlayerWearItem_WeaponB");
        }
    }
    //矩形变换_道具A
    private RectTransform rectTransform_ItemA
    {
        get
        {
            return GetUIPanelRectTransform("UI_PlayerWearItem_ItemA");
        }
    }
    //矩形变换_道具B
    private RectTransform rectTransform_ItemB
    {
        get
        {
            return GetUIPanelRectTransform("UI_PlayerWearItem_ItemB");
        }
    }
    //矩形变换_武器背包A
    private RectTransform rectTransform_WeaponBagA
    {
        get
        {
            return GetUIPanelRectTransform("UI_PlayerWearItem_WeaponBagA");
        }
    }
    //矩形变换_武器背包B
    private RectTransform rectTransform_WeaponBagB
    {
        get
        {
            return GetUIPanelRectTransform("UI_PlayerWearItem_WeaponBagB");
        }
    }

    //UI面板初始化
    protected override void Awake()
    {
    }
    //使能启用
    protected override void OnEnable()
    {
    }
    //获取玩家穿戴物品获取按键控制器
    private UI_PlayerGetKeyController GetPlayerWearItemGetKeyController(string transformName)
    {
        // Finds the named slot through GetUIPanelRectTransform, then looks for a
        // UI_PlayerGetKeyController among that slot's children rather than on the slot itself.
        return GetUIPanelRectTransform(transformName).GetChildComponent<UI_PlayerGetKeyController>();
    }
    //获取UI面板矩形变换
    private RectTransform GetUIPanelRectTransform(string transformName)
    {
        // A null or empty name returns null before any panel initialisation is attempted.
        if (string.IsNullOrEmpty(transformName))
        {
            return null;
        }
        // The panel is set up on first use: the first lookup triggers InitUIPanel, and later
        // lookups reuse the cached panel.
        if (!UIPanel)
        {
            InitUIPanel();
        }
        // InitUIPanel leaves UIPanel unset when no "UIPanel_PC" child exists, so callers receive
        // null instead of a search result.
        if (!UIPanel)
        {
            return null;
        }
        // The search starts from the PC panel, not from this controller.
        return UIPanel.GetChildControl<RectTransform>(transformName);
    }

    //初始化UI面板
    private void InitUIPanel()
    {
        //初始化PC平台面板
        UIController tempUIController = this.GetChildControl<UIController>("UIPanel_PC");
        // When the child is missing, nothing changes and any panel cached earlier is kept. When it
        // is found, it is activated before being cached, so later lookups work on an active panel.
        if (tempUIController)
        {
            tempUIController.gameObject.SetActive(true);
            UIPanel = tempUIController;
        }
    }

    //初始化玩家UI面板
    public void InitPlayerUIPanel()
    {
        // Called unconditionally here, so the PC panel is looked up and activated again even if it
        // was already cached.
        InitUIPanel();
        if (!UIPanel)
        {
            return;
        }
        // The HP widget is first bound to this controller's characterController and then refreshed
        // from it. If no widget named "UI_PlayerHP" exists, both steps are skipped but the panel
        // is still shown.
        UI_HPController UI_HP = UIPanel.GetChildControl<UI_HPController>("UI_PlayerHP");
        if (UI_HP)
        {
            UI_HP.SetCharacterController(this.characterController);
            UI_HP.UpdataHPStrengthenData(this.characterController);
        }
        // Moving this transform to the end of its parent's children makes Unity UI draw it above
        // its siblings, before the panel is shown.
        this.transform.SetAsLastSibling();
        ShowHidePanel(true);
    }

    //获取玩家恢复HP物品
    public UI_PlayerGetKeyController GetPlayerRecoveryHPItem
    {
        get
        {
            // Same on-demand setup as GetUIPanelRectTransform, but the recovery item's key
            // controller is looked up directly under the PC panel, not through a slot transform.
            if (!UIPanel)
            {
                InitUIPanel();
            }
            if (!UIPanel)
            {
                return null;
            }
            return UIPanel.GetChildControl<UI_PlayerGetKeyController>("UI_PlayerRecoveryHPItem");
        }
    }

    //获取玩家穿戴物品图标面板
    public List<Transform> GetPlayerWearItemIconPanel(ItemTypeEnum wearItemTypeEnum)
    {
        // Stays null for any item type other than the two handled cases, so callers must handle a
        // null list as well as an empty one.
        List<Transform> iconPanelList = null;
        switch (wearItemTypeEnum)
        {
            // Slots are added in A-then-B order and a missing slot is skipped, so the list holds
            // zero, one or two entries.
            case ItemTypeEnum.武器:
                iconPanelList = new List<Transform>();
                if (rectTransform_WeaponA)
                {
                    iconPanelList.Add(rectTransform_WeaponA.FindTransformByName("IconPanel"));//图标面板
                }
                if (rectTransform_WeaponB)
                {
                    iconPanelList.Add(rectTransform_WeaponB.FindTransformByName("IconPanel"));//图标面板
                }
                break;
            // Same pattern for the two item slots: ItemA first, then ItemB.
            case ItemTypeEnum.道具:
                iconPanelList = new List<Transform>();
                if (rectTransform_ItemA)
                {
                    iconPanelList.Add(rectTransform_ItemA.FindTransformByName("IconPanel"));//图标面板
                }
                if (rectTransform_ItemB)
                {
                    iconPanelList.Add(rectTransform_ItemB.FindTransformByName("IconPanel"));//图标面板
                }
                break;
        }
        return iconPanelList;
    }

    //玩家穿戴武器背包图标面板
    public List<Transform> GetPlayerWeaponBagIconPanel(int weaponBagCount)
    {
        // A count below 1 returns null, 1 yields bag A only, and 2 or more yields A then B. For
        // example, a count of 3 still gives two entries.
        List<Transform> iconPanelList = null;
        if (weaponBagCount >= 1)
        {
            iconPanelList = new List<Transform>();
            if (rectTransform_WeaponBagA)
            {
                // The bag slot is activated as it is handed out; this method never deactivates it.
                rectTransform_WeaponBagA.gameObject.SetActive(true);
                iconPanelList.Add(rectTransform_WeaponBagA.FindTransformByName("IconPanel"));
            }
        }
        // This branch only runs with a non-null list, because any count of 2 or more also passed
        // the first check.
        if (weaponBagCount >= 2)
        {
            if (rectTransform_WeaponBagB)
            {
                rectTransform_WeaponBagB.gameObject.SetActive(true);
                iconPanelList.Add(rectTransform_WeaponBagB.FindTransformByName("IconPanel"));
            }
        }
        return iconPanelList;
    }

    //获取玩家虚拟轴方向
    public Vector2 GetPlayerVirtualAxisDirection
    {
        get
        {
            return Vector2.zero;
        }
    }
}
