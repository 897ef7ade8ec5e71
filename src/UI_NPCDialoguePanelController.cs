/*
 * Shows an NPC speech bubble that follows a world position and types out dialogue lines taken from
 * a queue. Each call to ShowNPCDialogue either completes the line being typed or starts the next
 * one, and a named countdown calls it again after a pause, so the lines advance by themselves.
 * With autoTime 0 the confirm key can also advance them; with a positive autoTime input is ignored
 * and each line shown is put back in the queue, so the dialogue loops. When the queue is empty the
 * callback runs and the panel hides.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary> 类功能:NPC对话面板脚本 </summary>
public class UI_NPCDialoguePanelController : UIController
{
    /// <summary>
    /// negativeInfinity means no position has been set; SetScreenPosition does not move the panel
    /// while it holds.
    /// </summary>
    private Vector3 showPosition = Vector3.negativeInfinity;
    private Queue<string> dialogueTextQueue;
    private UnityAction callBack;
    private Text text_Dialogue;
    /// <summary>
    /// Holds the translated line while it is still being typed; empty means no typing is in
    /// progress.
    /// </summary>
    private string currentDialogueText = string.Empty;
    private float autoTime;

    protected override void OnEnable()
    {

    }

    /// <summary>
    /// When this override is called, only a panel with a positive autoTime advances its dialogue;
    /// otherwise nothing changes.
    /// </summary>
    protected override void TranslateAllText()
    {
        if (autoTime > 0)
        {
            ShowNPCDialogue();
        }
    }

    public void InitNPCDialoguePanel(Vector3 showPosition, Queue<string> dialogueTextQueue, float autoTime = 0, UnityAction callBack = null)
    {
        this.showPosition = showPosition;
        this.dialogueTextQueue = dialogueTextQueue;
        this.callBack = callBack;
        this.autoTime = autoTime;
        // The text control is looked up here rather than in Awake, so this call must come before
        // any dialogue can show.
        text_Dialogue = GetChildControl<Text>("Text_Dialogue");
        ShowNPCDialogue();
    }

    protected override void Update()
    {
        // Projects the world position again every frame so the bubble stays on it as the camera
        // moves.
        SetScreenPosition(showPosition);

        if (autoTime > 0)
        {
            return;
        }

        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            ShowNPCDialogue();
        }
    }

    /// <summary>
    /// 显示NPC对话
    /// </summary>
    private void ShowNPCDialogue()
    {
        if (dialogueTextQueue == null || !text_Dialogue)
        {
            return;
        }
        // Pause before the next line: autoTime when it is positive, otherwise 1 second.
        float nextDialogueTime = autoTime > 0 ? autoTime : 1;
        TimeExpand.StopCountdownTiming(this, "ShowNPCDialogue");

        // A line is still being typed: stop its tween, show the whole line at once and schedule
        // the next call after the pause.
        if (!string.IsNullOrEmpty(currentDialogueText))
        {
            text_Dialogue.DOKill();
            text_Dialogue.text = BaseSingleManage<LanguageManage>.Instance.Translate(currentDialogueText);
            currentDialogueText = string.Empty;
            TimeExpand.StartCountdownTiming(this, null, "ShowNPCDialogue", nextDialogueTime, 0, () =>
            {
                ShowNPCDialogue();
            }, null, null, null, null, 0, TimeEnum.deltaTime);
            return;
        }

        // An empty queue ends the dialogue. In auto mode this happens only if the queue was empty
        // at the start, because every line shown is put back.
        if (dialogueTextQueue.Count <= 0)
        {
            callBack?.Invoke();
            ShowHidePanel(false);
            return;
        }

        string dialogueKey = dialogueTextQueue.Dequeue();
        string dialogueText = BaseSingleManage<LanguageManage>.Instance.Translate(dialogueKey);
        currentDialogueText = dialogueText;
        text_Dialogue.text = string.Empty;
        text_Dialogue.DOKill();
        // Types the line over 1.5 s; on completion it sets the full text, marks typing as done and
        // schedules the next call after the pause.
        text_Dialogue.DOText(dialogueText, 1.5f).SetEase(Ease.Flash).OnComplete(() =>
        {
            text_Dialogue.text = dialogueText;
            currentDialogueText = string.Empty;
            TimeExpand.StartCountdownTiming(this, null, "ShowNPCDialogue", nextDialogueTime, 0, () =>
            {
                ShowNPCDialogue();
            }, null, null, null, null, 0, TimeEnum.deltaTime);
        });
        // Auto mode puts the key back at the end of the queue, so the lines cycle. Example: a
        // queue of A, B shows A, B, A, B and so on.
        if (autoTime > 0)
        {
            dialogueTextQueue.Enqueue(dialogueKey);
        }
    }

    /// <summary>
    /// 设置屏幕位置
    /// </summary>
    /// <param name="showPosition"></param>
    public void SetScreenPosition(Vector3 showPosition)
    {
        // Converts the world point to screen space with the canvas camera, then subtracts the
        // canvas size scaled by anchorMax to get the anchored position. Example: anchorMax (0.5,
        // 0.5) on a 1920x1080 canvas shifts the point by (960, 540).
        if (!showPosition.Equals(Vector3.negativeInfinity))
        {
            RectTransform uiRectTransform = transform as RectTransform;
            Rect canvasRect = UIManage.Instance.Canvas.rect;
            Vector3 worldPosition = UIManage.Instance.CanvasWorldCamera.WorldToScreenPoint(showPosition);
            uiRectTransform.anchoredPosition = worldPosition - new Vector3(canvasRect.width * uiRectTransform.anchorMax.x, canvasRect.height * uiRectTransform.anchorMax.y);
        }
    }
}
