/*
 * Shows the death panel with the cursor visible, then restarts the game when the play-again button
 * is pressed or the confirm control is used. Both routes run one PointerDown handler, which
 * unregisters itself before calling PlayAgain, so a restart starts at most once per enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_PlayerDeathPanelController : UIController
{
    private RectTransform playAgainButton;

    protected override void OnEnable()
    {
        base.OnEnable();

        //显示鼠标
        BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);

        // The button is looked up once and cached across later enables.
        if (!playAgainButton)
        {
            playAgainButton = this.GetChildControl<RectTransform>("PlayAgainButton");
        }

        if (playAgainButton)
        {
            // Triggers are cleared before adding, so repeated enables do not stack handlers.
            ToolExpand.RemoveAllEventTrigger(playAgainButton.gameObject);

            //点击按钮（设置游戏重开）
            ToolExpand.AddEventTrigger(playAgainButton.gameObject, EventTriggerType.PointerDown, (e) =>
            {
                ToolExpand.RemoveAllEventTrigger(playAgainButton.gameObject);
                PlayAgain();
            });
        }
    }

    protected override void Update()
    {
        // The release query's result is unused; it is polled before the press query each frame.
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);

        // A confirm press replays the button's registered PointerDown event with null event data.
        // The null-conditional call skips the call when no such event is returned.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            if (playAgainButton)
            {
                ToolExpand.GetEventTriggerEvent(playAgainButton.gameObject, EventTriggerType.PointerDown)?.Invoke(null);
            }
        }
    }

    //点击再试一次按钮，模拟再试一次
    private void PlayAgain()
    {
        // The panel is hidden and the game restarted only in the mask's callback, after the game
        // has been resumed.
        PlayButtonClickSound();

        //恢复游戏
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);

        //显示场景变换遮罩
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1.0f, 0.25f, () =>
        {
            //关闭死亡界面
            ShowHidePanel(false);

            //重开游戏
            BaseSingleManage<GameManage>.Instance.RestartGame(true, true);
        }, true, false, "", "", 1f);
    }
}
