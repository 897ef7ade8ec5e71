/*
 * Lets the player pick the game language from a dropdown that is built once from the
 * UI_DropdownPanel prefab and filled with every LanguageTypeEnum value. InitSettingLanguagePanel
 * must run first, because ShowResolution returns at once while no dropdown controller exists.
 * isSelecting tracks whether the item list is open. Clicking the dropdown or pressing confirm
 * opens the list, up and down then move the highlight, and confirm again calls SelectActiveItem.
 * Cancel closes the list, or, when the list is already closed, closes the panel and reopens the
 * settings menu. A selection casts the chosen index to LanguageTypeEnum, so each enum value must
 * equal its position in Enum.GetValues; it then fires the language-changed event and clears
 * isSelecting.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//设置语言面板控制器
public class UI_SettingLanguagePanelController : UIController
{
    //下拉列表面板控制器
    private UI_DropdownPanelController languageType_DropdownController = null;

    //下拉列表是否正在选择菜单项
    private bool isSelecting = false;


    //私有重载方法

    //刷新面板
    protected override void Update()
    {
        //移动选项
        {
            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);

            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);

            //按下键
            if(BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上) && isSelecting)
            {
                // Up and down only act while the list is open; without a controller the move is
                // skipped.
                if (languageType_DropdownController)
                {
                    // -1 moves the highlighted item one step up, matching the Up control.
                    languageType_DropdownController.MoveActiveItem(-1);
                }
                // Returning here skips the confirm and cancel checks for this frame, so one frame
                // handles at most one of these actions.
                return;
            }

            //按下键
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下) && isSelecting)
            {
                // Same guard as for Up: no list open or no controller means no movement.
                if (languageType_DropdownController)
                {
                    // +1 moves the highlighted item one step down.
                    languageType_DropdownController.MoveActiveItem(1);
                }
                // Skips the confirm and cancel handling below for this frame.
                return;
            }
        }

        //选择选项
        {
            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);

            //按下键
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
            {
                //切换列表状态
                ShowResolution(true);
            }
        }

        //返回
        {
            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);

            //按下键
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
            {
                //取消选择
                if (isSelecting)
                {
                    // While the list is open, cancel only closes it: ShowResolution(false) hides
                    // the items and flips isSelecting back to false.
                    ShowResolution(false);
                }
                //返回
                else
                {
                    // With the list closed, cancel leaves the panel, and the override below then
                    // brings the settings menu back.
                    ShowHidePanel(false);
                }
            }
        }
    }

    //重载显示隐藏面板
    public override void ShowHidePanel(bool isShow)
    {
        //关闭面板，打开菜单面板
        if (!isShow)
        {
            // Closing hands control back to the settings menu; showing the panel does not touch
            // it.
            BaseSingleManage<GameManage>.Instance.ShowSettingPanel();
        }

        // The base class performs the actual show or hide in both cases.
        base.ShowHidePanel(isShow);
    }


    //公有方法

    //初始化设置语言面板
    public void InitSettingLanguagePanel()
    {
        //获取语言类型下拉菜单
        RectTransform languageType_ActiveButton = GetChildControl<RectTransform>("LanguageTypeDropdownPanel");

        //绑定语言类型下拉菜单
        if (languageType_ActiveButton)
        {
            //移除所有触发器事件
            ToolExpand.RemoveAllEventTrigger(languageType_ActiveButton.gameObject);

            //添加触发器事件
            ToolExpand.AddEventTrigger(languageType_ActiveButton.gameObject, EventTriggerType.PointerClick, (eventData) =>
            {
                //切换下拉列表状态
                ShowResolution(!isSelecting);
            });

            //如果语言类型下拉菜单控制器为空才执行
            if (!languageType_DropdownController)
            {
                //实例化下拉列表预制体
                GameObject gameObject = GameObject.Instantiate(BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>("Prefabs/UI/UI_DropdownPanel"));

                //设置父物体
                gameObject.transform.SetParent(languageType_ActiveButton, false);

                //获取控制器
                languageType_DropdownController = gameObject.GetComponent<UI_DropdownPanelController>();

                //初始化面板
                if (languageType_DropdownController)
                {
                    //获取所有枚举类型
                    System.Array allTypeArray = System.Enum.GetValues(typeof(LanguageTypeEnum));

                    //初始化下拉菜单
                    languageType_DropdownController.InitDropdownPanel(allTypeArray, BaseSingleManage<SettingManage>.Instance.LanguageType.ToString(), (selectString, activeIndex) =>
                    {
                        //设置语言类型
                        BaseSingleManage<SettingManage>.Instance.LanguageType = (LanguageTypeEnum)activeIndex;

                        //初始化多语言文本内容
                        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.更改语言种类);

                        //取消列表选择状态
                        isSelecting = false;
                    });

                    //初始化时显示面板
                    languageType_DropdownController.ShowHidePanel(true);
                }
            }
        }
    }


    //私有方法

    //切换下拉列表状态
    private void ShowResolution(bool isShow)
    {
        //当选框为空
        if (!languageType_DropdownController)
        {
            // Before InitSettingLanguagePanel has created the dropdown there is nothing to toggle,
            // and isSelecting is left unchanged.
            return;
        }

        //当前正在选择菜单项，并且要显示面板时候
        if (isShow && isSelecting)
        {
            //选择菜单项
            languageType_DropdownController.SelectActiveItem();
        }
        else
        {
            //显隐显示菜单项
            languageType_DropdownController.ShowHideDropdownItemList(isShow);

            //更改列表选择状态
            isSelecting = !isSelecting;
        }
    }
}
