/*
 * A healing point that, on a key press, asks the player controller to restore all HP and HP items,
 * then shows a green or red tip with the result. A successful heal sets IsInteractiveing, which
 * this class never clears, so the point heals once. A refusal leaves it reusable.
 */
using UnityEngine;

public class RecoveryHPInteractiveController : MonoBehaviour, ToolExpand.IInteractiveItemController
{
    public bool NeedGetKey { get; private set; } = true;
    public bool AllowInteractive { get; private set; } = true;

    public Transform AttachedTransform
    {
        get
        {
            if (!this)
            {
                return null;
            }
            return transform;
        }
    }

    public bool IsInteractiveing { get; set; }

    public void InteractiveGetKey(PlayerController playerController = null)
    {
    }

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // Presses without a player controller are ignored, as is every press after a successful
        // heal.
        if (!NeedGetKey || !playerController || IsInteractiveing)
        {
            return;
        }

        bool result = playerController.RecoveryAllHPAndRecoveryHPItem();
        IsInteractiveing = result;
        string str = result ? "已恢复全部生命值及恢复HP道具" : "暂时不需要";
        Color color = result ? Color.green : Color.red;
        ToolExpand.ShowTipsTextUI(transform.position + Vector3.up * 5, str, color);
    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
    }

    public void ShowInteractiveUI(bool isShow)
    {
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "恢复完全状态");
    }
}
