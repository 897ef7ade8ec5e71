// The menu and settings jobs from the start, by keys (a click where only the mouse leads),
// then the rules they rest on. "Kept and restored": quit as the host does, boot again in the same folder.
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests
{
    /// <summary>
    /// Each of these properties reads Instance again on every use, so after a second Harness.Boot
    /// they reach the singletons as they stand then.
    /// </summary>
    private static FileManage Files => BaseSingleManage<FileManage>.Instance;
    private static SettingManage Settings => BaseSingleManage<SettingManage>.Instance;
    private static GameManage Game => BaseSingleManage<GameManage>.Instance;
    private static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    /// <summary>
    /// The AudioSource that SoundManage gives for the camera's game object; the music settings
    /// tests read its mute and volume.
    /// </summary>
    private static AudioSource Music => BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(BaseSingleManage<CameraManage>.Instance.CameraTransform.gameObject);
    /// <summary>
    /// False both when no RectTransform of that name is found and when it exists but is inactive in
    /// the hierarchy; the == true turns the nullable result into a plain bool.
    /// </summary>
    private static bool Shown(string name) => Harness.Find<RectTransform>(name)?.gameObject.activeInHierarchy == true;
    /// <summary>
    /// Searches inactive Text components as well; First throws if the index panel holds no Text of
    /// that name.
    /// </summary>
    private static string IndexText(string name) =>
        Harness.Find<RectTransform>("UI_IndexPanel(Clone)").GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
    /// <summary>
    /// Only files named GameData_* in the SaveFiles folder count, so BaseData.bin is never among
    /// them.
    /// </summary>
    private static string[] GameFiles(string dir) => Directory.GetFiles(Path.Combine(dir, "SaveFiles"), "GameData_*");
    /// <summary>
    /// First throws when no row in SettingControlContent is bound to that control.
    /// </summary>
    private static UI_SettingControlItemController Row(GameControlEnum control) =>
        Harness.Find<RectTransform>("SettingControlContent").GetComponentsInChildren<UI_SettingControlItemController>().First(r => r.ItemControlData.Key == control);
    /// <summary>
    /// The index counts the row's ControlValuePanel children, and it matches the binding array:
    /// clicking Slot(跳跃, 1) and typing K sets GameControlDictionary_Keyboard[跳跃][1] to K.
    /// </summary>
    private static GameObject Slot(GameControlEnum control, int index) => Row(control).transform.Find("ControlValuePanel").GetChild(index).gameObject;
    private static void NoExceptions() => Assert.True(Harness.Exceptions.Count == 0, string.Join("\n----\n", Harness.Exceptions.Take(3)));

    /// <summary>Taps the keys one line each, as typed into the host.</summary>
    private static void Lines(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Harness.Keys(key);
        }
    }

    /// <summary>A folder whose slot 01 holds a game: new game, the opening story played out, quit.</summary>
    private static string SavedGame()
    {
        string dir = Harness.Boot();
        // Return on the index with New Game selected starts a game.
        Harness.Keys(KeyCode.Return);
        // The opening story must end within 3000 frames, or the assertion fails before the folder
        // is returned.
        Assert.True(Engine.RunUntil(() => Game.IsEndBeforeStarting, 3000));
        // Quitting before returning is what writes the save, so the caller's next Boot of this
        // folder finds slot 01 filled.
        Harness.Quit();
        return dir;
    }

    /// <summary>From the index with New Game selected: Settings, then the page at that place.</summary>
    private static void OpenSettingsPage(int page)
    {
        Lines(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
        // Page 0 is Return alone; page 3 is three DownArrows, then Return.
        Lines(Enumerable.Repeat(KeyCode.DownArrow, page).Append(KeyCode.Return).ToArray());
    }

    private static bool Pressed(KeyCode key, GameControlEnum control)
    {
        // The key is held for exactly one frame and released before the read, so the read sees the
        // state left by that frame.
        Devices.Press(key);
        Engine.Frame();
        Devices.Release(key);
        bool pressed = Settings.GetGameControlInput(GetKeyStatusEnum.按下键, control);
        // The trailing frame runs after the release, so two calls in a row, as at 511 and 512,
        // each begin with the key up.
        Engine.Frame();
        return pressed;
    }

    [Fact]
    public void StartShowsTheIndexWithNewGameOrContinueByTheSlotsFile()
    {
        Harness.Boot();
        Assert.True(Shown("Button_NewGame"));
        Assert.False(Shown("Button_ContinueGame"));
        // With no save the selected slot is 01, and New Game is shown in place of Continue.
        Assert.Equal("01", IndexText("Text_FileSaveName"));
        Assert.Equal(10, Files.GameDataSaveFileList.Length);
        Assert.True(Music.isPlaying);
        Assert.Equal("Index", Music.clip.name);

        // SavedGame boots, plays and quits in its own folder; booting that folder again must show
        // Continue.
        Harness.Boot(SavedGame());
        Assert.True(Shown("Button_ContinueGame"));
        Assert.False(Shown("Button_NewGame"));
        NoExceptions();
    }

    [Fact]
    public void NewGameResetsTheStoryAndEntersTheForestWithThePlayer()
    {
        Harness.Boot();
        // Set beforehand so that 311 shows New Game clears it.
        Game.IsEndTeachingGetKey = true;
        Harness.Keys(KeyCode.Return);
        Assert.Equal("Forest", Scene);
        Assert.False(Game.IsEndTeachingGetKey);
        Assert.Equal("Player(Clone)", BaseSingleManage<PlayerManage>.Instance.PlayerControl.name);
        Assert.True(Shown("UI_PlayerUIPanel(Clone)"));
        Assert.True(Shown("UI_BeforeStartingPanel(Clone)"));
        Assert.False(Shown("UI_IndexPanel(Clone)"));
        NoExceptions();
    }

    [Fact]
    public void ContinueBringsBackTheSavedSceneFlagsAndUnlocks()
    {
        string dir = Harness.Boot();
        Harness.Keys(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => Game.IsEndBeforeStarting, 3000));
        // Marked after the story ends and before the quit, so it goes into slot 01's file.
        Game.TotalNeedUnlockItemData[0].IsHadGet = true;
        Harness.Quit();

        Harness.Boot(dir);
        // After the reboot the flag is still false: the saved unlocks come back only once Continue
        // is chosen, as 333 shows.
        Assert.False(Game.TotalNeedUnlockItemData[0].IsHadGet);
        Harness.Keys(KeyCode.Return);
        Assert.Equal("Forest", Scene);
        Assert.True(Game.IsEndBeforeStarting);
        Assert.True(Game.TotalNeedUnlockItemData[0].IsHadGet);
        // The opening story panel stays closed because IsEndBeforeStarting came back true.
        Assert.False(Shown("UI_BeforeStartingPanel(Clone)"));
        Assert.NotNull(BaseSingleManage<PlayerManage>.Instance.PlayerControl);
        NoExceptions();
    }

    [Fact]
    public void ChoosingAnotherSlotShowsItsNumberAndNewGame()
    {
        Harness.Boot(SavedGame());
        Lines(KeyCode.DownArrow, KeyCode.Return); // Save Files (New Game is hidden)
        Assert.True(Shown("UI_GameDataSaveFilePanel(Clone)"));
        Lines(KeyCode.DownArrow, KeyCode.Return); // slot 02
        Assert.False(Shown("UI_GameDataSaveFilePanel(Clone)"));
        // The index is zero-based while the label counts from one: index 1 shows "02".
        Assert.Equal(1, Files.CurrentActiveSaveFileIndex);
        Assert.Equal("02", IndexText("Text_FileSaveName"));
        Assert.True(Shown("Button_NewGame"));
        Assert.False(Shown("Button_ContinueGame"));
        NoExceptions();
    }

    [Fact]
    public void DeletingASlotThroughThePopUpRemovesItsFile()
    {
        string dir = SavedGame();
        Harness.Boot(dir);
        // DownArrow and Return open the save file list, and R on the selected filled slot asks
        // through a pop-up.
        Lines(KeyCode.DownArrow, KeyCode.Return, KeyCode.R);
        Assert.True(Shown("UI_PopUpBoxPanel(Clone)"));
        // Return confirms the pop-up; the slot's file is removed from disk at once.
        Harness.Keys(KeyCode.Return);
        Assert.Empty(GameFiles(dir));
        Assert.False(Shown("UI_PopUpBoxPanel(Clone)"));
        UI_GameDataFileItemController first = Harness.Find<UI_GameDataFileItemController>();
        Assert.False(first.IsExistsSaveDataFile);
        Assert.True(first.transform.Find("EmptyPanel").gameObject.activeSelf);
        // Escape leaves the save file list; the index now offers New Game since the slot is empty.
        Harness.Keys(KeyCode.Escape);
        Assert.True(Shown("Button_NewGame"));
        NoExceptions();
    }

    [Fact]
    public void AGameFileIsKeyIvAndCiphertextThatLoadsBackToTheSameValues()
    {
        string dir = Harness.Boot();
        Harness.Keys(KeyCode.Return);
        Files.SaveGameDataFile(false);
        // Single also checks that exactly one game file was written.
        byte[] bytes = File.ReadAllBytes(GameFiles(dir).Single());
        string json;
        using (Aes aes = Aes.Create())
        {
            // The file's layout is a 32-byte AES key, a 16-byte IV, then the ciphertext; a 48 + n
            // byte file decrypts its last n bytes with Aes.Create's defaults, CBC with PKCS7
            // padding.
            json = Encoding.Default.GetString(aes.CreateDecryptor(bytes[..32], bytes[32..48]).TransformFinalBlock(bytes, 48, bytes.Length - 48));
        }
        GameFileDataClass loaded = Files.LoadGameDataFile();
        Assert.Equal("Forest", loaded.LoadSceneName);
        Assert.Equal(Game.TotalItemData.Count, loaded.TotalPlayerWearItemDataList.Count);
        // The loaded object, serialised again, must give the decrypted text exactly, so field
        // order and values round-trip.
        Assert.Equal(json, JsonUtility.ToJson(loaded));
        NoExceptions();
    }

    [Fact]
    public void SoundSettingsAreAppliedToTheMusicKeptAndRestored()
    {
        string dir = Harness.Boot();
        OpenSettingsPage(3);
        Lines(KeyCode.RightArrow, KeyCode.Return); // music volume one step up a tap, music mute
        Assert.True(Music.mute);
        // The precision argument rounds both values to three decimals before comparing.
        Assert.Equal(0.51f, Music.volume, 3);
        Harness.Quit();

        Harness.Boot(dir);
        Assert.Equal(0.51f, Settings.SettingSoundData.BackGroundMusicVolume, 3);
        // Only the music was muted; the effect sound's mute flag stays off.
        Assert.False(Settings.SettingSoundData.IsEffectSoundMute);
        Assert.True(Music.mute);
        NoExceptions();
    }

    [Fact]
    public void VideoSettingsChangeTheScreenAndAreRestored()
    {
        string dir = Harness.Boot();
        // The screen starts exclusive full screen, so the change below can be seen.
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
        OpenSettingsPage(2);
        Lines(KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return); // windowed, vertical sync off
        Lines(KeyCode.DownArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return); // 1600x900
        Assert.Equal((FullScreenMode.Windowed, 0, 1600, 900), (Screen.fullScreenMode, QualitySettings.vSyncCount, Screen.width, Screen.height));
        Harness.Quit();

        // The screen and vertical sync are set back to other values before the reboot, so 422
        // passes only if booting applies the saved video settings.
        Screen.SetResolution(1280, 720, FullScreenMode.ExclusiveFullScreen);
        QualitySettings.vSyncCount = 1;
        Harness.Boot(dir);
        Assert.Equal((FullScreenMode.Windowed, 0, 1600, 900), (Screen.fullScreenMode, QualitySettings.vSyncCount, Screen.width, Screen.height));
        NoExceptions();
    }

    [Fact]
    public void AKeyboardRebindIsUsedKeptAndRestoredAndAHeldKeyIsRefused()
    {
        string dir = Harness.Boot();
        OpenSettingsPage(0);
        // The click begins capture on the row's second slot, and the frame lets it take effect
        // before K is typed.
        Pointer.Click(Slot(GameControlEnum.跳跃, 1));
        Engine.Run(1);
        Harness.Keys(KeyCode.K);
        Assert.Equal(KeyCode.K, Settings.GameControlDictionary_Keyboard[GameControlEnum.跳跃][1]);
        Pointer.Click(Slot(GameControlEnum.跳跃, 2));
        Engine.Run(1);
        Harness.Keys(KeyCode.W); // held by 上
        Assert.True(Shown("UI_PopUpBoxPanel(Clone)"));
        // The refused key leaves the slot unbound.
        Assert.Equal(KeyCode.None, Settings.GameControlDictionary_Keyboard[GameControlEnum.跳跃][2]);
        Lines(KeyCode.Escape, KeyCode.Escape); // close the box, end the capture
        // K now triggers the jump before the quit, and again after the reboot at 446.
        Assert.True(Pressed(KeyCode.K, GameControlEnum.跳跃));
        Harness.Quit();

        Harness.Boot(dir);
        // Slot 0 keeps its default Space, slot 1 holds K, and slot 2 is still empty after the
        // refused W.
        Assert.Equal(new[] { KeyCode.Space, KeyCode.K, KeyCode.None }, Settings.GameControlDictionary_Keyboard[GameControlEnum.跳跃]);
        Assert.True(Pressed(KeyCode.K, GameControlEnum.跳跃));
        NoExceptions();
    }

    [Fact]
    public void TheChosenLanguageIsKeptAndRestored()
    {
        string dir = Harness.Boot();
        Assert.Equal(LanguageTypeEnum.English, Settings.LanguageType);
        OpenSettingsPage(4);
        Lines(KeyCode.Return, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return); // 简体中文
        Harness.Quit();

        Harness.Boot(dir);
        Assert.Equal(LanguageTypeEnum.简体中文, Settings.LanguageType);
        Assert.Equal("设置", IndexText("Button_Setting"));
        NoExceptions();
    }

    [Fact]
    public void QuitFromTheIndexWritesTheBaseDataFileAndEndsTheStart()
    {
        string dir = Harness.NewDataDir();
        // Three DownArrows and Return choose Quit Game; the last DownArrow is there to show
        // nothing is read after it.
        string output = Harness.Host(dir, "DownArrow", "DownArrow", "DownArrow", "Return", "DownArrow"); // Quit Game
        // The last echoed key is the Return, so the host stopped reading input once quit was
        // chosen.
        Assert.Equal("> Return", output.Split('\n').Last(l => l.StartsWith("> ")));
        BaseFileDataClass saved = Files.LoadFile<BaseFileDataClass>(Path.Combine(dir, "SaveFiles", "BaseData.bin"));
        // Slot index 0 and ten slots are written, as on a first start.
        Assert.Equal((0, 10), (saved.CurrentGameDataSaveFileIndex, saved.GameDataSaveFileList.Length));
        Assert.Equal(Settings.LanguageType, saved.SettingData.LanguageType);
        Assert.Empty(GameFiles(dir)); // no game was started, so none is saved
        NoExceptions();
    }

    // ---------- rules the jobs rest on ----------

    [Fact]
    public void OnTheGamepadPageAHeldButtonSwapsAFreeOneIsRefusedAndVibrationIsKept()
    {
        string dir = Harness.Boot();
        OpenSettingsPage(1);
        // Return on the page's first row turns vibration on; it comes back true after the reboot
        // at 496.
        Harness.Keys(KeyCode.Return); // vibration on
        Lines(KeyCode.DownArrow, KeyCode.Return, KeyCode.JoystickButton1); // 上 takes 闪避's button, 闪避 gets 上's
        Assert.True(Shown("UI_PopUpBoxPanel(Clone)"));
        // After the swap 闪避 holds only JoystickButton14, the button 上 had.
        Assert.Equal(new[] { KeyCode.JoystickButton14 }, Settings.GameControlDictionary_Joystick[GameControlEnum.闪避]);
        Lines(KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.JoystickButton8); // 下: a button no action holds
        Assert.True(Shown("UI_PopUpBoxPanel(Clone)"));
        // The refused button leaves 下's two buttons unchanged.
        Assert.Equal(new[] { KeyCode.JoystickButton15, KeyCode.JoystickButton19 }, Settings.GameControlDictionary_Joystick[GameControlEnum.下]);
        // Return closes the pop-up and Escape ends the capture before quitting.
        Lines(KeyCode.Return, KeyCode.Escape);
        Harness.Quit();

        Harness.Boot(dir);
        Assert.True(Settings.IsJoystickVibration);
        // 上 kept JoystickButton1 from the swap together with its second button.
        Assert.Equal(new[] { KeyCode.JoystickButton1, KeyCode.JoystickButton18 }, Settings.GameControlDictionary_Joystick[GameControlEnum.上]);
        NoExceptions();
    }

    [Fact]
    public void ResettingTheKeyboardPageBringsBackTheDefaultKeys()
    {
        Harness.Boot();
        OpenSettingsPage(0);
        Pointer.Click(Slot(GameControlEnum.跳跃, 0));
        Engine.Run(1);
        Harness.Keys(KeyCode.K);
        // R asks to reset the page, and Return confirms it.
        Lines(KeyCode.R, KeyCode.Return);
        Assert.Equal(new[] { KeyCode.Space, KeyCode.None, KeyCode.None }, Row(GameControlEnum.跳跃).ItemControlData.Value);
        // After the reset K no longer jumps and Space does again.
        Assert.False(Pressed(KeyCode.K, GameControlEnum.跳跃));
        Assert.True(Pressed(KeyCode.Space, GameControlEnum.跳跃));
        NoExceptions();
    }

    [Fact]
    public void ASlotWhoseFileIsGoneIsEmptyAndContinueWithoutAFileStartsANewGame()
    {
        string dir = SavedGame();
        string file = GameFiles(dir).Single();
        // The file is removed while the game is not running, so the next boot finds the slot
        // listed but without a file.
        File.Delete(file);
        Harness.Boot(dir);
        Assert.True(Shown("Button_NewGame"));
        // The selected slot has a different game file name from the deleted one.
        Assert.NotEqual(Path.GetFileName(file), Files.CurrentSaveGameDataFile.GameDataSaveFileName);

        dir = SavedGame();
        Harness.Boot(dir);
        // This time the file goes after the boot, while Continue is already shown.
        File.Delete(GameFiles(dir).Single());
        Pointer.Click(Harness.Find<RectTransform>("Button_ContinueGame").gameObject);
        // One line's worth of frames, as a typed key would run.
        Engine.Run(Program.FramesPerLine);
        Assert.Equal("Forest", Scene);
        // With no file to load, Continue starts a new game, so the opening story has not ended.
        Assert.False(Game.IsEndBeforeStarting);
        NoExceptions();
    }

    [Fact]
    public void AnEmptySlotOffersNoDelete()
    {
        Harness.Boot();
        // The slot list opens, but R on an empty slot brings up no pop-up.
        Lines(KeyCode.DownArrow, KeyCode.Return, KeyCode.R);
        Assert.True(Shown("UI_GameDataSaveFilePanel(Clone)"));
        Assert.False(Shown("UI_PopUpBoxPanel(Clone)"));
        NoExceptions();
    }
}
