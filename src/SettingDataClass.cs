/*
 * Serializable player settings, held by BaseFileDataClass. They cover key bindings for keyboard
 * and joystick as separate lists of action-to-keys entries, the joystick vibration switch, video
 * and sound sub-records, and the chosen language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SettingDataClass
{
    /// <summary>
    /// Unity's serializer does not store Dictionary, so bindings are kept as a list of entries;
    /// nothing here stops one GameControlEnum key from appearing more than once.
    /// </summary>
    [SerializeField]
    private List<GameControlDictionaryItemDataClass> gameControlKeyboardDictionaryData;//遊戲鍵盤按鍵
    public List<GameControlDictionaryItemDataClass> GameControlKeyboardDictionaryData { get { return this.gameControlKeyboardDictionaryData; } set { this.gameControlKeyboardDictionaryData = value; } }

    [SerializeField]
    private List<GameControlDictionaryItemDataClass> gameControlJoystickDictionaryData;//遊戲搖桿按鍵
    public List<GameControlDictionaryItemDataClass> GameControlJoystickDictionaryData { get { return this.gameControlJoystickDictionaryData; } set { this.gameControlJoystickDictionaryData = value; } }
    
    [SerializeField]
    private bool isJoystickVibration;//是否開啟搖桿震動
    public bool IsJoystickVibration { get { return this.isJoystickVibration; } set { this.isJoystickVibration = value; } }

    [SerializeField]
    private SettingVideoDataClass settingVideoData; //視訊設定資料
    public SettingVideoDataClass SettingVideoData { get { return this.settingVideoData; } set { this.settingVideoData = value; } }

    [SerializeField]
    private SettingSoundDataClass settingSoundData; //聲音設定資料
    public SettingSoundDataClass SettingSoundData { get { return this.settingSoundData; } set { this.settingSoundData = value; } }
    
    [SerializeField]
    private LanguageTypeEnum languageType; //選擇的語言
    public LanguageTypeEnum LanguageType { get { return this.languageType; } set { this.languageType = value; } }
}
