/*
 * Drives the scene-transition curtain: a top mask and a bottom mask slide vertically toward a
 * target fraction of the screen height, while an optional loading panel with title, description
 * and progress bar fades in or out. The constructor creates the mask panel through UIManage and
 * subscribes to the three scene-loading events, whose handlers only set the progress bar fill.
 * ShowHideMaskPanel is the public entry point. It places the masks at the start fraction, then
 * eases them toward the target through a named TimeExpand countdown, whose stop check compares
 * positions before the callback runs.
 */
using DG.Tweening;
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary> 类功能:加载场景遮罩面板管理类 </summary>
public class UI_LoadingMaskPanelManage : BaseSingleManage<UI_LoadingMaskPanelManage>
{
    private UIController loadingMaskPanel;
    private RectTransform loadingPanelTransform;
    private RectTransform maskPanel_Top;
    private RectTransform maskPanel_Bottom;
    private Text loadingText;
    private Text loadingTitle_Text;
    private Text loadingDescription_Text;
    private Image image_LoadingProgressBar;

    /// <summary>
    /// Runs when the singleton is built: the mask panel is created hidden, its children are looked
    /// up, and the loading-event listeners are registered here.
    /// </summary>
    public UI_LoadingMaskPanelManage()
    {
        loadingMaskPanel = UIManage.Instance.ShowHidePanel<UIController>(UIManage.Instance.Canvas, "Prefabs/UI/UI_LoadingMaskPanel", false, CanvasUILayerEnum.顶层, null, false);
        loadingPanelTransform = loadingMaskPanel.GetChildControl<RectTransform>("LoadingPanel");
        loadingText = loadingMaskPanel.GetChildControl<Text>("LoadingText");
        maskPanel_Top = loadingMaskPanel.GetChildControl<RectTransform>("TopMaskPanel");
        maskPanel_Bottom = loadingMaskPanel.GetChildControl<RectTransform>("BottomMaskPanel");
        loadingTitle_Text = loadingMaskPanel.GetChildControl<Text>("LoadingTitle_Text");
        loadingDescription_Text = loadingMaskPanel.GetChildControl<Text>("LoadingDescription_Text");
        image_LoadingProgressBar = loadingMaskPanel.GetChildControl<Image>("Image_LoadingProgressBar");
        EventCenterManage.Instance.AddEventListener(EventEnum.场景加载开始, LoadingStart);
        EventCenterManage.Instance.AddEventListener<float>(EventEnum.场景加载, UpdateLoadingUI);
        EventCenterManage.Instance.AddEventListener(EventEnum.场景加载完成, LoadingEnd);
    }

    /// <summary>
    /// 显示场景加载
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowHideLoading(bool isShow, bool isImmediately, string loadingTitle = "", string loadingDescription = "")
    {
        if (loadingPanelTransform)
        {
            CanvasGroup mainCanvasGroup = loadingPanelTransform.GetChildComponent<CanvasGroup>();
            // Loading counts as visible while the top mask's rounded y is at or below 40% of the
            // screen height. Example: on a 1080-pixel screen the limit is 432.
            bool canShowLoading = Mathf.RoundToInt(maskPanel_Top.anchoredPosition.y) <= 0.4f * Screen.height;
            if (isShow)
            {
                loadingPanelTransform.gameObject.SetActive(true);
                // Clears the progress bar each time the loading panel is shown.
                LoadingStart();
                if (mainCanvasGroup)
                {//如果进行淡入淡出
                    mainCanvasGroup.DOFade(1, 0.35f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        mainCanvasGroup.alpha = 1f;
                    });
                }
            }
            else
            {
                // Fades out only while the top mask is at or below the 40% line; above it the
                // panel is switched off at once, without a fade.
                if (canShowLoading)
                {
                    if (mainCanvasGroup)
                    {
                        mainCanvasGroup.DOFade(0, 0.35f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            mainCanvasGroup.alpha = 0;
                            loadingPanelTransform.gameObject.SetActive(false);
                        });
                    }
                }
                else
                {
                    loadingPanelTransform.gameObject.SetActive(false);
                }
            }
            // Title and description are written only when showing, so hiding leaves the previous
            // text in place.
            if (isShow)
            {
                if (loadingTitle_Text)
                {
                    loadingTitle_Text.text = loadingTitle;
                }
                if (loadingDescription_Text)
                {
                    loadingDescription_Text.text = loadingDescription;
                }
            }
        }
    }

    /// <summary>
    /// 使用遮罩从当前屏幕中出现或消失
    /// </summary>
    /// <param name="from">开始位置(百分比)</param>
    /// <param name="to">结束位置(百分比)</param>
    /// <param name="callBack">移动结束执行的回调方法</param>
    /// <param name="allowShowLoading">是否允许显示加载页面</param>
    public void ShowHideMaskPanel(float from, float to, UnityAction callBack = null, bool isMoveAgain = true, bool allowShowLoading = false, string loadingTitle = "", string loadingDescription = "", float speed = 1)
    {
        if (!maskPanel_Top || !maskPanel_Bottom)
        {
            return;
        }
        // Hides the loading panel first, so each mask move starts without it and only the per-step
        // check below can bring it back.
        ShowHideLoading(false, true);
        // Example: to = 0.5 on a 1080-pixel screen gives a target of 540; the top mask heads to
        // +540 and the bottom mask to -540.
        float toHeight = to * Screen.height;
        // The move is skipped when the panel is already active and the top mask's rounded y
        // already equals the target; the callback still runs in that case.
        bool canMove = !loadingMaskPanel.gameObject.activeSelf || Mathf.RoundToInt(maskPanel_Top.anchoredPosition.y) != toHeight;
        loadingMaskPanel.transform.SetAsLastSibling();
        loadingMaskPanel.ShowHidePanel(true);
        // Appended to the caller's callback, so it runs after it: a target of 1 or more hides the
        // whole mask panel when the move ends.
        callBack += () =>
        {
            if (to >= 1)
            {//当移动至最后时，隐藏加载场景页面
                loadingMaskPanel.ShowHidePanel(false);
            }
        };
        if (canMove)
        {
            // Start positions scale each mask's own height by from, positive for the top mask and
            // negative for the bottom. Example: from 0 puts both at 0; from 1 puts the top at its
            // full height.
            float topMaskXPostion = from * maskPanel_Top.rect.height;
            float bottomMaskYPostion = from * -maskPanel_Bottom.rect.height;
            // With isMoveAgain false, a mask already nearer zero than the start position stays
            // where it is: the top keeps the smaller y and the bottom keeps the larger.
            if (!isMoveAgain)
            {
                topMaskXPostion = Mathf.Min(maskPanel_Top.anchoredPosition.y, topMaskXPostion);
                bottomMaskYPostion = Mathf.Max(maskPanel_Bottom.anchoredPosition.y, bottomMaskYPostion);
            }
            maskPanel_Top.anchoredPosition = new Vector2(maskPanel_Top.anchoredPosition.x, topMaskXPostion);
            maskPanel_Bottom.anchoredPosition = new Vector2(maskPanel_Bottom.anchoredPosition.x, bottomMaskYPostion);

            // A speed of zero or less leaves the masks at the start position and runs the callback
            // without animating.
            if (speed <= 0)
            {
                callBack?.Invoke();
                return;
            }
            // Stops a run started earlier under the same name before starting this one.
            TimeExpand.StopCountdownTiming(this, "ShowHideMaskPanel");
            TimeExpand.StartCountdownTiming(this, null, "ShowHideMaskPanel",
            0, -1,
            () =>
            {
                // Each step moves both masks 10% times speed of the remaining distance toward plus
                // or minus toHeight, so they slow down near the target. Example: speed 1, y 1000,
                // target 0 gives 900, then 810. Mathf.Lerp clamps t to 1, so a speed of 10 or more
                // reaches the target in one step.
                maskPanel_Top.anchoredPosition = new Vector2(maskPanel_Top.anchoredPosition.x, Mathf.Lerp(maskPanel_Top.anchoredPosition.y, toHeight, 0.1f * speed));
                maskPanel_Bottom.anchoredPosition = new Vector2(maskPanel_Bottom.anchoredPosition.x, Mathf.Lerp(maskPanel_Bottom.anchoredPosition.y, -toHeight, 0.1f * speed));

                // When allowed, the loading panel is shown or hidden on each step, depending on
                // whether the top mask is at or below the 40% line.
                if (allowShowLoading)
                {
                    ShowHideLoading(Mathf.RoundToInt(maskPanel_Top.anchoredPosition.y) <= 0.4f * Screen.height, false, loadingTitle, loadingDescription);
                }
            },
            () =>
            {
                callBack?.Invoke();
            },
            null,
            () =>
            {
                // Stop check on rounded positions: when closing (from > to) the run ends once
                // either mask reaches or passes its target; when opening, once either reaches or
                // passes it from the other side. Rounding lets the eased approach count as done
                // once it is within half a unit.
                int topMaskYPostion = Mathf.RoundToInt(maskPanel_Top.anchoredPosition.y);
                int bottomMaskYPostion = Mathf.RoundToInt(maskPanel_Bottom.anchoredPosition.y);
                if (from > to)
                {//现出Loading场景
                    return topMaskYPostion <= toHeight || bottomMaskYPostion >= -toHeight;
                }
                else
                {//隐藏Loading场景
                    return topMaskYPostion >= toHeight || bottomMaskYPostion <= -toHeight;
                }
            }, null, 0, TimeEnum.deltaTime);
        }
        else
        {
            callBack?.Invoke();
        }
    }

    #region 场景加载统一处理函数
    /// <summary>
    /// Progress handlers: start clears the fill, the progress event sets it, and end fills it
    /// completely.
    /// </summary>
    private void LoadingStart()
    {
        if (!image_LoadingProgressBar)
        {
            return;
        }
        image_LoadingProgressBar.fillAmount = 0;
    }
    private void LoadingEnd()
    {
        if (!image_LoadingProgressBar)
        {
            return;
        }
        image_LoadingProgressBar.fillAmount = 1;
    }
    /// <summary>
    /// The reported progress is used directly as fillAmount, which Image keeps within 0..1.
    /// </summary>
    private void UpdateLoadingUI(float progress)
    {
        if (!image_LoadingProgressBar)
        {
            return;
        }
        image_LoadingProgressBar.fillAmount = progress;
    }
}
#endregion
