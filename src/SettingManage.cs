/*
 * Keeps the game's settings (keyboard and gamepad bindings, gamepad vibration, video, sound and
 * language) in one singleton, and fills each with defaults the first time it is read.
 * LoadSettingData copies values from a saved file over those defaults and applies the video values
 * to the screen. The SettingSaveData getter gathers the live values back into one object and also
 * writes the screen mode and resolution into registry values that already exist. Bindings live in
 * two per-device dictionaries that UpdateGameControlDictionary merges into one private lookup.
 * GetGameControlInput reads that lookup on each poll and treats pad axes as pseudo-buttons.
 * Whenever polling sees a different device in use, ChangeGameControlInputType records it and
 * raises an event.
 */
using System.Collections.Generic;
using UnityEngine;
using Microsoft.Win32;

/// <summary>
/// 设置管理（2024.01.17）
/// </summary>
public class SettingManage : BaseSingleManage<SettingManage>
{
    /// <summary>
    /// 本机注册表 螢幕全螢幕之顯示模式 之参数
    /// </summary>
    private readonly string regeditScreenFullscreenModeKey = "Screenmanager Fullscreen mode_h2630648284";

    /// <summary>
    /// 本机注册表 螢幕解析度寬度 之参数
    /// </summary>
    private readonly string regeditScreenResolutionWidthKey = "Screenmanager Resolution Width_h3681708839";

    /// <summary>
    /// 本机注册表 螢幕解析度高度 之参数
    /// </summary>
    private readonly string regeditScreenResolutionHeightKey = "Screenmanager Resolution Height_h2627697771";

    /// <summary>
    /// 删除 本机注册表 键位数据 之参数 键组
    /// </summary>
    private readonly string[] regeditDeleteKeyArray = new[]
    {
        "__UNITY_AUTOSAVE_KEYS____BUILT_IN_INPUT_BINDING_INDEX_46",
        "__UNITY_AUTOSAVE_KEYS____BUILT_IN_INPUT_BINDING_VALUES_46",
    };

    /// <summary>
    /// 本机注册表 节点路径
    /// </summary>
    private readonly string regeditNodePath = @"Software\ExampleStudio\ExampleGame";

    /// <summary>
    /// 设置数据
    /// </summary>
    private SettingDataClass settingSaveData;
    /// <summary>
    /// 设置数据
    /// </summary>
    public SettingDataClass SettingSaveData
    {
        // Reading this property has side effects. Each read rebuilds both binding lists from the
        // live dictionaries, can run the default video setup, and writes registry values, and
        // every later read repeats all of this.
        get
        {
            //没有就新建
            if (settingSaveData == null)
            {
                // The same object is kept across reads, so every caller of this getter receives
                // one shared instance whose fields the getter overwrites each time.
                settingSaveData = new SettingDataClass();
            }

            //转存键盘键位值数据
            settingSaveData.GameControlKeyboardDictionaryData = new List<GameControlDictionaryItemDataClass>();
            // Each dictionary entry becomes one key/array item, because the save format holds
            // lists rather than dictionaries; LoadSettingData turns the list back into a
            // dictionary. The list is replaced rather than cleared, so a list handed out by an
            // earlier read keeps its old items.
            foreach (KeyValuePair<GameControlEnum, KeyCode[]> dataItem in GameControlDictionary_Keyboard)
            {
                settingSaveData.GameControlKeyboardDictionaryData.Add(new GameControlDictionaryItemDataClass()
                {
                    ItemKey = dataItem.Key,
                    ItemValue = dataItem.Value
                });
            }

            //转存手柄键位值数据
            settingSaveData.GameControlJoystickDictionaryData = new List<GameControlDictionaryItemDataClass>();
            // The pad list is built the same way; reading GameControlDictionary_Joystick first
            // fills in the default pad bindings if none have been set or loaded.
            foreach (KeyValuePair<GameControlEnum, KeyCode[]> dataItem in GameControlDictionary_Joystick)
            {
                settingSaveData.GameControlJoystickDictionaryData.Add(new GameControlDictionaryItemDataClass()
                {
                    ItemKey = dataItem.Key,
                    ItemValue = dataItem.Value
                });
            }

            //其他数据之转存
            settingSaveData.IsJoystickVibration = IsJoystickVibration;
            // Reading the property rather than the field means that a first read here, before any
            // load, runs the default video setup in the SettingVideoData getter, which switches
            // the screen mode and resolution.
            settingSaveData.SettingVideoData = SettingVideoData;
            // The stored resolution string has the same "WidthxHeight" form as the entries of
            // SupportResolutionList, and is turned into a Resolution so its width and height can
            // be written to the registry below.
            Resolution currentResolution = settingSaveData.SettingVideoData.ResolutionValue.TryParseResolution();
            // The mode written is the one the screen is in now, read from Screen.fullScreenMode,
            // not the IsFullScreenMode flag in the stored video data; the enum is written as its
            // integer value.
            ModifyRegeditKeyValue(regeditScreenFullscreenModeKey, (int)Screen.fullScreenMode);
            // Width and height come from the stored resolution string, not from the current screen
            // size, so the registry follows the setting even before the screen has been resized to
            // it.
            ModifyRegeditKeyValue(regeditScreenResolutionWidthKey, currentResolution.width);
            ModifyRegeditKeyValue(regeditScreenResolutionHeightKey, currentResolution.height);
            // Sound and language are read through their properties as well, so values that were
            // never set become defaults (0.5 volumes, a language taken from the system) before
            // they are stored.
            settingSaveData.SettingSoundData = SettingSoundData;
            settingSaveData.LanguageType = LanguageType;
            // Returns the shared instance; after this getter runs it is never null.
            return settingSaveData;
        }
    }

    /// <summary>
    /// 游戏控制 输入方式
    /// </summary>
    public GameControlInputTypeEnum GameControlInputType { get; private set; }

    /// <summary>
    /// 默认游戏控制 键盘键位值字典
    /// </summary>
    private Dictionary<GameControlEnum, KeyCode[]> DefaultGameControlKeyboardDictionary
    {
        // Builds a new dictionary on every read, so the lazy getters and
        // ResetDefaultGameControlDictionary each receive their own copy, and later edits to the
        // bindings cannot change these defaults.
        get
        {
            // Each control maps to an array of keys, and any one of them triggers it. In-game and
            // global controls get three slots, with KeyCode.None filling the unused ones, while
            // the UI and bag controls list only the keys they use.
            Dictionary<GameControlEnum, KeyCode[]> gameControlDictionary = new();
            //玩家主角控制
            gameControlDictionary.Add(GameControlEnum.上, new KeyCode[] { KeyCode.W, KeyCode.UpArrow, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.下, new KeyCode[] { KeyCode.S, KeyCode.DownArrow, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.左, new KeyCode[] { KeyCode.A, KeyCode.LeftArrow, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.右, new KeyCode[] { KeyCode.D, KeyCode.RightArrow, KeyCode.None });
            // Space is bound both here and to 确认, so one Space press reports true for 跳跃 and for
            // 确认 when both are polled, because each control is checked on its own.
            gameControlDictionary.Add(GameControlEnum.跳跃, new KeyCode[] { KeyCode.Space, KeyCode.None, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.闪避, new KeyCode[] { KeyCode.LeftControl, KeyCode.None, KeyCode.None });
            // Mouse buttons are stored as KeyCode values too; GetGameControlInput sends them
            // through its default branch, so clicking marks the input type as keyboard and mouse.
            gameControlDictionary.Add(GameControlEnum.左武器, new KeyCode[] { KeyCode.Mouse0, KeyCode.Z, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.右武器, new KeyCode[] { KeyCode.Mouse1, KeyCode.X, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.左道具, new KeyCode[] { KeyCode.Q, KeyCode.None, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.右道具, new KeyCode[] { KeyCode.E, KeyCode.None, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.恢复HP道具, new KeyCode[] { KeyCode.F, KeyCode.None, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.互动, new KeyCode[] { KeyCode.R, KeyCode.None, KeyCode.None });
            //游戏全局控制
            gameControlDictionary.Add(GameControlEnum.暂停, new KeyCode[] { KeyCode.Escape, KeyCode.None, KeyCode.None });
            // Each array slot that holds a real key counts on its own: Tab and M both open the
            // map.
            gameControlDictionary.Add(GameControlEnum.查看地图, new KeyCode[] { KeyCode.Tab, KeyCode.M, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.地图_定位, new KeyCode[] { KeyCode.H, KeyCode.None, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.地图_放大, new KeyCode[] { KeyCode.U, KeyCode.None, KeyCode.None });
            gameControlDictionary.Add(GameControlEnum.地图_缩小, new KeyCode[] { KeyCode.O, KeyCode.None, KeyCode.None });
            //UI界面的操作控制
            gameControlDictionary.Add(GameControlEnum.确认, new KeyCode[] { KeyCode.Space, KeyCode.Return, KeyCode.KeypadEnter });
            // Escape is also the only 暂停 key, so an Escape press reports true for both 暂停 and 取消.
            gameControlDictionary.Add(GameControlEnum.取消, new KeyCode[] { KeyCode.Escape });
            //UI武器背包的操作控制
            gameControlDictionary.Add(GameControlEnum.存放武器背包, new KeyCode[] { KeyCode.Y });
            // R is also bound to 互动, Y here is shared by 存放武器背包 and 交换左右道具, and X is also 右武器's
            // second key; a press of any of these reports true for every control that lists it.
            gameControlDictionary.Add(GameControlEnum.取出左武器背包, new KeyCode[] { KeyCode.R });
            gameControlDictionary.Add(GameControlEnum.取出右武器背包, new KeyCode[] { KeyCode.T });
            gameControlDictionary.Add(GameControlEnum.交换左右武器, new KeyCode[] { KeyCode.X });
            gameControlDictionary.Add(GameControlEnum.交换左右道具, new KeyCode[] { KeyCode.Y });
            return gameControlDictionary;
        }
    }

    /// <summary>
    /// 默认游戏控制 手柄键位值字典
    /// </summary>
    private Dictionary<GameControlEnum, KeyCode[]> DefaultGameControlJoystickDictionary
    {
        // Also builds a new dictionary on every read. JoystickButton10 to 19 are not read as pad
        // buttons here: GetGameControlInput treats each of them as one side of a pad axis, for
        // example 14 and 15 as the vertical axis above and below zero.
        get
        {
            Dictionary<GameControlEnum, KeyCode[]> gameControlDictionary = new();
            //玩家主角控制
            gameControlDictionary.Add(GameControlEnum.上, new KeyCode[] { KeyCode.JoystickButton14, KeyCode.JoystickButton18 });
            gameControlDictionary.Add(GameControlEnum.下, new KeyCode[] { KeyCode.JoystickButton15, KeyCode.JoystickButton19 });
            gameControlDictionary.Add(GameControlEnum.左, new KeyCode[] { KeyCode.JoystickButton12, KeyCode.JoystickButton16 });
            gameControlDictionary.Add(GameControlEnum.右, new KeyCode[] { KeyCode.JoystickButton13, KeyCode.JoystickButton17 });
            // JoystickButton0 also serves as 确认 and JoystickButton1 as 取消, so jump and dodge share
            // their buttons with menu confirm and cancel.
            gameControlDictionary.Add(GameControlEnum.跳跃, new KeyCode[] { KeyCode.JoystickButton0 });
            gameControlDictionary.Add(GameControlEnum.闪避, new KeyCode[] { KeyCode.JoystickButton1 });
            gameControlDictionary.Add(GameControlEnum.左武器, new KeyCode[] { KeyCode.JoystickButton2 });
            gameControlDictionary.Add(GameControlEnum.右武器, new KeyCode[] { KeyCode.JoystickButton3 });
            // 左道具 and 右道具 use the two sides of Joystick_3rdAxis (10 below zero, 11 above); the map
            // zoom controls reuse the same pair with the sides swapped.
            gameControlDictionary.Add(GameControlEnum.左道具, new KeyCode[] { KeyCode.JoystickButton10 });
            gameControlDictionary.Add(GameControlEnum.右道具, new KeyCode[] { KeyCode.JoystickButton11 });
            gameControlDictionary.Add(GameControlEnum.恢复HP道具, new KeyCode[] { KeyCode.JoystickButton4 });
            gameControlDictionary.Add(GameControlEnum.互动, new KeyCode[] { KeyCode.JoystickButton5 });
            //游戏全局控制
            gameControlDictionary.Add(GameControlEnum.暂停, new KeyCode[] { KeyCode.JoystickButton7 });
            gameControlDictionary.Add(GameControlEnum.查看地图, new KeyCode[] { KeyCode.JoystickButton6 });
            gameControlDictionary.Add(GameControlEnum.地图_定位, new KeyCode[] { KeyCode.JoystickButton9 });
            gameControlDictionary.Add(GameControlEnum.地图_放大, new KeyCode[] { KeyCode.JoystickButton11 });
            gameControlDictionary.Add(GameControlEnum.地图_缩小, new KeyCode[] { KeyCode.JoystickButton10 });
            //UI界面的操作控制
            gameControlDictionary.Add(GameControlEnum.确认, new KeyCode[] { KeyCode.JoystickButton0 });
            gameControlDictionary.Add(GameControlEnum.取消, new KeyCode[] { KeyCode.JoystickButton1 });
            //UI武器背包的操作控制
            gameControlDictionary.Add(GameControlEnum.存放武器背包, new KeyCode[] { KeyCode.JoystickButton3 });
            gameControlDictionary.Add(GameControlEnum.取出左武器背包, new KeyCode[] { KeyCode.JoystickButton4 });
            gameControlDictionary.Add(GameControlEnum.取出右武器背包, new KeyCode[] { KeyCode.JoystickButton5 });
            gameControlDictionary.Add(GameControlEnum.交换左右武器, new KeyCode[] { KeyCode.JoystickButton2 });
            gameControlDictionary.Add(GameControlEnum.交换左右道具, new KeyCode[] { KeyCode.JoystickButton3 });
            return gameControlDictionary;
        }
    }

    /// <summary>
    /// 不能改变的 游戏控制 键盘组合键
    /// </summary>
    public List<GameControlEnum> ExcludeChangeGameControl_Keyboard { get; } = new()
    {
        //UI界面的操作控制
        GameControlEnum.确认,
        GameControlEnum.取消,
    };

    /// <summary>
    /// 不能改变的 游戏控制 手柄组合键
    /// </summary>
    public List<GameControlEnum> ExcludeChangeGameControl_Joystick { get; } = new()
    {
        //UI界面的操作控制
        GameControlEnum.确认,
        GameControlEnum.取消,
    };

    /// <summary>
    /// 游戏控制 键盘键位值字典
    /// </summary>
    public Dictionary<GameControlEnum, KeyCode[]> GameControlDictionary_Keyboard
    {
        // Falls back to the default keyboard bindings on first read. The dictionary returned is
        // the live one: callers that edit it change the bindings at once, but polling only sees
        // the change after UpdateGameControlDictionary rebuilds the merged lookup.
        get
        {
            if (gameControlDictionary_Keyboard == null)
            {
                gameControlDictionary_Keyboard = DefaultGameControlKeyboardDictionary;
            }
            return gameControlDictionary_Keyboard;
        }
    }
    /// <summary>
    /// Null until the first read or a load; LoadSettingData and ResetDefaultGameControlDictionary
    /// replace it as a whole rather than editing it.
    /// </summary>
    private Dictionary<GameControlEnum, KeyCode[]> gameControlDictionary_Keyboard;

    /// <summary>
    /// 游戏控制 手柄键位值字典
    /// </summary>
    public Dictionary<GameControlEnum, KeyCode[]> GameControlDictionary_Joystick
    {
        // Same lazy default as the keyboard dictionary, and the same rule applies: edits reach
        // polling only after UpdateGameControlDictionary runs.
        get
        {
            if (gameControlDictionary_Joystick == null)
            {
                gameControlDictionary_Joystick = DefaultGameControlJoystickDictionary;
            }
            return gameControlDictionary_Joystick;
        }
    }
    /// <summary>
    /// Null until the first read or a load, and replaced as a whole like the keyboard dictionary.
    /// </summary>
    private Dictionary<GameControlEnum, KeyCode[]> gameControlDictionary_Joystick;

    /// <summary>
    /// 游戏控制 键位值字典
    /// </summary>
    private Dictionary<GameControlEnum, List<KeyCode>> gameControlDictionary
    {
        // This merged lookup is what GetGameControlInput reads. It is built on first use, so the
        // first poll also raises the 更新按键键位值 event through UpdateGameControlDictionary.
        get
        {
            if (_gameControlDictionary == null)
            {
                UpdateGameControlDictionary();
            }
            return _gameControlDictionary;
        }
    }
    /// <summary>
    /// Holds one list per control, with keyboard keys first and pad keys after them; only
    /// UpdateGameControlDictionary assigns it.
    /// </summary>
    private Dictionary<GameControlEnum, List<KeyCode>> _gameControlDictionary;

    /// <summary>
    /// 手柄震动状态
    /// </summary>
    public bool IsJoystickVibration { get; set; } = false;

    /// <summary>
    /// 影像设定
    /// </summary>
    public SettingVideoDataClass SettingVideoData
    {
        // When nothing has been loaded, the first read does more than return defaults. It switches
        // the screen to exclusive full screen at 1920x1080, turns vertical sync on, caps the frame
        // rate at 60, and then stores matching values.
        get
        {
            if (settingVideoData == null)
            {
                //首次进游戏需加载的设置表（只需加载影像数据）
                Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;

                int vSyncCount = 1;
                // Above 60 Hz vertical sync waits for several refreshes a frame so the rate lands
                // near 60; at 60 Hz or less one sync per refresh is kept.
                if (Screen.currentResolution.refreshRate > 60)
                {
                    // A 120 Hz display gives 120 / 60 = 2 and a 75 Hz one truncates to 1; the
                    // clamp keeps the result between 1 and 4.
                    vSyncCount = Mathf.Clamp(Screen.currentResolution.refreshRate / 60, 1, 4);
                }
                QualitySettings.vSyncCount = vSyncCount;
                Application.targetFrameRate = 60;
                // The resolution is parsed from the same string that is stored below, so the
                // screen and the stored ResolutionValue agree; the last argument asks for 60 Hz.
                Resolution currentResolution = "1920x1080".TryParseResolution();
                Screen.SetResolution(currentResolution.width, currentResolution.height, FullScreenMode.ExclusiveFullScreen, 60);
                // IsFullScreenMode and IsVerticalSync are set to true to match what was just
                // applied; later reads return this object without touching the screen again.
                settingVideoData = new SettingVideoDataClass()
                {
                    IsFullScreenMode = true,
                    IsVerticalSync = true,
                    ResolutionValue = "1920x1080",
                };
            }
            return settingVideoData;
        }
    }
    /// <summary>
    /// Null until the first read or a load. LoadSettingData may set it back to null from a file,
    /// and then the next read runs the default setup again.
    /// </summary>
    private SettingVideoDataClass settingVideoData;

    /// <summary>
    /// 支持的螢幕解析度列表
    /// </summary>
    public List<string> SupportResolutionList { get; } = new()
    {
        "1280x720",
        "1600x900",
        "1920x1080",
    };

    /// <summary>
    /// 音效设定
    /// </summary>
    public SettingSoundDataClass SettingSoundData
    {
        // Sets every channel unmuted at volume 0.5 when nothing was loaded; unlike the video
        // getter, it changes no engine state.
        get
        {
            if (settingSoundData == null)
            {
                //默认音效配置
                settingSoundData = new SettingSoundDataClass()
                {
                    IsBackGroundMusicMute = false,
                    BackGroundMusicVolume = 0.5f,
                    IsEffectSoundMute = false,
                    EffectSoundVolume = 0.5f,
                    IsUISoundMute = false,
                    UISoundVolume = 0.5f,
                };
            }
            return settingSoundData;
        }
    }
    /// <summary>
    /// Same rule as video: a load may leave it null, and the next read then restores these
    /// defaults.
    /// </summary>
    private SettingSoundDataClass settingSoundData;

    /// <summary>
    /// 当前语世界言种类
    /// </summary>
    public LanguageTypeEnum LanguageType
    {
        // LanguageTypeEnum.Null marks a language not yet chosen. The first read picks one from the
        // system language, so until a saved or set value replaces it, the result depends on the
        // player's system.
        get
        {
            // The check is on the field, so setting LanguageType to Null later makes the next read
            // detect the system language again.
            if (languageType == LanguageTypeEnum.Null)
            {
                //默认
                languageType = LanguageTypeEnum.简体中文;
                //根据系统来读取配置表
                switch (Application.systemLanguage)
                {
                    // The generic Chinese and Simplified Chinese system languages both map to
                    // 简体中文, and Traditional Chinese maps to 繁體中文. Every other language, English
                    // included, falls back to English, so the 简体中文 assigned before the switch is
                    // always overwritten.
                    case SystemLanguage.ChineseSimplified:
                    case SystemLanguage.Chinese:
                        languageType = LanguageTypeEnum.简体中文;
                        break;
                    case SystemLanguage.ChineseTraditional:
                        languageType = LanguageTypeEnum.繁體中文;
                        break;
                    case SystemLanguage.English:
                        languageType = LanguageTypeEnum.English;
                        break;
                    default:
                        languageType = LanguageTypeEnum.English;
                        break;
                }
            }
            //返回
            return languageType;
        }
        // Stores any value as given, Null included.
        set
        {
            languageType = value;
        }
    }
    /// <summary>
    /// Starts as Null so that the getter's detection runs on the first read.
    /// </summary>
    private LanguageTypeEnum languageType = LanguageTypeEnum.Null;

    /// <summary>
    /// 加载设置数据
    /// </summary>
    /// <param name="fileData">存档数据</param>
    public void LoadSettingData(BaseFileDataClass fileData = null)
    {
        //设置数据
        if (fileData != null && fileData.SettingData != null)
        {
            //游戏控制键盘键位值字典
            List<GameControlDictionaryItemDataClass> gameControlKeyboardDictionaryData = fileData.SettingData.GameControlKeyboardDictionaryData;
            // A null or empty saved list keeps the keyboard bindings already in place, whether
            // defaults or earlier loaded ones.
            if (gameControlKeyboardDictionaryData != null && gameControlKeyboardDictionaryData.Count > 0)
            {
                // The saved items replace the current dictionary as a whole, so a control missing
                // from the save ends up with no keyboard binding rather than its default.
                gameControlDictionary_Keyboard = new();
                for (int i = 0; i < gameControlKeyboardDictionaryData.Count; i++)
                {
                    // Dictionary.Add throws ArgumentException if the saved list holds the same
                    // control twice, and that stops the rest of the load.
                    gameControlDictionary_Keyboard.Add(gameControlKeyboardDictionaryData[i].ItemKey, gameControlKeyboardDictionaryData[i].ItemValue);
                }
            }
            //游戏控制手柄键位值字典
            List<GameControlDictionaryItemDataClass> gameControlJoystickDictionaryData = fileData.SettingData.GameControlJoystickDictionaryData;
            // Pad bindings load under the same rules. This method does not rebuild the merged
            // lookup: if polling has already built it, the loaded bindings take effect only once
            // UpdateGameControlDictionary is called.
            if (gameControlJoystickDictionaryData != null && gameControlJoystickDictionaryData.Count > 0)
            {
                gameControlDictionary_Joystick = new();
                for (int i = 0; i < gameControlJoystickDictionaryData.Count; i++)
                {
                    gameControlDictionary_Joystick.Add(gameControlJoystickDictionaryData[i].ItemKey, gameControlJoystickDictionaryData[i].ItemValue);
                }
            }

            //其他设置值
            IsJoystickVibration = fileData.SettingData.IsJoystickVibration;
            // Video and sound are copied as saved, even when null; a null value is replaced by
            // defaults on its next read, which for video happens just below.
            settingVideoData = fileData.SettingData.SettingVideoData;
            settingSoundData = fileData.SettingData.SettingSoundData;
            // Goes through the setter, so a saved Null leads to system detection on the next read.
            LanguageType = fileData.SettingData.LanguageType;
        }

        //加载影像数据
        Screen.fullScreenMode = SettingVideoData.IsFullScreenMode ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.Windowed;
        // Read through the property: if no file was given or the file held no video data, this
        // read runs the default video setup first, and the lines below then apply the same values
        // again.
        int vSyncCount = SettingVideoData.IsVerticalSync ? 1 : 0;
        // With sync on and a refresh rate above 60, a divisor keeps the synced rate near 60:
        // 144 Hz gives 144 / 60 = 2, 240 Hz gives 4, and anything from 300 Hz up is clamped to 4.
        // Integer division truncates, so 100 Hz gives 1.
        if (SettingVideoData.IsVerticalSync)
        {
            if (Screen.currentResolution.refreshRate > 60)
            {
                vSyncCount = Mathf.Clamp(Screen.currentResolution.refreshRate / 60, 1, 4);
            }
        }
        else
        {
            // With sync off the 60 frame target caps the rate instead.
            if (Screen.currentResolution.refreshRate > 60)
            {
                vSyncCount = 0;
            }
        }
        // The count ends as 0 with sync off, or as 1 to 4 with sync on.
        QualitySettings.vSyncCount = vSyncCount;
        Application.targetFrameRate = 60;
        // Parsed from the stored string; the window mode passed matches the one set on
        // Screen.fullScreenMode above, and 60 Hz is the requested refresh rate.
        Resolution currentResolution = SettingVideoData.ResolutionValue.TryParseResolution();
        Screen.SetResolution(currentResolution.width, currentResolution.height, SettingVideoData.IsFullScreenMode ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.Windowed, 60);
    }

    /// <summary>
    /// 手柄摇杆8轴向的单向按下状态 用于只能执行一次
    /// </summary>
    private bool joystick3rdAxisDown, joystickHorizontalDown, joystickVerticalDown, joystick6thAxisDown, joystick7thAxisDown;

    /// <summary>
    /// 获得 游戏控制 的输入状态（输入数值之获得）
    /// </summary>
    /// <param name="getKeyStatus">获得键的状态</param>
    /// <param name="gameControl">游戏监听的控制操作</param>
    public bool GetGameControlInput(GetKeyStatusEnum getKeyStatus, GameControlEnum gameControl)
    {
        //记录旧值进行判断是否有修改
        GameControlInputTypeEnum gameControlInputType = GameControlInputType;
        // Stays false when the control has no entry or an empty key list; in that case the input
        // type also stays unchanged.
        bool status = false;
        // Reading gameControlDictionary builds the merged lookup on the first poll.
        if (gameControlDictionary.ContainsKey(gameControl))
        {
            List<KeyCode> value = gameControlDictionary[gameControl];
            // Keys are tried in list order, keyboard keys before pad keys. Each mode below stops
            // at the first key that matches, so that key decides which input type is recorded.
            if (value != null && value.Count > 0)
            {
                //根据状态进行输入判断
                switch (getKeyStatus)
                {
                    //按下键-遍历方式
                    case GetKeyStatusEnum.按下键:
                        //遍历键位数据值
                        foreach (KeyCode valueItem in value)
                        {
                            // JoystickButton10 to 19 have their own cases that read axis
                            // directions, so pad buttons with those numbers are never polled as
                            // buttons; only JoystickButton0 to 9 are read as buttons.
                            switch (valueItem)
                            {
                                //手柄案件（手柄摇杆）
                                case KeyCode.JoystickButton0:
                                case KeyCode.JoystickButton1:
                                case KeyCode.JoystickButton2:
                                case KeyCode.JoystickButton3:
                                case KeyCode.JoystickButton4:
                                case KeyCode.JoystickButton5:
                                case KeyCode.JoystickButton6:
                                case KeyCode.JoystickButton7:
                                case KeyCode.JoystickButton8:
                                case KeyCode.JoystickButton9:
                                    // A pad button press in this frame marks the input type as
                                    // pad.
                                    if (Input.GetKeyDown(valueItem))
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                //手柄第3轴（手柄摇杆）
                                case KeyCode.JoystickButton10:
                                    // An axis has no built-in "pressed this frame" signal, so a
                                    // per-axis flag stands in for one. The first poll that sees
                                    // the axis on this side reports true and sets the flag, and
                                    // later polls report false until a 抬起键 poll sees the axis at
                                    // exactly 0 and clears it.
                                    if (!joystick3rdAxisDown && Input.GetAxisRaw("Joystick_3rdAxis") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystick3rdAxisDown = true;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton11:
                                    // Both sides of an axis share one flag, so after a push to one
                                    // side, the other side cannot report a press either until the
                                    // flag is cleared.
                                    if (!joystick3rdAxisDown && Input.GetAxisRaw("Joystick_3rdAxis") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystick3rdAxisDown = true;
                                        status = true;
                                    }
                                    break;
                                //手柄摇杆轴（手柄摇杆）
                                case KeyCode.JoystickButton12:
                                    // Same scheme for the horizontal axis: below zero is
                                    // JoystickButton12 and above zero is JoystickButton13.
                                    if (!joystickHorizontalDown && Input.GetAxisRaw("Joystick_Horizontal") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystickHorizontalDown = true;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton13:
                                    if (!joystickHorizontalDown && Input.GetAxisRaw("Joystick_Horizontal") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystickHorizontalDown = true;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton14:
                                    // For the vertical axis, above zero counts as JoystickButton14
                                    // and below zero as JoystickButton15. Any value past zero
                                    // counts here, with none of the 0.75 threshold used by the
                                    // held check.
                                    if (!joystickVerticalDown && Input.GetAxisRaw("Joystick_Vertical") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystickVerticalDown = true;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton15:
                                    if (!joystickVerticalDown && Input.GetAxisRaw("Joystick_Vertical") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystickVerticalDown = true;
                                        status = true;
                                    }
                                    break;
                                //手柄第6轴（手柄摇杆）
                                case KeyCode.JoystickButton16:
                                    // The 6th axis reads below zero as JoystickButton16 and above
                                    // zero as JoystickButton17.
                                    if (!joystick6thAxisDown && Input.GetAxisRaw("Joystick_6thAxis") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystick6thAxisDown = true;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton17:
                                    if (!joystick6thAxisDown && Input.GetAxisRaw("Joystick_6thAxis") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystick6thAxisDown = true;
                                        status = true;
                                    }
                                    break;
                                //手柄第7轴（手柄摇杆）
                                case KeyCode.JoystickButton18:
                                    // The 7th axis is read the other way round from the 6th: above
                                    // zero is JoystickButton18, which the default pad bindings use
                                    // for 上.
                                    if (!joystick7thAxisDown && Input.GetAxisRaw("Joystick_7thAxis") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystick7thAxisDown = true;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton19:
                                    if (!joystick7thAxisDown && Input.GetAxisRaw("Joystick_7thAxis") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        joystick7thAxisDown = true;
                                        status = true;
                                    }
                                    break;
                                default:
                                    // Any other key, mouse buttons included, uses Unity's own
                                    // per-frame down state and marks the input type as keyboard
                                    // and mouse.
                                    if (Input.GetKeyDown(valueItem))
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.键盘鼠标;
                                        status = true;
                                    }
                                    break;
                            }
                            // Stops at the first key that fired, so a later key in the list cannot
                            // overwrite the input type or set a second axis flag in the same poll.
                            if (status)
                            {
                                break;
                            }
                        }
                        break;
                    //长按键-遍历方式
                    case GetKeyStatusEnum.长按键:
                        //遍历键位数据值
                        foreach (KeyCode valueItem in value)
                        {
                            // Held checks read the current key or axis state on each poll and
                            // leave the axis flags alone, so they report true on every frame the
                            // input stays held.
                            switch (valueItem)
                            {
                                //手柄案件（手柄摇杆）
                                case KeyCode.JoystickButton0:
                                case KeyCode.JoystickButton1:
                                case KeyCode.JoystickButton2:
                                case KeyCode.JoystickButton3:
                                case KeyCode.JoystickButton4:
                                case KeyCode.JoystickButton5:
                                case KeyCode.JoystickButton6:
                                case KeyCode.JoystickButton7:
                                case KeyCode.JoystickButton8:
                                case KeyCode.JoystickButton9:
                                    if (Input.GetKey(valueItem))
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                //手柄第3轴（手柄摇杆）
                                case KeyCode.JoystickButton10:
                                    // Any value below zero counts as held on this side of the 3rd
                                    // axis.
                                    if (Input.GetAxisRaw("Joystick_3rdAxis") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton11:
                                    if (Input.GetAxisRaw("Joystick_3rdAxis") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                //手柄摇杆轴（手柄摇杆）
                                case KeyCode.JoystickButton12:
                                    if (Input.GetAxisRaw("Joystick_Horizontal") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton13:
                                    if (Input.GetAxisRaw("Joystick_Horizontal") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton14:
                                    // Only the vertical axis needs at least 0.75 to count as held.
                                    // For example, with the stick at 0.5 upward, 按下键 reports true
                                    // for JoystickButton14 but 长按键 does not.
                                    if (Input.GetAxisRaw("Joystick_Vertical") >= 0.75f)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton15:
                                    // The same threshold applies below zero: -0.75 or lower counts
                                    // as held down.
                                    if (Input.GetAxisRaw("Joystick_Vertical") <= -0.75f)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                //手柄第6轴（手柄摇杆）
                                case KeyCode.JoystickButton16:
                                    if (Input.GetAxisRaw("Joystick_6thAxis") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton17:
                                    if (Input.GetAxisRaw("Joystick_6thAxis") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                //手柄第7轴（手柄摇杆）
                                case KeyCode.JoystickButton18:
                                    if (Input.GetAxisRaw("Joystick_7thAxis") > 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton19:
                                    if (Input.GetAxisRaw("Joystick_7thAxis") < 0)
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.手柄摇杆;
                                        status = true;
                                    }
                                    break;
                                default:
                                    // Keys other than the pad codes use Unity's held state and
                                    // mark the input type as keyboard and mouse.
                                    if (Input.GetKey(valueItem))
                                    {
                                        gameControlInputType = GameControlInputTypeEnum.键盘鼠标;
                                        status = true;
                                    }
                                    break;
                            }
                            if (status)
                            {
                                break;
                            }
                        }
                        break;
                    //抬起键-遍历方式
                    case GetKeyStatusEnum.抬起键:
                        // Release checks never change the input type. They only report true and,
                        // for axes, clear the flag set by 按下键.
                        foreach (KeyCode valueItem in value)
                        {
                            //遍历键位数据值
                            switch (valueItem)
                            {
                                //手柄案件（手柄摇杆）
                                case KeyCode.JoystickButton0:
                                case KeyCode.JoystickButton1:
                                case KeyCode.JoystickButton2:
                                case KeyCode.JoystickButton3:
                                case KeyCode.JoystickButton4:
                                case KeyCode.JoystickButton5:
                                case KeyCode.JoystickButton6:
                                case KeyCode.JoystickButton7:
                                case KeyCode.JoystickButton8:
                                case KeyCode.JoystickButton9:
                                    // Pad buttons use Unity's per-frame up state, with no flag
                                    // involved.
                                    if (Input.GetKeyUp(valueItem))
                                    {
                                        status = true;
                                    }
                                    break;
                                //手柄第3轴（手柄摇杆）
                                case KeyCode.JoystickButton10:
                                    // An axis counts as released only when it reads exactly 0, and
                                    // only if an earlier 按下键 poll set its flag. A stick resting
                                    // slightly off centre keeps the flag set, and that blocks
                                    // further presses on that axis.
                                    if (joystick3rdAxisDown && Input.GetAxisRaw("Joystick_3rdAxis") == 0)
                                    {
                                        joystick3rdAxisDown = false;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton11:
                                    // Both sides of the 3rd axis clear the same flag, so a release
                                    // after a push either way is reported by whichever side is
                                    // polled first.
                                    if (joystick3rdAxisDown && Input.GetAxisRaw("Joystick_3rdAxis") == 0)
                                    {
                                        joystick3rdAxisDown = false;
                                        status = true;
                                    }
                                    break;
                                //手柄摇杆轴（手柄摇杆）
                                case KeyCode.JoystickButton12:
                                    // The horizontal axis is released the same way, through its
                                    // one shared flag.
                                    if (joystickHorizontalDown && Input.GetAxisRaw("Joystick_Horizontal") == 0)
                                    {
                                        joystickHorizontalDown = false;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton13:
                                    if (joystickHorizontalDown && Input.GetAxisRaw("Joystick_Horizontal") == 0)
                                    {
                                        joystickHorizontalDown = false;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton14:
                                    if (joystickVerticalDown && Input.GetAxisRaw("Joystick_Vertical") == 0)
                                    {
                                        joystickVerticalDown = false;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton15:
                                    if (joystickVerticalDown && Input.GetAxisRaw("Joystick_Vertical") == 0)
                                    {
                                        joystickVerticalDown = false;
                                        status = true;
                                    }
                                    break;
                                //手柄第6轴（手柄摇杆）
                                case KeyCode.JoystickButton16:
                                    if (joystick6thAxisDown && Input.GetAxisRaw("Joystick_6thAxis") == 0)
                                    {
                                        joystick6thAxisDown = false;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton17:
                                    if (joystick6thAxisDown && Input.GetAxisRaw("Joystick_6thAxis") == 0)
                                    {
                                        joystick6thAxisDown = false;
                                        status = true;
                                    }
                                    break;
                                //手柄第7轴（手柄摇杆）
                                case KeyCode.JoystickButton18:
                                    if (joystick7thAxisDown && Input.GetAxisRaw("Joystick_7thAxis") == 0)
                                    {
                                        joystick7thAxisDown = false;
                                        status = true;
                                    }
                                    break;
                                case KeyCode.JoystickButton19:
                                    if (joystick7thAxisDown && Input.GetAxisRaw("Joystick_7thAxis") == 0)
                                    {
                                        joystick7thAxisDown = false;
                                        status = true;
                                    }
                                    break;
                                default:
                                    // Keyboard and mouse keys use Unity's per-frame up state.
                                    if (Input.GetKeyUp(valueItem))
                                    {
                                        status = true;
                                    }
                                    break;
                            }
                            // The first key reporting a release ends the loop, so an axis flag for
                            // a later key in this control's list stays set until the next release
                            // poll.
                            if (status)
                            {
                                break;
                            }
                        }
                        break;
                }
            }
        }
        // The type changes only when the detected device differs from the current one, so the
        // event in ChangeGameControlInputType fires once per device switch rather than on every
        // poll.
        if (GameControlInputType != gameControlInputType)
        {
            ChangeGameControlInputType(gameControlInputType);
        }
        // True when any one of the control's keys matched the requested state in this poll.
        return status;
    }

    /// <summary>
    /// 切换使用的输入方式类型
    /// </summary>
    /// <param name="gameControlInputType"></param>
    public void ChangeGameControlInputType(GameControlInputTypeEnum gameControlInputType)
    {
        // When called directly, this stores the type and raises 切换使用按键方式 even if the type is
        // unchanged.
        GameControlInputType = gameControlInputType;
        // The event is raised after the new type is stored, so listeners that read
        // GameControlInputType see the new value.
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.切换使用按键方式);
    }

    /// <summary>
    /// 重载默认 游戏控制 按键字典
    /// </summary>
    /// <param name="gameControlInputType">输入方式</param>
    public void ResetDefaultGameControlDictionary(GameControlInputTypeEnum gameControlInputType)
    {
        // Only the device given is reset. Any other input type value resets nothing, but the
        // merged lookup is still rebuilt below.
        switch (gameControlInputType)
        {
            case GameControlInputTypeEnum.手柄摇杆:
                gameControlDictionary_Joystick = DefaultGameControlJoystickDictionary;
                break;
            case GameControlInputTypeEnum.键盘鼠标:
                gameControlDictionary_Keyboard = DefaultGameControlKeyboardDictionary;
                break;
        }
        // Rebuilding is what lets polling see the reset bindings; it also raises 更新按键键位值.
        UpdateGameControlDictionary();
    }

    /// <summary>
    /// 更新 游戏控制 按键字典
    /// </summary>
    public void UpdateGameControlDictionary()
    {
        // A new dictionary replaces the old one, so lists taken from the old one keep their
        // contents.
        _gameControlDictionary = new();
        //键盘
        if (GameControlDictionary_Keyboard != null)
        {
            // Reading through the property fills in the default keyboard bindings if none are set.
            foreach (KeyValuePair<GameControlEnum, KeyCode[]> valueItem in GameControlDictionary_Keyboard)
            {
                List<KeyCode> keyCodes = new();
                // Each list is a new copy of the binding array, so appending pad keys below leaves
                // the keyboard array unchanged.
                keyCodes.AddRange(valueItem.Value);
                _gameControlDictionary.Add(valueItem.Key, keyCodes);
            }
        }
        //手柄
        if (GameControlDictionary_Joystick != null)
        {
            // Reading through the property fills in the default pad bindings if none are set.
            foreach (KeyValuePair<GameControlEnum, KeyCode[]> valueItem in GameControlDictionary_Joystick)
            {
                // For a control bound on both devices, pad keys go after the keyboard keys. With
                // the defaults, 上 becomes W, UpArrow, None, JoystickButton14, JoystickButton18,
                // and that order decides which key GetGameControlInput tries first.
                if (_gameControlDictionary.ContainsKey(valueItem.Key))
                {
                    _gameControlDictionary[valueItem.Key].AddRange(valueItem.Value);
                }
                else
                {
                    // A control that only the pad binds gets a list of its own.
                    List<KeyCode> keyCodes = new();
                    keyCodes.AddRange(valueItem.Value);
                    _gameControlDictionary.Add(valueItem.Key, keyCodes);
                }
            }
        }
        //事件通知
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.更新按键键位值);
    }

    /// <summary>
    /// 更改本机注册表 键值之值
    /// </summary>
    /// <param name="key">参数之键名</param>
    /// <param name="value">参数之键值</param>
    private void ModifyRegeditKeyValue(string key, object value)
    {
        // Opens the node writable; if the node does not exist nothing is written. A value is only
        // overwritten when it already exists under that name, so this never creates new registry
        // values.
        // Off Windows there is no registry (CurrentUser is null): like a missing node, nothing is written.
        RegistryKey regKey = Registry.CurrentUser?.OpenSubKey(regeditNodePath, true);
        if (regKey != null)
        {
            if (regKey.GetValue(key) != null)
            {
                // Called here only with int values, which RegistryKey.SetValue stores as DWORD
                // values.
                regKey.SetValue(key, value);
            }
            // Closes the key opened above once the optional write is done.
            regKey.Close();
        }
    }
}
