// The game end: the final interaction (the 互动 key, R, at the guide after the last boss), the
// ending's effects, the end panel and the next run. The ending's effects are level content and not
// written: the test hands the game's pool the four prefabs the ending creates; their frame events
// (the NPC at frame 10 of its arrival, the end at frame 875 of the ending) run in the effects' time.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class GameEndTests
{
    private static FileManage Files => BaseSingleManage<FileManage>.Instance;

    [Fact]
    public void FinalInteractionResetsTheSaveRaisesTheLoopShowsTheEndPanelAndRestartStartsTheNextLoop()
    {
        PlayerController player = Harness.NewGame();
        player.PlayerData.MoneyCount = 120;
        player.PlayerData.CrystalCount = 7;
        player.PlayerData.HP = 40;
        Engine.Run(150);   // 3 s of this loop's play
        foreach (string effect in new[] { "Effect_TeleportEndGameAnimationNPC", "Effect_EndGameAnimationNPC", "Effect_EndGame", "Effect_EndGameBullet" })
        {
            Harness.PoolEffect<EffectController>("Prefabs/SceneEffect/EndGame/" + effect);
        }
        GameObject guide = new GameObject("EndgameAnimationInteractive") { tag = "InteractiveItem" };
        guide.transform.position = player.transform.position;
        guide.AddComponent<Rigidbody>();
        Collider collider = guide.AddComponent<BoxCollider>();
        guide.AddComponent<EndgameAnimationInteractiveController>();
        Engine.Run(1);
        Engine.Invoke(player, "OnTriggerEnter", collider);
        Harness.Keys(KeyCode.R);
        Assert.False(player.AllowInputEvent || player.AllowAction);
        Assert.Equal(1, Files.CurrentSaveGameDataFile.PlayLoopCount);

        Assert.True(Engine.RunUntil(() => Harness.Shown<UI_GameEndPanelController>() != null, 1000));
        Assert.Equal(2, Files.CurrentSaveGameDataFile.PlayLoopCount);
        Text[] texts = Harness.Shown<UI_GameEndPanelController>().GetComponentsInChildren<Text>();
        Assert.Equal(("1", "3s"), (texts.Single(t => t.name == "Text_PlayLoopCount").text, texts.Single(t => t.name == "Text_CurrentPlayLoopPlayTime").text));
        Engine.Context.WaitIdle(System.TimeSpan.FromSeconds(10));
        GameFileDataClass saved = Files.LoadGameDataFile();
        Assert.True(saved.IsResetGameFileData);
        Assert.Equal((120, 7), (saved.PlayerSaveFileData.MoneyCount, saved.PlayerSaveFileData.CrystalCount));

        // 重新开始 (the second button) starts the next loop from the reset save
        Harness.Keys(KeyCode.RightArrow);
        Harness.Keys(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => !player, 500));
        Assert.True(Engine.RunUntil(() => Harness.Find<PlayerController>() is PlayerController p && p.PlayerData != null && p.AllowInputEvent, 1000));
        PlayerController next = Harness.Find<PlayerController>();
        Assert.Null(Harness.Shown<UI_GameEndPanelController>());
        Assert.Equal("Forest", SceneManager.GetActiveScene().name);
        Assert.Equal((100f, 120, 7), (next.PlayerData.HP, next.PlayerData.MoneyCount, next.PlayerData.CrystalCount));
        Assert.Equal(2, Files.CurrentSaveGameDataFile.PlayLoopCount);
        Harness.Quit();
        Assert.Equal(2, Files.LoadBaseDataFile().GameDataSaveFileList[Files.CurrentActiveSaveFileIndex].PlayLoopCount);
        Assert.Empty(Harness.Exceptions);
    }
}
