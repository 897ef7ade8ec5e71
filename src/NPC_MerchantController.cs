/*
 * Runs a stationary merchant NPC that keeps turning to face the player and shows a dialogue panel
 * above itself. Start looks up the child Animator and the two hand anchors, then asks the UI
 * manager to open the merchant dialogue panel. Each Update takes the side the player is on, writes
 * it to the animator's Direction parameter and turns the model to match. When that side changes,
 * ChangeWeaponHand swaps whatever is held between the left and right anchors. The interaction
 * members satisfy the interface, but the key handlers do nothing, and AllowInteractive and
 * NeedGetKey are fixed at false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC(商人)控制器类
/// </summary>
public class NPC_MerchantController : ObjectController, ToolExpand.IInteractiveItemController
{
    private Animator animator;
    private Transform leftHandPoint;
    private Transform rightHandPoint;
    /// <summary>
    /// Starts at 0, so the first Update that sees a player always reads as a change and runs
    /// ChangeWeaponHand once.
    /// </summary>
    private float lastDirection;
    private Queue<string> dialogueTextQueue;

    /// <summary>
    /// 附属变换
    /// </summary>
    public Transform AttachedTransform => this ? transform : null;

    /// <summary>
    /// 是否需要按键
    /// </summary>
    public bool NeedGetKey => false;

    /// <summary>
    /// 允许交互
    /// </summary>
    public bool AllowInteractive => false;

    /// <summary>
    /// 正在交互
    /// </summary>
    public bool IsInteractiveing { get; set; }

    /// <summary>
    /// 开始执行一次
    /// </summary>
    private void Start()
    {
        animator = transform.GetChildComponent<Animator>();
        leftHandPoint = transform.FindTransformByTag("WeaponTake_LeftHand");
        rightHandPoint = transform.FindTransformByTag("WeaponTake_RightHand");

        // The callback gets the panel controller, or a destroyed or null one if loading fails. The
        // dialogue is anchored 6 units above the NPC with 2.5 as the timing argument.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_NPCDialoguePanelController>(transform, "Prefabs/UI/UI_NPCDialogue_MerchantPanel", true, CanvasUILayerEnum.中间层, null, uic =>
        {
            if (!uic) return;
            uic.InitNPCDialoguePanel(transform.position + Vector3.up * 6, dialogueTextQueue, 2.5f, null);
        });
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // Without a live player there is nothing to face, so rotation and hand swapping pause.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance ||
            !BaseSingleManage<PlayerManage>.Instance.PlayerControl)
            return;
        PlayerController playerController = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        if (!animator)
        {
            // The Animator is looked up again each frame until one is found, in case it was not
            // present when Start ran.
            animator = transform.GetChildComponent<Animator>();
        }
        if (animator)
        {
            // The player offset is flattened to 2D, so z plays no part. A player ahead along
            // transform.right, or exactly level with the NPC, gives 1; a player behind gives -1.
            float flipX = Vector3.Dot(transform.right, (Vector2)playerController.transform.position - (Vector2)transform.position) >= 0 ? 1 : -1;
            animator.SetFloat("Direction", flipX);
            // 1 yields a Y rotation of -90 and -1 yields +90, so the model faces the player.
            animator.transform.rotation = Quaternion.Euler(0, -90 * flipX, 0);
            if (flipX != lastDirection)
            {
                lastDirection = flipX;

                ChangeWeaponHand();
            }
        }
    }

    /// <summary>
    /// 改变武器手持
    /// </summary>
    private void ChangeWeaponHand()
    {
        // Hand swapping needs both anchors and the animator; if any is missing the held items stay
        // where they are.
        if (!leftHandPoint || !rightHandPoint || !animator)
            return;

        Transform currentHandPoint = null;
        Transform reservedHandPoint = null;
        // Direction 1 moves the left anchor's items to the right anchor, and -1 the reverse.
        // Either way the two anchors end up with their contents exchanged.
        if (animator.GetFloat("Direction") > 0)
        {
            currentHandPoint = leftHandPoint;
            reservedHandPoint = rightHandPoint;
        }
        else
        {
            currentHandPoint = rightHandPoint;
            reservedHandPoint = leftHandPoint;
        }

        // The reserved hand's children are copied first, because the next loop adds the current
        // hand's children to it. Without this copy those items would be moved straight back.
        List<Transform> tempReservedHandPointChildList = new List<Transform>();
        for (int i = 0; i < reservedHandPoint.childCount; i++)
        {
            tempReservedHandPointChildList.Add(reservedHandPoint.GetChild(i));
        }

        // Index 0 is always read because each SetParent removes that child from the current
        // anchor. The loop ends once the anchor is empty.
        while (currentHandPoint.childCount > 0)
        {
            Transform currentObject = currentHandPoint.GetChild(0);
            currentObject.SetParent(reservedHandPoint);
            // Local position, rotation and scale are reset so the item sits exactly on its new
            // anchor.
            currentObject.localPosition = Vector3.zero;
            currentObject.localRotation = Quaternion.identity;
            currentObject.localScale = Vector3.one;
        }
        while (tempReservedHandPointChildList.Count > 0)
        {
            Transform currentObject = tempReservedHandPointChildList[0];
            currentObject.SetParent(currentHandPoint);
            currentObject.localPosition = Vector3.zero;
            currentObject.localRotation = Quaternion.identity;
            currentObject.localScale = Vector3.one;
            tempReservedHandPointChildList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 交互获取键位_按下
    /// </summary>
    /// <param name="playerController">玩家控制器</param>
    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (IsInteractiveing) return;
    }

    /// <summary>
    /// 交互获取键位_长按
    /// </summary>
    /// <param name="playerController">玩家控制器</param>
    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }

    /// <summary>
    /// 交互获取键位_抬起
    /// </summary>
    /// <param name="playerController">玩家控制器</param>
    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {

    }

    /// <summary>
    /// 显示可交互物品UI
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void ShowInteractiveUI(bool isShow)
    {
        // Because AllowInteractive and NeedGetKey are both false, the show flag is false even when
        // isShow is true. A destroyed NPC passes negative infinity as the position.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false,
            AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity);
    }
}
