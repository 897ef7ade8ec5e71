/*
 * NPC controller that plays two one-time scripted meetings and then acts as a crafting station.
 * Each frame Update rebuilds NeedGetKey from two saved GameManage flags and turns a child Animator
 * to face the player. While a meeting is still pending, it calls PlotDialogue when the player is
 * close and allowed to act. PlotDialogue sets the flags, disables player input, runs a mask
 * transition and opens a dialogue panel whose end callback gives the reward and turns input back
 * on. Once both flags are set, the player talks through InteractiveGetKeyDown instead, which opens
 * the unlock panel or a one-line notice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UnlockWearItemInteractiveController : MonoBehaviour, ToolExpand.IInteractiveItemController
{
    /// <summary>
    /// True only after both meetings are finished. The initial value holds until the first Update
    /// replaces it.
    /// </summary>
    public bool NeedGetKey { get; private set; } = true;

    public bool AllowInteractive { get; private set; } = true;

    private Animator animator;

    private Queue<string> dialogueTextQueue;

    /// <summary>
    /// 第二次见面的对话
    /// </summary>
    private static readonly string[] SecondMeetingDialogue = { "收集到的武器蓝图，可以选择使用水晶来铸造。", "来看看都需要打造哪些装备吧。" };

    public Transform AttachedTransform
    {
        get
        {
            // A destroyed Unity object compares false, so callers get null instead of a dead
            // Transform and must test for it.
            if (!this) return null;
            return transform;
        }
    }

    public bool IsInteractiveing
    {
        get; set;
    }

    private void Awake()
    {
        // Chosen at spawn from the saved flags; null when both meetings are done, so
        // PlotDialogue never replays text.
        dialogueTextQueue = BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueSecondNPC
            ? (BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueSecondNPC
                ? null
                : new Queue<string>(SecondMeetingDialogue))
            : new Queue<string>(new List<string>()
        {
        "你好，我叫莉莉。",
        "很高兴你能加入到我们队伍当中。",
        "我们拥有着同样的愿景。",
        "这是我的一点心意，希望对你有所帮助。",
        });
    }

    private void Update()
    {
        NeedGetKey = BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueSecondNPC
            && BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueSecondNPC;

        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl) return;
        PlayerController player = BaseSingleManage<PlayerManage>.Instance.PlayerControl;

        if (!animator) animator = ToolExpand.GetChildComponent<Animator>(transform);

        if (animator)
        {
            // Only x and y count, because both positions are cast to Vector2. A player on the
            // transform.right side, or a dot of exactly zero, gives -1 and a -90° yaw. A player on
            // the other side gives 1 and 90°.
            var dir = Vector3.Dot(transform.right, (Vector3)((Vector2)player.transform.position - (Vector2)transform.position)) >= 0 ? -1 : 1;

            animator.SetFloat("Direction", dir);
            animator.transform.rotation = Quaternion.Euler(0, dir * 90f, 0);
        }

        // After both meetings the NPC stops starting dialogue on its own. From then on,
        // interaction goes through InteractiveGetKeyDown.
        if (NeedGetKey) return;

        // Past this check, PlotDialogue runs on every frame the player is within 2.5 units
        // horizontally. The flags it sets make later frames take a different branch or return
        // early.
        if (!player.AllowAction || !player.AllowInputEvent) return;

        // 符合条件执行特定代码逻辑
        if (Mathf.Abs(transform.position.x - player.transform.position.x) <= 2.5f)
            PlotDialogue();
    }

    public void InteractiveGetKey(PlayerController playerController = null)
    {
    }

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (!NeedGetKey) return;

        // Matches any blueprint that has been collected but not fully paid for, for example 3 of 5
        // crystals spent. If there is none, a notice appears 7 units above the NPC instead.
        if (BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData.Exists(
            (UnlockWearItemDataClass item) => item.IsHadGet && item.CurrentCostCrystalCount < item.UnlockCrystalCount))
            BaseSingleManage<GameManage>.Instance.ShowUnlockWearItemPanel();
        else BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_NPCDialoguePanelController>(
            BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_NPCDialoguePanel", true, CanvasUILayerEnum.中间层, null, (uic) =>
            {
                if (!uic) return;
                uic.InitNPCDialoguePanel(transform.position + Vector3.up * 7.0f, new Queue<string>(new List<string>() { "无可以铸造的武器蓝图" }));
            }, false);
    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
    }

    public void ShowInteractiveUI(bool isShow)
    {
        // The prompt appears only when isShow is true, interaction is allowed, no interaction is
        // running, both meetings are done and the NPC still exists. Otherwise it is hidden.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false,
            AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "互动");
    }

    private void PlotDialogue()
    {
        if (!BaseSingleManage<GameManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.IsExistInstance
            || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || BaseSingleManage<PlayerManage>.Instance.PlayerData == null) return;

        UnityAction callBack = null;

        // First meeting. The flag is set before the dialogue plays, so this branch is never
        // entered again, even from the next frame.
        if (!BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueSecondNPC)
        {
            BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueSecondNPC = true;
            callBack = () =>
            {
                // The recovery item is granted only when the player has none left. It is granted
                // by spending the current maximum crystal cost on it, and the game is saved after
                // the UI refresh.
                if (BaseSingleManage<PlayerManage>.Instance.PlayerData.MaxRecoveryHPItemCount.CurrentCount <= 0)
                {
                    BaseSingleManage<PlayerManage>.Instance.PlayerData.MaxRecoveryHPItemCount.CostCrystal(
                        BaseSingleManage<PlayerManage>.Instance.PlayerData.MaxRecoveryHPItemCount.CurrentMaxCostCrystalCount);
                    BaseSingleManage<PlayerManage>.Instance.PlayerControl.UpdateUpgradePlayerRecoveryHPItemUI();
                    BaseSingleManage<FileManage>.Instance.SaveGameDataFile();
                }
                BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);

                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.75f, 1.0f, null);
                BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_GetItemPanelController>(
                    BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_GetItemPanel", true, CanvasUILayerEnum.顶层, null, (uic_GetItemPanel) =>
                    {
                        if (!uic_GetItemPanel) return;
                        uic_GetItemPanel.InitGetItemPanel(
                            "恢复HP道具", "NotInstantiate/Images/Icons/OtherIcons/Item_Frame", "NotInstantiate/Images/Icons/OtherIcons/Icon_RecoveryHPItem", "现在可以使用恢复HP道具恢复生命值");
                    }, false);
            };
        }
        else if (!BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueSecondNPC)
        {
            // The second meeting needs at least one crystal. Returning here without setting the
            // flag lets a later frame try again once crystals are collected.
            if (BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount <= 0) return;

            // Refilled here because Awake may have loaded the first-meeting lines when this NPC
            // spawned before the first meeting ended.
            dialogueTextQueue = new Queue<string>(SecondMeetingDialogue);
            BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueSecondNPC = true;

            callBack = () =>
            {
                BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.75f, 1.0f, null);
                BaseSingleManage<GameManage>.Instance.ShowUnlockWearItemPanel();
            };

        }

        // callBack is null once both meetings are done. The queue is null when both were already
        // done at spawn.
        if (callBack == null || dialogueTextQueue == null) return;

        BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueSecondNPC = true;
        // Input stays off through the mask and the dialogue. Each branch's callback turns it back
        // on.
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        // The dialogue panel is opened only from the mask call's completion action, so it appears
        // after the transition.
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1.0f, 0.75f, () =>
        {
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_NPCDialoguePanelController>(
                    BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_NPCDialoguePanel", true, CanvasUILayerEnum.中间层, null, (uic) =>
                    {
                        if (!uic) return;
                        uic.InitNPCDialoguePanel(transform.position + Vector3.up * 7.0f, dialogueTextQueue, callBack: callBack);
                    }, false);
        });

    }
}
