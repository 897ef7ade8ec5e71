/*
 * Opens the book panel when the player presses the interact key on this object, and shows the
 * reading prompt above it while the player is near. Only the key-down handler does anything; the
 * held and key-up handlers are empty.
 */
using UnityEngine;

/// <summary>
/// 书籍面板互动控制脚本
/// </summary>
public class BookPanelInteractiveController : MonoBehaviour, ToolExpand.IInteractiveItemController
{
    /// <summary>
    /// 需要拾取按键标志
    /// </summary>
    public bool NeedGetKey { get; private set; } = true;
    /// <summary>
    /// 允许交互标志
    /// </summary>
    public bool AllowInteractive { get; private set; } = true;
    /// <summary>
    /// 绑定Transform变量
    /// </summary>
    public Transform AttachedTransform
    {
        get
        {
            // Unity's overloaded null check is true once this component is destroyed, so callers
            // get null instead of a destroyed Transform.
            if (!this)
            {
                return null;
            }
            return transform;
        }
    }
    /// <summary>
    /// 是否互动中
    /// </summary>
    public bool IsInteractiveing { get; set; }
    /// <summary>
    /// 互动拾取按键
    /// </summary>
    /// <param name="playerController">玩家控制脚本</param>
    public void InteractiveGetKey(PlayerController playerController = null) { }
    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // NeedGetKey starts true and has a private setter, so the panel opens on every key press
        // unless this class changes it.
        if (!NeedGetKey)
        {
            return;
        }
        // 显示书籍面板
        BaseSingleManage<GameManage>.Instance.ShowBookPanel();
    }

    /// <summary>
    /// 互动拾取按键抬起
    /// </summary>
    /// <param name="playerController">玩家控制脚本</param>
    public void InteractiveGetKeyUp(PlayerController playerController = null) { }

    /// <summary>
    /// 显示可互动UI
    /// </summary>
    /// <param name="isShow">是否允许互动</param>
    public void ShowInteractiveUI(bool isShow)
    {
        // The prompt shows only when asked to and interaction is allowed, not already running, and
        // needs a key. A destroyed object hides it and gets negative infinity as its position.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "阅读");
    }
}
