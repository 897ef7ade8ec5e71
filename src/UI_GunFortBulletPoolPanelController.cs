/*
 * Shows a row of bullet markers that follows a world object on screen. InitGunFortBulletPoolPanel
 * stores the object and adds pooled marker children until there are at least bulletCount. It also
 * sets the row's alignment from the object's rotation and shows the first bulletCount markers.
 * UpdateBulletCount later changes how many markers show. Each frame, Update places the panel just
 * below the object and hides it once the object is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GunFortBulletPoolPanelController : UIController
{
    private Transform appendTransform;

    protected override void Update()
    {
        // A null target, including a destroyed one, hides the panel; appendTransform is set only
        // by InitGunFortBulletPoolPanel.
        if (appendTransform == null)
        {
            ShowHidePanel(false);
            return;
        }

        // Converts the point to screen space with the canvas camera, then subtracts the canvas
        // size scaled by anchorMax, because anchoredPosition is measured from the anchor. For
        // example, a 1920x1080 canvas with anchors at 0.5 and a screen point of (1000, 600) gives
        // (40, 60).
        var rectTransform = transform as RectTransform;
        var canvasRectTransform = BaseSingleManage<UIManage>.Instance.Canvas.rect;
        var WorldToScreenPointValue = BaseSingleManage<UIManage>.Instance.CanvasWorldCamera.WorldToScreenPoint(CalculateScreenPosition());
        rectTransform.anchoredPosition = WorldToScreenPointValue - new Vector3(canvasRectTransform.width * rectTransform.anchorMax.x, canvasRectTransform.height * rectTransform.anchorMax.y);
    }

    public override Vector3 CalculateScreenPosition()
    {
        if (appendTransform != null)
        {
            // A point a quarter unit below the target, or negative infinity when there is no
            // target.
            return appendTransform.position + Vector3.down * 0.25f;
        }
        else
        {
            return Vector3.negativeInfinity;
        }
    }

    /// <summary>
    /// 初始化炮台子弹池面板
    /// </summary>
    public void InitGunFortBulletPoolPanel(Transform appendTransform, int bulletCount)
    {
        this.appendTransform = appendTransform;

        var baseRectTransform = transform.GetComponent<RectTransform>();
        // Only adds markers. Extra children left from a larger earlier count are kept and simply
        // hidden by UpdateBulletCount.
        if (transform.childCount < bulletCount)
        {
            int count = bulletCount - transform.childCount;
            for (int i = 0; i < count; i++)
            {
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_PlayerWearItemUseCountItem", Vector3.negativeInfinity, (go) =>
                {
                    if (go == null)
                    {
                        return;
                    }
                    go.transform.SetParent(transform);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;

                    var rectTransform = go.GetComponent<RectTransform>();
                    if (rectTransform != null)
                    {
                        // Each new marker gets an equal share of the panel width; for example, 200
                        // wide with 8 bullets gives 25. Markers already present keep their width.
                        float width = baseRectTransform.rect.width / bulletCount;
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    }

                    go.SetActive(true);
                }, false);
            }
        }

        //根据转换方向重新设置枪械的备用子弹数量增加方向
        var horizontalLayoutGroup1 = transform.GetComponent<HorizontalLayoutGroup>();
        if (horizontalLayoutGroup1 != null)
        {
            // An identity rotation aligns the markers to the left; any other rotation aligns them
            // to the right.
            horizontalLayoutGroup1.childAlignment = appendTransform != null && appendTransform.rotation == Quaternion.identity ? TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
        }

        UpdateBulletCount(bulletCount);
    }
    /// <summary>
    /// Shows the first currentBulletCount children and hides the rest. For example, 8 children and
    /// a count of 3 shows children 0 to 2, and zero or less hides all of them.
    /// </summary>
    public void UpdateBulletCount(int currentBulletCount)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < currentBulletCount);
        }
    }
}
