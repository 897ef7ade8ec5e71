/*
 * Moves the player to TelePortPoint on a key press. It uses PlayerController.Teleport when
 * IsFromBossFight is set and GameManage.TeleportPlayer otherwise. IsInteractiveing blocks further
 * presses until the teleport's completion callback clears it.
 */
using static ToolExpand;
using UnityEngine;

public class OneWayTeleportInteractiveController : MonoBehaviour, IInteractiveItemController
{
    public bool AllowInteractive { get; private set; } = true;

    public bool IsFromBossFight;
    public Transform TelePortPoint;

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

    public bool NeedGetKey { get { return true; } }

    public bool IsInteractiveing { get; set; }

    public void InteractiveGetKey(PlayerController playerController = null)
    {
    }

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (IsInteractiveing)
        {
            return;
        }

        // A missing destination or player returns before the flag is set, so the point stays
        // usable.
        if (!TelePortPoint || !playerController)
        {
            return;
        }

        IsInteractiveing = true;
        // The busy flag is set before either teleport starts; only the completion callback passed
        // to the teleport clears it.
        if (IsFromBossFight)
        {
            if (!playerController)
            {
                IsInteractiveing = false;
                return;
            }
            playerController.Teleport(TelePortPoint.position, () =>
            {
                IsInteractiveing = false;
            });
            return;
        }

        BaseSingleManage<GameManage>.Instance.TeleportPlayer(TelePortPoint.position, ()=>
        {
            IsInteractiveing = false;
        });
    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
    }

    public void ShowInteractiveUI(bool isShow)
    {
        // AllowInteractive never changes here, so the prompt depends only on the busy flag and
        // whether the component still exists.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "使用");
    }
}
