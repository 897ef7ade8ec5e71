/*
 * Shows the map choice panel: each map panel gets a pointer-down trigger that loads its scene, and
 * panels for maps already chosen are dimmed and labelled with their level number instead.
 * InitChooseMapPanel wires every map panel, the boss one included, to a fixed scene.
 * UpdataChooseMapPanel rebuilds the triggers of the six regular map panels from a base scene array
 * and the list of scenes chosen so far. The cancel input read in Update and every map choice both
 * go through ResumeGame, which hides the panel and the cursor and fires the global time restart
 * event; a map choice then also loads its scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// UI控制器(通关界面)
/// </summary>
public class UI_ChooseMapPanelController : UIController
{
    #region 字段

    /// <summary>
    /// 赛伯坦面板对象
    /// </summary>
    CanvasGroup mapItem_Cyber;
    /// <summary>
    /// 生命森林面板对象
    /// </summary>
    CanvasGroup mapItem_Forest;
    /// <summary>
    /// 女神峭壁面板对象
    /// </summary>
    CanvasGroup mapItem_Cliff;
    /// <summary>
    /// 王子城堡面板对象
    /// </summary>
    CanvasGroup mapItem_Castle;
    /// <summary>
    /// 湿热火山面板对象
    /// </summary>
    CanvasGroup mapItem_Volcanic;
    /// <summary>
    /// 冰雪高原面板对象
    /// </summary>
    CanvasGroup mapItem_IceField;
    /// <summary>
    /// Boss场景-城堡-女战士面板对象
    /// </summary>
    CanvasGroup mapItem_BossScene_Castle_FemaleWarrior;

    #endregion

    #region UI通关界面

    /// <summary>
    /// 编辑器函数
    /// </summary>
    protected override void Update()
    {
        //继续游戏（取消）
        bool isResumeGame = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消);
        // Checked every frame; a press of the cancel control closes the panel without loading any
        // map.
        if (isResumeGame)
        {
            //继续游戏
            ResumeGame();
        }
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void ResumeGame()
    {
        //显示/关闭面板
        ShowHidePanel(false);
        //鼠标光标显示
        Cursor.visible = false;
        //开启全局时间流逝
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间重启);
    }

    /// <summary>
    /// 初始化通关界面
    /// </summary>
    public void InitChooseMapPanel()
    {
        // Returns once all six regular map panels are cached, so repeated calls do not add
        // triggers again; Unity's bool test on a component is false for null and destroyed objects
        // alike, so a destroyed panel forces a fresh lookup.
        if (mapItem_Cyber && mapItem_Forest && mapItem_Cliff && mapItem_Castle && mapItem_Volcanic && mapItem_IceField)
        {
            return;
        }

        //组件赋值
        mapItem_Cyber = GetChildControl<CanvasGroup>("MapItem_Cyber");
        mapItem_Forest = GetChildControl<CanvasGroup>("MapItem_Forest");
        mapItem_Cliff = GetChildControl<CanvasGroup>("MapItem_Cliff");
        mapItem_Castle = GetChildControl<CanvasGroup>("MapItem_Castle");
        mapItem_Volcanic = GetChildControl<CanvasGroup>("MapItem_Volcanic");
        mapItem_IceField = GetChildControl<CanvasGroup>("MapItem_IceField");
        mapItem_BossScene_Castle_FemaleWarrior = GetChildControl<CanvasGroup>("MapItem_BossScene_Castle_FemaleWarrior");

        //移除游戏信息界面事件
        ToolExpand.RemoveAllEventTrigger(mapItem_Cyber.gameObject);
        // Triggers are cleared before new ones are added, so a second setup does not leave two
        // handlers that would each load the scene.
        ToolExpand.RemoveAllEventTrigger(mapItem_Forest.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_Cliff.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_Castle.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_Volcanic.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_IceField.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_BossScene_Castle_FemaleWarrior.gameObject);

        //添加游戏信息界面事件
        ToolExpand.AddEventTrigger(mapItem_Cyber.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.赛博); });
        // Each trigger fires on pointer down rather than on click, and the scene for each panel is
        // fixed here instead of being read from a list.
        ToolExpand.AddEventTrigger(mapItem_Forest.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.森林); });
        ToolExpand.AddEventTrigger(mapItem_Cliff.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.峭壁); });
        ToolExpand.AddEventTrigger(mapItem_Castle.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.城堡); });
        ToolExpand.AddEventTrigger(mapItem_Volcanic.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.火山); });
        ToolExpand.AddEventTrigger(mapItem_IceField.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.冰原); });
        ToolExpand.AddEventTrigger(mapItem_BossScene_Castle_FemaleWarrior.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(GameSceneEnum.Boss场景_城堡_女战士); });
    }

    /// <summary>
    /// 更新通关界面
    /// </summary>
    /// <param name="baseGameMapSceneArray">基础关卡场景列表</param>
    /// <param name="chooseGameMapSceneList">选择关卡场景列表</param>
    public void UpdataChooseMapPanel(GameSceneEnum[] baseGameMapSceneArray, List<GameSceneEnum> chooseGameMapSceneList)
    {
        //发光标记面板
        RectTransform transform_MapItemPanel_FinalLevel = GetChildControl<RectTransform>("MapItemPanel_FinalLevel");
        //赛伯坦
        CanvasGroup mapItem_Cyber = GetChildControl<CanvasGroup>("MapItem_Cyber");
        //生命森林
        CanvasGroup mapItem_Forest = GetChildControl<CanvasGroup>("MapItem_Forest");
        //女神峭壁
        CanvasGroup mapItem_Cliff = GetChildControl<CanvasGroup>("MapItem_Cliff");
        //王子城堡
        CanvasGroup mapItem_Castle = GetChildControl<CanvasGroup>("MapItem_Castle");
        //湿热火山面板对象
        CanvasGroup mapItem_Volcanic = GetChildControl<CanvasGroup>("MapItem_Volcanic");
        //冰雪高原面板对象
        CanvasGroup mapItem_IceField = GetChildControl<CanvasGroup>("MapItem_IceField");

        //隐藏通关信息
        transform_MapItemPanel_FinalLevel.gameObject.SetActive(false);

        //移除游戏信息界面事件
        ToolExpand.RemoveAllEventTrigger(mapItem_Cyber.gameObject);
        // Every regular map panel loses its triggers first; the loop below adds one back only for
        // maps not yet chosen, so a chosen map has no trigger.
        ToolExpand.RemoveAllEventTrigger(mapItem_Forest.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_Cliff.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_Castle.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_Volcanic.gameObject);
        ToolExpand.RemoveAllEventTrigger(mapItem_IceField.gameObject);

        //通关信息
        if (chooseGameMapSceneList != null && chooseGameMapSceneList.Count >= (baseGameMapSceneArray.Length - 1))
        {
            // The final-level marker appears once the chosen list holds at least one fewer scene
            // than the base array: with six base scenes, five or more chosen scenes show it. A
            // null list keeps it hidden.
            transform_MapItemPanel_FinalLevel.gameObject.SetActive(true);
        }

        //更新属性信息
        for (int e = 0; e < baseGameMapSceneArray.Length; e++)
        {
            //场景索引
            int mapIndex = -1;
            //游戏场景面板
            CanvasGroup mapItem = null;
            //游戏场景
            if (chooseGameMapSceneList != null && chooseGameMapSceneList.Count > 0)
            {
                // mapIndex stays -1 when the list is null or empty, and IndexOf also gives -1 for
                // a scene not yet chosen; otherwise it is the zero-based position at which that
                // scene was chosen.
                mapIndex = chooseGameMapSceneList.IndexOf(baseGameMapSceneArray[e]);
            }
            //属性信息
            switch (baseGameMapSceneArray[e])
            {
                // Maps a base scene to its panel; any scene outside these six cases leaves mapItem
                // null and is skipped by the check below.
                case GameSceneEnum.森林:
                    mapItem = mapItem_Forest;
                    break;
                case GameSceneEnum.城堡:
                    mapItem = mapItem_Castle;
                    break;
                case GameSceneEnum.峭壁:
                    mapItem = mapItem_Cliff;
                    break;
                case GameSceneEnum.火山:
                    mapItem = mapItem_Volcanic;
                    break;
                case GameSceneEnum.冰原:
                    mapItem = mapItem_IceField;
                    break;
                case GameSceneEnum.赛博:
                    mapItem = mapItem_Cyber;
                    break;
                default:
                    break;
            }
            if (mapItem)
            {
                if (mapIndex > -1)
                {
                    // A chosen map is dimmed to 0.2 alpha and labelled by play order: a scene at
                    // index 2 in the chosen list reads "Level 3".
                    mapItem.alpha = 0.2f;
                    Text text = ToolExpand.GetChildComponent<Text>(mapItem.transform);
                    if (text)
                    {
                        text.text = "Level " + (mapIndex + 1);
                    }
                }
                else
                {
                    // The scene is copied into a local before the lambda captures it, because a
                    // lambda that captured the loop variable e would read its final value, one
                    // past the array end, when the trigger fires.
                    GameSceneEnum gameScene = baseGameMapSceneArray[e];
                    ToolExpand.AddEventTrigger(mapItem.gameObject, EventTriggerType.PointerDown, (eventData) => { ChooseMap(gameScene); });
                }
            }
        }
    }

    /// <summary>
    /// 选择地图
    /// </summary>
    /// <param name="chooseGameScene">要选择的游戏场景</param>
    void ChooseMap(GameSceneEnum chooseGameScene)
    {
        Debug.Log(chooseGameScene);
        // ResumeGame runs first, so the panel is hidden and the time restart event fires before
        // the scene load is requested; the false argument is passed to LoadGameScene as is.
        ResumeGame();
        BaseSingleManage<GameManage>.Instance.LoadGameScene(ToolExpand.ConversionGameSceneEnumName(chooseGameScene), false);
    }

    #endregion
}
