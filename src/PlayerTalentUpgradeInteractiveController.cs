/*
 * An NPC that runs a two-stage dialogue tracked by GameManage flags and then opens the talent
 * upgrade panel on interaction. Awake picks the dialogue queue: the first-meeting lines, the
 * second-stage lines, or null once both stages are done. Until both flags are set, NeedGetKey is
 * false, and Update starts PlotDialogue by proximity. After that, the key press opens the panel.
 * PlotDialogue sets the stage flag before showing the dialogue. Each stage's callback restores
 * input and the mask; the first stage follows a camera pan, the second opens the panel.
 */
using static ToolExpand;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerTalentUpgradeInteractiveController : MonoBehaviour, IInteractiveItemController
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

    private Animator animator;
    private Queue<string> dialogueTextQueue;

    private void Awake()
    {
        // The queue is chosen only here. If the first stage runs in this scene, the second stage
        // in the same scene reuses this queue object.
        dialogueTextQueue = BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueFirstNPC ? (BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueFirstNPC ? null : new Queue<string>(new List<string>()
        {
            "从战斗中积累的水晶可以用于强化个人天赋，天赋将在未来的轮回中永久保留。",
            "来看看有没有你心仪的选项吧。"
        })) : new Queue<string>(new List<string>()
        {
           "初次见面，我叫唐娜，是一名复兴派成员。",
           "目前就如你所知道的那样，摧毁陨石或许是重建这个世界的唯一方式。",
           "陨石的外壳坚如磐石，军方投放的核弹也未能将其击碎。",
           "传闻由元素石构成的法术能散发出惊人的威力。",
           "不过目前元素石所散落的地方均已被陨石病毒所洗礼。",
           "我们要从那些失去理智的家伙手中重新夺回元素石。",
           "接下来的事情就拜托你了，右侧的传送门就是出发点，愿胜利与您同在。"
        });
    }

    private void Update()
    {
        // Recomputed every frame, so the key prompt appears only after both dialogue stages are
        // done.
        NeedGetKey = BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueFirstNPC && BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueFirstNPC;

        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl)
        {
            return;
        }

        PlayerController playerController = BaseSingleManage<PlayerManage>.Instance.PlayerControl;

        if (!animator)
        {
            animator = ToolExpand.GetChildComponent<Animator>(transform);
        }

        if (animator)
        {
            // Direction is 1 when the player is on or ahead of the transform.right side and -1
            // otherwise. The child animator is turned to plus or minus 90 degrees about Y to
            // match.
            float direction = Vector3.Dot(transform.right, (Vector2)playerController.transform.position - (Vector2)transform.position) >= 0 ? 1 : -1;
            animator.SetFloat("Direction", direction);
            animator.transform.rotation = Quaternion.Euler(0, direction * 90, 0);
        }

        if (!NeedGetKey)
        {
            // Dialogue waits while the player cannot act or take input. PlotDialogue turns input
            // off, which stops repeated starts while a dialogue is open.
            if (!playerController.AllowAction || !playerController.AllowInputEvent)
            {
                return;
            }

            // Only horizontal distance matters: within 2.5 units on either side, at any height.
            if (Mathf.Abs(transform.position.x - playerController.transform.position.x) <= 2.5f)
            {
                PlotDialogue();
            }
        }
    }

    public void InteractiveGetKey(PlayerController playerController = null)
    {
    }

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // Before both stages are done the key does nothing, because the dialogue starts by
        // proximity instead.
        if (!NeedGetKey)
        {
            return;
        }

        BaseSingleManage<GameManage>.Instance.ShowPlayerTalentUpgradePanel();
    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
    }

    public void ShowInteractiveUI(bool isShow)
    {
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "互动");
    }

    private void PlotDialogue()
    {
        if (!BaseSingleManage<GameManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || BaseSingleManage<PlayerManage>.Instance.PlayerData == null)
        {
            return;
        }

        UnityAction callBack = null;
        if (!BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueFirstNPC)
        {
            // The flag is set before the dialogue appears, so the next Update cannot start this
            // stage again.
            BaseSingleManage<GameManage>.Instance.IsEndFirstTimeDialogueFirstNPC = true;
            callBack = () =>
            {
                string introduce = "\t\t\t\t<b><size=58>元素石</size></b>\n一种蕴含着神秘的力量的石头，由各领域的强者的灵魂结晶所制成。传闻集齐一定数量的元素石就能散发出惊人的能量。";
                // The introduction page is added to BookPageList only once, matched by exact
                // string.
                if (BaseSingleManage<GameManage>.IsExistInstance && BaseSingleManage<GameManage>.Instance.BookPageList != null && !BaseSingleManage<GameManage>.Instance.BookPageList.Contains(introduce))
                {
                    BaseSingleManage<GameManage>.Instance.BookPageList.Add(introduce);
                }

                // A temporary target 200 units to the right is followed until a 3.5 second
                // countdown ends. The target is then destroyed, the camera reset, and input and
                // the mask restored.
                GameObject tempGameObject = new GameObject();
                tempGameObject.transform.position = transform.position + Vector3.right * 200;
                BaseSingleManage<CameraManage>.Instance.SetFollowTarget(tempGameObject.transform);
                TimeExpand.StartCountdownTiming(this, null, "LookAtRight", 3.5f, 0, () =>
                {
                    Destroy(tempGameObject);
                    BaseSingleManage<CameraManage>.Instance.ResetFollowTarget();
                    BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                    BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.75f, 1, null, true, false);
                });
            };
        }
        else if (!BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueFirstNPC)
        {
            // The second stage waits until the player holds at least one crystal. With none,
            // nothing changes and Update retries on later frames.
            if (BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount <= 0)
            {
                return;
            }

            BaseSingleManage<GameManage>.Instance.IsEndSecondTimeDialogueFirstNPC = true;
            callBack = () =>
            {
                BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.75f, 1, null, true, false);
                BaseSingleManage<GameManage>.Instance.ShowPlayerTalentUpgradePanel();
            };
        }

        // Returns when no stage applies or when the queue is null, as it is when both flags were
        // already set at Awake.
        if (callBack == null || dialogueTextQueue == null)
        {
            return;
        }

        // Input is turned off before the mask fades in. Only the stage callback handed to the
        // dialogue panel turns it back on.
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1, 0.75f, () =>
        {
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_NPCDialoguePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_NPCDialoguePanel", true, CanvasUILayerEnum.中间层, null, (uic) =>
            {
                if (!uic)
                {
                    return;
                }

                // The panel is placed 7 units above the NPC and given the queue and the stage
                // callback.
                uic.InitNPCDialoguePanel(transform.position + Vector3.up * 7, dialogueTextQueue, 0f, callBack);
            }, false);
        });

    }
}
