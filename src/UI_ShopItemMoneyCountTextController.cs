/*
 * Shows a shop item's price under the item on screen, red when the player cannot afford it and
 * yellow otherwise. The money-changed event registered in Awake and InitMoneyCountText both
 * refresh the text; Update repositions the label every frame and hides it when the item is gone,
 * inactive or free.
 */
using UnityEngine;
using UnityEngine.UI;
using static ToolExpand;


public class UI_ShopItemMoneyCountTextController : UIController {
    private Text moneyCount_Text;
    private ItemController shopItem;


    protected override void OnEnable () { }
    protected override void Awake () {
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.玩家金钱数目变化, UpdateMoneyCount);
    }
    protected override void Start () {
        moneyCount_Text = GetChildControl<Text>("MoneyCount_Text");
        UpdateMoneyCount();
    }
    protected override void Update () {
        RectTransform thisTransform = transform as RectTransform;
        Rect canvasRect = BaseSingleManage<UIManage>.Instance.Canvas.rect;
        if (!shopItem) {
            ShowHidePanel(false);
            return;
        }
        // The point 1.5 units below the item is projected to screen pixels, then offset by the
        // canvas size scaled by anchorMax; with anchorMax (0.5, 0.5) on a 1920x1080 canvas, screen
        // point (960, 540) maps to anchored (0, 0).
        Vector3 movePosition = BaseSingleManage<UIManage>.Instance.CanvasWorldCamera.WorldToScreenPoint(shopItem.transform.position - Vector3.up * 1.5f);
        thisTransform.anchoredPosition = movePosition - new Vector3(canvasRect.width * thisTransform.anchorMax.x, canvasRect.height * thisTransform.anchorMax.y);
        ShowHidePanel(shopItem && shopItem.gameObject.activeSelf && shopItem.costMoney > 0);
    }

    public void InitMoneyCountText (ItemController shopItem) {
        this.shopItem = shopItem;
        UpdateMoneyCount();
    }

    private void UpdateMoneyCount () {
        // A missing text, item, player or player data, or a dead player, leaves the previous text
        // unchanged.
        if (!moneyCount_Text || !shopItem || !BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || BaseSingleManage<PlayerManage>.Instance.PlayerControl.IsDeath || BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
            return;
        }
        float playerMoneyCount = BaseSingleManage<PlayerManage>.Instance.PlayerData.MoneyCount;
        Color moneyCountColor = Color.yellow;
        TextAnchor textAnchor = TextAnchor.MiddleCenter;
        moneyCount_Text.text = shopItem.costMoney.ToString();
        if (playerMoneyCount < shopItem.costMoney) {
            moneyCountColor = Color.red;
        }
        moneyCount_Text.alignment = textAnchor;
        moneyCount_Text.color = moneyCountColor;
        ShowHidePanel(shopItem.costMoney > 0);
    }
}
