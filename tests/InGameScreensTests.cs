// The in-game screens: a new game reaches the world with the player and the HUD; the pause menu
// opens and closes on its key; every in-game screen opens with its controller and runs its first
// frames without an exception.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class InGameScreensTests
{
    /// <summary>
    /// Fails when Harness has collected any exception; the message joins at most the first three,
    /// separated by dashed lines, so a failure stays readable.
    /// </summary>
    private static void AssertNoException() => Assert.True(Harness.Exceptions.Count == 0, string.Join("\n----\n", Harness.Exceptions.Take(3)));

    /// <summary>
    /// Matches the exact runtime type, so a subclass instance does not count; SingleOrDefault gives
    /// null when no root holds such a controller and throws when two do.
    /// </summary>
    private static UIController Shown(Type controller) =>
        Engine.Roots().SelectMany(g => g.GetComponentsInChildren<UIController>()).SingleOrDefault(c => c.GetType() == controller);

    [Fact]
    public void NewGameLoadsForestWithThePlayerAndTheHud()
    {
        PlayerController player = Harness.NewGame();
        AssertNoException();
        Assert.Equal("Forest", SceneManager.GetActiveScene().name);
        Assert.Equal("Player", player.tag);
        Assert.NotNull(Shown(typeof(UI_PlayerUIPanelController)));
        // The HUD's HP text must already read the starting value right after the new game, with no
        // extra frames run.
        Assert.Equal("100", Harness.Find<UnityEngine.UI.Text>("HP_Text").text);
    }

    [Fact]
    public void EscapeOpensThePauseMenuAndClosesIt()
    {
        PlayerController player = Harness.NewGame();
        // The first Escape opens the pause menu and takes input from the player; the second Escape
        // at 38 closes it and gives input back.
        Harness.Keys(KeyCode.Escape);
        Assert.NotNull(Shown(typeof(UI_PauseMenuPanelController)));
        Assert.False(player.AllowInputEvent);
        Harness.Keys(KeyCode.Escape);
        Assert.Null(Shown(typeof(UI_PauseMenuPanelController)));
        Assert.True(player.AllowInputEvent);
        AssertNoException();
    }

    [Theory]
    [InlineData("ShowMapPanel", typeof(UI_ShowMapPanelController))]
    [InlineData("ShowChooseMapPanel", typeof(UI_ChooseMapPanelController))]
    [InlineData("ShowChooseStrengthenTreasurePanel", typeof(UI_ChooseStrengthenTreasurePanelController))]
    [InlineData("ShowPlayerTalentUpgradePanel", typeof(UI_PlayerTalentUpgradePanelController))]
    [InlineData("ShowUnlockWearItemPanel", typeof(UI_UnlockWearItemPanelController))]
    [InlineData("ShowBookPanel", typeof(UI_BookPanelController))]
    [InlineData("ShowGameEndPanel", typeof(UI_GameEndPanelController))]
    public void GameShowsItsPanel(string show, Type controller)
    {
        Harness.NewGame();
        // Looked up by name among public methods; if the name is missing this is null and the
        // Invoke below throws.
        MethodInfo method = typeof(GameManage).GetMethod(show);
        // Each parameter with a default gets that default, and any other gets a boxed true; for a
        // method (bool a, int b = 2) the arguments are [true, 2], so rows work only while required
        // parameters take a bool.
        method.Invoke(BaseSingleManage<GameManage>.Instance, method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : true).ToArray());
        // Three frames let the new panel run its first updates, so an exception from them is
        // caught below.
        Engine.Run(3);
        AssertNoException();
        Assert.NotNull(Shown(controller));
    }

    /// <summary>The screens whose callers are level content (interactives, enemies, items): opened as their callers open them.</summary>
    [Theory]
    [InlineData("UI_PlayerDeathPanel", typeof(UI_PlayerDeathPanelController))]
    [InlineData("UI_GetItemPanel", typeof(UI_GetItemPanelController))]
    [InlineData("UI_ItemIntroductionPanel", typeof(UI_ItemIntroductionPanelController))]
    [InlineData("UI_ChangePlayerWearItemPanel", typeof(UI_ChangePlayerWearItemPanelController))]
    [InlineData("UI_ChangePlayerAdditionalAttributePanel", typeof(UI_ChangePlayerAdditionalAttributePanelController))]
    [InlineData("UI_ChoosePlayerAdditionalAttributePanel", typeof(UI_ChoosePlayerAdditionalAttributePanelController))]
    [InlineData("UI_EndGameGuidePanel", typeof(UIController))]
    [InlineData("UI_BossFightPortraitPanel", typeof(UI_BossFightPortraitPanelController))]
    [InlineData("UI_KillBossTipPanel", typeof(UI_KillBossTipPanelController))]
    [InlineData("UI_NPCDialoguePanel", typeof(UI_NPCDialoguePanelController))]
    [InlineData("UI_NPCDialogue_MerchantPanel", typeof(UI_NPCDialoguePanelController))]
    [InlineData("UI_InteractiveText", typeof(UI_InteractiveTextController))]
    [InlineData("UI_Indicator", typeof(UI_IndicatorController))]
    [InlineData("UI_BossHP", typeof(UI_HPController))]
    [InlineData("UI_EnemyHP", typeof(UI_HPController))]
    [InlineData("UI_GunFortBulletPoolPanel", typeof(UI_GunFortBulletPoolPanelController))]
    [InlineData("UI_TeleportLine", typeof(UIController))]
    [InlineData("UI_PlayerWearItemIcon", typeof(UI_PlayerWearItemIconController))]
    [InlineData("UI_PlayerWearItemWeaponIcon", typeof(UIController))]
    [InlineData("UI_PlayerWearItemWeaponIcon_LaserRifle", typeof(UIController))]
    [InlineData("UI_UnlockWearItem", typeof(UI_UnlockWearItemController))]
    [InlineData("UI_ChoosePlayerAdditionalAttributeItem", typeof(UI_ChoosePlayerAdditionalAttributeItemController))]
    public void InGameScreenOpensWithItsController(string view, Type controller)
    {
        PlayerController player = Harness.NewGame();
        // Opens the prefab at "Prefabs/UI/" plus the row's name, e.g. "Prefabs/UI/UI_BossHP", on
        // the 顶层 layer, as level content calls it.
        UIController panel = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UIController>(player, "Prefabs/UI/" + view, true, CanvasUILayerEnum.顶层, player);
        Engine.Run(3);
        AssertNoException();
        // Assert.IsType checks the exact type, so rows giving typeof(UIController) pass only when
        // the panel's controller is that base class itself.
        Assert.IsType(controller, panel);
    }
}
