/*
 * Plays an intro sequence of story lines before play begins. When enabled, the panel moves to the
 * front of its siblings, fades its background in and queues every Text child of
 * PlotDescriptionTextPanel in child order. It then shows the lines one at a time: each fades in,
 * waits 1.5 s, then is replaced by the next, and pressing confirm while a line is fully shown
 * skips the wait. When the queue runs out, EndBeforeStarting fades the panel away, places the
 * player on the ground with a teleport sound and effect, and resumes the game.
 */
using DG.Tweening;
using static ToolExpand;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class UI_BeforeStartingPanelController : UIController
{
    Image image;
    RectTransform rt_PlotDescriptionTextPanel, rt_GetKeyPanel_Continue;
    Text lastPlotDescriptionText;
    Queue<Text> plotDescriptionTextQueue = new Queue<Text>();
    /// <summary>
    /// Set once the ending has started; it blocks further skipping and keeps EndBeforeStarting from
    /// running twice until OnEnable clears it.
    /// </summary>
    bool isEnd;
    protected override void OnEnable()
    {
        base.OnEnable();
        this.transform.SetAsLastSibling();
        isEnd = false;
        image = this.GetComponent<Image>();
        rt_PlotDescriptionTextPanel = this.GetChildControl<RectTransform>("PlotDescriptionTextPanel");
        rt_GetKeyPanel_Continue = this.GetChildControl<RectTransform>("GetKeyPanel_Continue");
        if (image)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
            image.DOFade(1f, 0.25f).OnComplete(() => {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
                // Lines are collected only when the text panel has children; with no children no
                // line is shown and the ending is never reached from this path.
                if (rt_PlotDescriptionTextPanel && rt_PlotDescriptionTextPanel.childCount > 0)
                {
                    this.lastPlotDescriptionText = null;
                    this.plotDescriptionTextQueue.Clear();
                    for (int i = 0; i < rt_PlotDescriptionTextPanel.childCount; i++)
                    {
                        Transform transform = rt_PlotDescriptionTextPanel.GetChild(i);
                        if (transform)
                        {
                            Text plotDescriptionText = transform.GetComponent<Text>();
                            if (plotDescriptionText)
                            {
                                this.plotDescriptionTextQueue.Enqueue(plotDescriptionText);
                            }
                        }
                    }
                    // The delay argument only affects fading out a previous line, and none is
                    // showing yet.
                    this.ShowPlotDescriptionText(0.5f);
                }
            });
        }
    }
    protected override void Update()
    {
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        // lastPlotDescriptionText is set only after a line has finished fading in, so a press
        // during a fade-in does nothing. A press shows the next line at once and fades the current
        // one out with no delay.
        if (!isEnd && this.lastPlotDescriptionText != null && BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            this.ShowPlotDescriptionText(0f);
            if (rt_GetKeyPanel_Continue)
            {
                rt_GetKeyPanel_Continue.gameObject.SetActive(true);
                // Restarting the named countdown on every press keeps the continue hint visible
                // for 1.5 s after the latest press.
                TimeExpand.StopCountdownTiming(this, "HideGetKeyPanelContinue");
                TimeExpand.StartCountdownTiming(this, null, "HideGetKeyPanelContinue", 1.5f, 0, () => {
                    rt_GetKeyPanel_Continue.gameObject.SetActive(false);
                });
            }
        }
        if (isEnd &&rt_GetKeyPanel_Continue)
        {
            rt_GetKeyPanel_Continue.gameObject.SetActive(false);
        }
    }
    void ShowPlotDescriptionText(float delayTime = 0.5f)
    {
        if (this.plotDescriptionTextQueue == null)
        {
            return;
        }
        // Cancels a pending auto-advance so that a skip and the timer cannot both advance the
        // queue.
        TimeExpand.StopCountdownTiming(this, "ShowPlotDescriptionText");
        if (this.lastPlotDescriptionText)
        {
            Text plotDescriptionText = this.lastPlotDescriptionText;
            // Kills any running fade on that line and snaps it to full alpha before fading it out,
            // so an interrupted fade starts from a known state.
            plotDescriptionText.DOKill();
            plotDescriptionText.color = new Color(plotDescriptionText.color.r, plotDescriptionText.color.g, plotDescriptionText.color.b, 1f);
            plotDescriptionText.DOFade(0f, 0.5f).SetDelay(delayTime).OnComplete(() => {
                plotDescriptionText.color = new Color(plotDescriptionText.color.r, plotDescriptionText.color.g, plotDescriptionText.color.b, 0f);
                plotDescriptionText.gameObject.SetActive(false);
            });
            this.lastPlotDescriptionText = null;
        }
        // An empty queue ends the sequence, including when the text panel had children but none of
        // them carried a Text.
        if (this.plotDescriptionTextQueue.Count <= 0)
        {
            this.EndBeforeStarting();
            return;
        }
        Text currentPlotDescriptionText = this.plotDescriptionTextQueue.Dequeue();
        if (currentPlotDescriptionText)
        {
            currentPlotDescriptionText.gameObject.SetActive(true);
            currentPlotDescriptionText.color = new Color(currentPlotDescriptionText.color.r, currentPlotDescriptionText.color.g, currentPlotDescriptionText.color.b, 0f);
            currentPlotDescriptionText.DOFade(1f, 0.5f).OnComplete(() => {
                this.lastPlotDescriptionText = currentPlotDescriptionText;
                currentPlotDescriptionText.color = new Color(currentPlotDescriptionText.color.r, currentPlotDescriptionText.color.g, currentPlotDescriptionText.color.b, 1f);
                // Auto-advance: after the line has been at full alpha for 1.5 s the next one is
                // shown, and this one fades out after a 0.5 s delay.
                TimeExpand.StartCountdownTiming(this, null, "ShowPlotDescriptionText", 1.5f, 0, () => {
                    this.ShowPlotDescriptionText(0.5f);
                });
            });
        }
    }
    void EndBeforeStarting()
    {
        if (this.isEnd)
        {
            return;
        }
        this.isEnd = true;
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.65f, 0.65f);
        // Player input and the player's body stay off until the teleport effect's event fires
        // below.
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        BaseSingleManage<PlayerManage>.Instance.PlayerControl?.ShowHideBody(false);
        // Every step after the fade, including showing the body again and resuming the game, runs
        // only when the panel has an Image.
        if (image)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            image.DOFade(0f, 1f).OnComplete(() => {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
                this.ShowHidePanel(false);
                if (BaseSingleManage<PlayerManage>.Instance.PlayerControl)
                {
                    // Casting to Vector2 drops the z coordinate, so the player ends at z = 0, with
                    // y taken from the ground hit when GetGround finds one.
                    Vector3 playerPosition = (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position;
                    if (BaseSingleManage<PlayerManage>.Instance.PlayerControl.GetGround(out RaycastHit raycastHit))
                    {
                        playerPosition.y = raycastHit.point.y;
                    }
                    BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position = (Vector2)playerPosition;
                    BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, playerPosition, "Player/TeleportEnd", BaseSingleManage<PlayerManage>.Instance.PlayerControl, (AudioSource audioSource) =>
                    {
                        if (!audioSource)
                        {
                            return;
                        }
                        audioSource.Play();
                    });
                    ToolExpand.CreateEffect(BaseSingleManage<PlayerManage>.Instance.PlayerControl.LoadResourcesPrefabsPath + "Effect_TeleportEnd", BaseSingleManage<PlayerManage>.Instance.PlayerControl, playerPosition, Quaternion.identity, (EffectController effectController) => {
                        // The action registered under key 10 restores the body, calls the mask
                        // panel again, starts the current scene's background music and resumes the
                        // game.
                        effectController.SetEventActionDictionary(new Dictionary<int, UnityAction> {
                            { 10, () => {
                                BaseSingleManage<PlayerManage>.Instance.PlayerControl.ShowHideBody(true);
                                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.65f, 1f);
                                BaseSingleManage<SoundManage>.Instance.PlayBackGroundMusic(BaseSingleManage<GameManage>.Instance.CurrentGameScene);
                                BaseSingleManage<GameManage>.Instance.ResumeGame(true);
                            }}
                        });
                    });
                }
            });
        }
        if (rt_GetKeyPanel_Continue)
        {
            TimeExpand.StopCountdownTiming(this, "HideGetKeyPanelContinue");
            rt_GetKeyPanel_Continue.gameObject.SetActive(false);
        }
        // This flag is set immediately, before the fade and the teleport effect have finished.
        BaseSingleManage<GameManage>.Instance.IsEndBeforeStarting = true;
    }
}
