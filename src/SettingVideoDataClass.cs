/*
 * Serializable video settings: a full-screen flag, the resolution kept as a string, and vertical
 * sync, which starts on for new instances while full screen starts off.
 */
using System;
using UnityEngine;

[Serializable]
public class SettingVideoDataClass
{
    [SerializeField]
    private bool isFullScreenMode;//是否全螢幕
    public bool IsFullScreenMode { get { return this.isFullScreenMode; } set { this.isFullScreenMode = value; } }

    [SerializeField]
    private string resolutionValue;//解析度
    public string ResolutionValue { get { return this.resolutionValue; } set { this.resolutionValue = value; } }
    
    [SerializeField]
    private bool isVerticalSync = true;//是否開啟垂直垂直同步
    public bool IsVerticalSync { get { return this.isVerticalSync; } set { this.isVerticalSync = value; } }
}
