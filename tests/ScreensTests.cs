// The menu screens: from the start, each one opens the way the game opens it (keys on the index and
// settings panels, the game's own calls where no key leads there) without an exception.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ScreensTests
{
    private static bool Shown<T>() where T : Component
    {
        T panel = Harness.Find<T>();
        return panel != null && panel.gameObject.activeInHierarchy;
    }

    private static void AssertNoExceptions() =>
        Assert.True(Harness.Exceptions.Count == 0, string.Join("\n----\n", Harness.Exceptions.Take(5)));

    [Fact]
    public void EveryMenuScreenOpensFromTheStart()
    {
        Harness.Boot();
        Assert.True(Shown<UI_IndexPanelController>());
        Assert.True(Harness.Find<RectTransform>("Button_NewGame").gameObject.activeSelf);
        Assert.False(Harness.Find<RectTransform>("Button_ContinueGame").gameObject.activeSelf);

        // save slots: New Game is selected, the slot list is one below
        Harness.Keys(KeyCode.DownArrow);
        Harness.Keys(KeyCode.Return);
        Assert.True(Shown<UI_GameDataSaveFilePanelController>());
        Assert.Equal(10, Harness.Find<RectTransform>("GameDataFileContent").GetComponentsInChildren<UI_GameDataFileItemController>().Length);
        Harness.Keys(KeyCode.Escape);
        Assert.False(Shown<UI_GameDataSaveFilePanelController>());

        // settings, then each of its pages in button order, back to settings with Escape
        Harness.Keys(KeyCode.DownArrow);
        Harness.Keys(KeyCode.DownArrow);
        Harness.Keys(KeyCode.Return);
        Assert.True(Shown<UI_SettingPanelController>());
        Harness.Keys(KeyCode.Return);
        Assert.True(Shown<UI_SettingControlPanelController>());
        Assert.NotEmpty(Harness.Find<RectTransform>("UI_SettingControlPanel_Keyboard(Clone)").GetComponentsInChildren<UI_SettingControlItemController>());
        Harness.Keys(KeyCode.R); // 互动: reset to defaults asks first
        Assert.True(Shown<UI_PopUpBoxPanelController>());
        Harness.Keys(KeyCode.Escape);
        Assert.False(Shown<UI_PopUpBoxPanelController>());
        Harness.Keys(KeyCode.Escape);
        Assert.True(Shown<UI_SettingPanelController>());
        System.Func<bool>[] pages =
        {
            () => Harness.Find<RectTransform>("UI_SettingControlPanel_Joystick(Clone)")?.gameObject.activeInHierarchy == true,
            Shown<UI_SettingVideoPanelController>,
            Shown<UI_SettingSoundPanelController>,
            Shown<UI_SettingLanguagePanelController>,
        };
        foreach (System.Func<bool> page in pages)
        {
            Harness.Keys(KeyCode.DownArrow);
            Harness.Keys(KeyCode.Return);
            Assert.True(page());
            Assert.False(Shown<UI_SettingPanelController>());
            Harness.Keys(KeyCode.Escape);
            Assert.True(Shown<UI_SettingPanelController>());
        }
        Harness.Keys(KeyCode.Escape);
        Assert.False(Shown<UI_SettingPanelController>());

        // the loading mask covers the screen, runs the callback, and goes away when opened again
        bool covered = false;
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.25f, () => covered = true);
        Engine.Run(Program.FramesPerLine);
        Assert.True(covered);
        Assert.True(Harness.Find<RectTransform>("UI_LoadingMaskPanel(Clone)").gameObject.activeSelf);
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 1f);
        Engine.Run(Program.FramesPerLine);
        Assert.False(Harness.Find<RectTransform>("UI_LoadingMaskPanel(Clone)").gameObject.activeSelf);

        // a tip text rises over the screen and fades back into the pool
        ToolExpand.ShowTipsTextUI(Vector3.zero, "拾取", Color.white);
        Engine.Run(5);
        Assert.Equal("拾取", Harness.Find<UnityEngine.UI.Text>("UI_TipsText(Clone)").text);
        Assert.True(Harness.Find<UnityEngine.UI.Text>("UI_TipsText(Clone)").gameObject.activeInHierarchy);
        Engine.Run(Program.FramesPerLine);
        Assert.False(Harness.Find<UnityEngine.UI.Text>("UI_TipsText(Clone)").gameObject.activeInHierarchy);
        AssertNoExceptions();

        // new game: the story panel shows its lines one by one, then ends
        Pointer.Click(Harness.Find<RectTransform>("Button_NewGame").gameObject);
        Engine.Run(Program.FramesPerLine);
        Assert.True(Shown<UI_BeforeStartingPanelController>());
        Assert.True(Engine.RunUntil(() => !Shown<UI_BeforeStartingPanelController>()));
        Assert.True(BaseSingleManage<GameManage>.Instance.IsEndBeforeStarting);

        // the key-pickup hint, opened as the camp opens it, ends once the player has walked 80 away
        PlayerController player = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        UI_TeachingGetKeyPanelController teaching = null;
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_TeachingGetKeyPanelController>(player.transform, "Prefabs/UI/UI_TeachingGetKeyPanel", true, CanvasUILayerEnum.底层, player, uic => teaching = uic);
        Engine.Run(5);
        Assert.True(Shown<UI_TeachingGetKeyPanelController>());
        teaching.InitTeachingGetKeyPanel(player.transform.position);
        player.transform.position += new Vector3(100f, 0f, 0f);
        Engine.Run(5);
        Assert.False(Shown<UI_TeachingGetKeyPanelController>());
        Assert.True(BaseSingleManage<GameManage>.Instance.IsEndTeachingGetKey);
        AssertNoExceptions();
    }

    [Fact]
    public void ChoosingALanguageSetsItAndTranslatesTheShownTexts()
    {
        Harness.Boot();
        BaseSingleManage<SettingManage>.Instance.LanguageType = LanguageTypeEnum.English;
        BaseSingleManage<GameManage>.Instance.ShowSettingPanel();
        Engine.Run(5);
        Pointer.Click(Harness.Find<RectTransform>("Button_LanguageSetting").gameObject);
        Engine.Run(5);
        Harness.Keys(KeyCode.Return); // open the list on English, the last entry
        Harness.Keys(KeyCode.UpArrow);
        Harness.Keys(KeyCode.UpArrow);
        Harness.Keys(KeyCode.Return); // 简体中文
        Assert.Equal(LanguageTypeEnum.简体中文, BaseSingleManage<SettingManage>.Instance.LanguageType);
        Assert.Equal("简体中文", Harness.Find<UnityEngine.UI.Text>("Text_Select").text);
        Harness.Keys(KeyCode.Escape);
        Assert.Equal("语言设置", Harness.Find<UnityEngine.UI.Text>("Button_LanguageSetting").text);
        Assert.Equal("设置", Harness.Find<UnityEngine.UI.Text>("Button_Setting").text);
        AssertNoExceptions();
    }
}
