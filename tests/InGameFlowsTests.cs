// In-game flows from the start: pause, death, map, music and camera. A new
// game from the index panel reaches "Forest"; input comes back at frame 10 of the player's arrival
// effect (a view). Other effects are level content and not written, so a test hands the game's pool
// the effect prefab its flow needs, built as the level holds it (a GameObject with its controller).
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

public class InGameFlowsTests
{
    /// <summary>The player of the next run, once its scene has set it up and given input back.</summary>
    private static PlayerController NextRun(PlayerController player)
    {
        // Waiting first for the old player to be destroyed stops Find from returning it, since the
        // old one would already meet the second condition; Assert.True fails if RunUntil returns
        // false within its bound.
        Assert.True(Engine.RunUntil(() => !player, 1000));
        Assert.True(Engine.RunUntil(() => Harness.Find<PlayerController>() is PlayerController p && p.PlayerData != null && p.AllowInputEvent, 2000));
        return Harness.Find<PlayerController>();
    }

    private static GameFileDataClass SavedGame()
    {
        // Lets work queued on the engine's context finish before the file is read, so the read
        // does not run ahead of a pending save.
        Engine.Context.WaitIdle(System.TimeSpan.FromSeconds(10));
        return BaseSingleManage<FileManage>.Instance.LoadGameDataFile();
    }

    private static void Click(string button) => Program.Press("click:" + button);

    [Fact]
    public void PauseStopsTimeResumeRestartsItExitSavesAndShowsTheIndex()
    {
        PlayerController player = Harness.NewGame();
        float stoppedAt = -1;
        // stoppedAt starts at -1 so the assert below can tell an event raised with 0 from no event
        // at all.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<float>(EventEnum.全局时间停止, scale => stoppedAt = scale);
        Harness.Keys(KeyCode.Escape);
        Assert.NotNull(Harness.Shown<UI_PauseMenuPanelController>());
        Assert.Equal(0f, stoppedAt);
        Assert.Equal(0f, player.objectTimeScale);
        Assert.False(player.AllowInputEvent);
        Harness.Keys(KeyCode.Escape);
        Assert.Null(Harness.Shown<UI_PauseMenuPanelController>());
        Assert.Equal(1f, player.objectTimeScale);
        Assert.True(player.AllowInputEvent);

        // A value the run would not hold by itself, so the saved file shows whether exiting saved
        // the current data.
        player.PlayerData.MoneyCount = 42;
        Harness.Keys(KeyCode.Escape);
        Click("ExitToIndex_Button");
        Assert.True(Engine.RunUntil(() => Harness.Shown<UI_IndexPanelController>() != null, 500));
        Assert.Equal("Index", SceneManager.GetActiveScene().name);
        // After an exit that saved, the index panel offers Continue.
        Assert.True(Harness.Find<RectTransform>("Button_ContinueGame").gameObject.activeSelf);
        Assert.Null(Harness.Shown<UI_PlayerUIPanelController>());
        Assert.Equal(42, SavedGame().PlayerSaveFileData.MoneyCount);
        Assert.Equal("Forest", SavedGame().LoadSceneName);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void ObjectsDestroyedWithTheLevelNoLongerListenToGameEvents()
    {
        PlayerController player = Harness.NewGame();
        Harness.PickUp<WearItem_GrenadeController>(player, "Prefabs/Item/Grenade/Item_SceneIcon_Grenade");
        UI_PlayerWearItemIconController icon = Harness.Find<UI_PlayerWearItemIconController>();
        Harness.Keys(KeyCode.Escape);
        Click("ExitToIndex_Button");
        // Unity's destroyed check on both objects shows the level's objects are gone before the
        // listeners are inspected.
        Assert.True(Engine.RunUntil(() => !icon && !player, 500));
        // Reads the event center's private dictionary by reflection; each value holds its delegate
        // chain in a field named unityAction.
        var events = (System.Collections.IDictionary)typeof(EventCenterManage).GetField("eventDictionary", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(BaseSingleManage<EventCenterManage>.Instance);
        foreach (object listeners in events.Values)
        {
            System.Delegate chain = (System.Delegate)listeners.GetType().GetField("unityAction").GetValue(listeners);
            // A chain is null when an event has no listeners, hence the empty array; any target
            // that is a destroyed Unity object is a listener left behind by the level.
            Assert.DoesNotContain(chain?.GetInvocationList() ?? new System.Delegate[0], d => d.Target is Object target && !target);
        }
    }

    [Fact]
    public void RestartFromThePauseMenuResetsTheRun()
    {
        PlayerController player = Harness.NewGame();
        // Money set before restarting must not carry into the new run, which starts at 0.
        player.PlayerData.MoneyCount = 42;
        Harness.Keys(KeyCode.Escape);
        Click("RestartGame_Button");
        PlayerController next = NextRun(player);
        Assert.Equal("Forest", SceneManager.GetActiveScene().name);
        Assert.Equal(0, next.PlayerData.MoneyCount);
        Assert.Equal(1f, next.objectTimeScale);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void DeathShowsThePanelKeepsHalfTheCrystalsSavesAndPlayAgainStartsANewRun()
    {
        PlayerController player = Harness.NewGame();
        player.PlayerData.MoneyCount = 120;
        player.PlayerData.CrystalCount = 7;
        // Hands the pool the hit effect prefab; CreateEffect then takes it from the pool and sets
        // its hurt value to 1000, well beyond the player's HP.
        EnemyEffectController hit = Harness.PoolEffect<EnemyEffectController>("Prefabs/Enemy/Effect_Hit");
        ToolExpand.CreateEffect("Prefabs/Enemy/Effect_Hit", null, player.transform.position, Quaternion.identity, e => e.SetHurtValue(1000));
        // A killing blow from full HP leaves 1 HP; the next one, after the hurt invincibility, kills.
        Engine.Invoke(hit, "OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(1, player.CharacterData.HP);
        // The second hit counts only once the hurt invincibility from the first has ended.
        Assert.True(Engine.RunUntil(() => !player.IsAfterHurtAvoidBeHurt, 500));
        Engine.Invoke(hit, "OnTriggerEnter", player.GetComponent<Collider>());
        Assert.True(player.IsDeath);
        // Death slows the global time scale to 0.25, drops the money from 120 to 0 and halves the
        // crystals from 7 to 3, the half rounded down.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal(0, player.PlayerData.MoneyCount);
        Assert.Equal(3, player.PlayerData.CrystalCount);
        GameFileDataClass saved = SavedGame();
        // The saved file is flagged for reset but keeps the 3 crystals for the next run.
        Assert.True(saved.IsResetGameFileData);
        Assert.Equal(3, saved.PlayerSaveFileData.CrystalCount);

        // The death clip reaches its end (the engine would play it); frame 75 of the death effect
        // shows the panel. The new run plays the same effect on arrival.
        player.CharacterAnimator.Play("Base Layer.Death", 0, 1f);
        Assert.True(Engine.RunUntil(() => Harness.Shown<UI_PlayerDeathPanelController>() != null, 1000));
        // Return confirms play again on the death panel.
        Harness.Keys(KeyCode.Return);
        PlayerController next = NextRun(player);
        Assert.Null(Harness.Shown<UI_PlayerDeathPanelController>());
        Assert.Equal(1f, Time.timeScale);
        // The next run keeps the 3 crystals and starts at full HP, and time scale is back to 1.
        Assert.Equal(3, next.PlayerData.CrystalCount);
        Assert.Equal(next.CharacterData.MaxHP, next.CharacterData.HP);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void DeathKeepsTheMoneyTheTalentAllows()
    {
        PlayerController player = Harness.NewGame();
        // Spending 10 crystals on the death-keep-money talent is expected to keep 50 of the 120
        // money when the player dies.
        player.PlayerData.DeathKeepMoneyCount.CostCrystal(10);
        player.PlayerData.MoneyCount = 120;
        // Calls Dead directly instead of landing hits, so only the money rule is under test.
        player.Dead();
        Assert.Equal(50, player.PlayerData.MoneyCount);
        Assert.Equal(50, SavedGame().PlayerSaveFileData.MoneyCount);
    }

    [Fact]
    public void MapKeyShowsAndHidesTheMapWhichHasNoRoomsWithoutRoomPrefabs()
    {
        PlayerController player = Harness.NewGame();
        // Found before the map opens, so the reparenting can be checked on the same transform.
        Transform miniMap = Harness.Find<RectTransform>("MiniMap");
        Harness.Keys(KeyCode.M);
        UI_ShowMapPanelController map = Harness.Shown<UI_ShowMapPanelController>();
        Assert.NotNull(map);
        // Opening the map moves the mini map under MapPanel and pauses the player with time scale
        // 0; closing moves it back out and restores 1.
        Assert.Equal("MapPanel", miniMap.parent.name);
        Assert.Equal(0, Harness.Find<RectTransform>("BaseMiniMapContent").childCount);
        Assert.Equal(0f, player.objectTimeScale);
        Harness.Keys(KeyCode.M);
        Assert.Null(Harness.Shown<UI_ShowMapPanelController>());
        Assert.NotEqual("MapPanel", miniMap.parent.name);
        Assert.Equal(1f, player.objectTimeScale);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void EachSceneRequestsItsMusicAtTheSetVolumeAndTheCameraFollowsThePlayer()
    {
        Harness.Boot();
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        // Booting alone leaves the index scene with its own clip already playing.
        Assert.Equal("Index", music.clip.name);
        Assert.True(music.isPlaying);
        // The music volume is set while still on the index, so the Forest clip must pick up 0.3
        // when it starts.
        BaseSingleManage<SoundManage>.Instance.SetSoundData(SoundTypeEnum.背景音乐, false, 0.3f);
        // Return starts a new game from the index panel.
        Harness.Keys(KeyCode.Return);
        PlayerController player = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        Assert.True(Engine.RunUntil(() => player.AllowInputEvent, 2000));
        // A few more steps after input returns, so the scene's music has been requested before it
        // is checked.
        Engine.Run(10);
        // Fetched again because the main camera may be a new object in the new scene.
        music = Camera.main.GetComponent<AudioSource>();
        Assert.Equal("Forest", music.clip.name);
        Assert.Equal(0.3f, music.volume);
        Assert.True(music.loop && music.isPlaying);

        CameraController camera = Camera.main.GetComponent<CameraController>();
        Assert.Same(player.transform, camera.FollowTarget);
        // Moves the player by (20, 4, 0); after 200 steps the camera must match its x and sit
        // YDistance above it, to one decimal place.
        player.transform.position += new Vector3(20, 4, 0);
        Engine.Run(200);
        Assert.Equal(player.transform.position.x, camera.transform.position.x, 1);
        Assert.Equal(player.transform.position.y + camera.YDistance, camera.transform.position.y, 1);
        Assert.Empty(Harness.Exceptions);
    }

    [Fact]
    public void CameraZoomsScaleTheBackgroundToTheCameraSizeAndTheResetRestoresIt()
    {
        Harness.NewGame();
        CameraController camera = Camera.main.GetComponent<CameraController>();
        // A fresh BackGround transform, whose scale starts at 1, so the zoom's effect on it can be
        // read directly.
        camera.BackGround = new GameObject("BackGround").transform;
        // a boss fight's size, then the death zoom asked twice
        BaseSingleManage<CameraManage>.Instance.DoOrthographicSize(12f, 0.5f);
        // Asking for 8 twice must leave the scale at 8/9, the same as asking once, not a
        // compounded value; the reset then brings it back to 1.
        BaseSingleManage<CameraManage>.Instance.DoOrthographicSize(8f, 1f);
        BaseSingleManage<CameraManage>.Instance.DoOrthographicSize(8f, 1f);
        Assert.Equal(8f / 9f, camera.BackGround.localScale.x, 4);
        BaseSingleManage<CameraManage>.Instance.DoResetOrthographicSize(1f);
        Assert.Equal(1f, camera.BackGround.localScale.x, 4);
    }
}
