using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景管理器
/// </summary>
public class GameController : MonoBehaviour
{
    #region 全局属性

    /// <summary>
    /// 固定书页列表
    /// </summary>
    private readonly List<string> bookPageList_Fixed = new List<string> {
            "致各位英雄，为了讨伐邪神，你们要穿过森林、峭壁、平原、城堡这四个险境，再到达对应的boss房间，最后进入最终boss战斗房间。每完成3/4个房间就会有npc来引导你，请与他们交流获取信息。",
            "LBShift闪避，LB普通攻击，LBCtrl下蹲RB蓄力攻击，X键交互，N键使用道具，B键从道具栏拿装备（手柄按键分别为左摇杆LB，右摇杆RB,A,X,Y,B,左下键，右键",
            "该世界的主与负面力量的世界连通了,导致悲剧发生。请主人借助神的碎片击败负面力量，恢复世界的和平。停止倒计时与邪神的战斗。"
    };

    /// <summary>
    /// 启动场景名称
    /// </summary>
    private readonly string indexScene = "Index";
    /// <summary>
    /// 游戏起始地图
    /// </summary>
    private string baseStartScene = "Forest";

    /// <summary>
    /// 是否允许退出保存游戏
    /// </summary>
    private bool isAllowExitSaveGame = false;
    /// <summary>
    /// 玩家是否死亡重载
    /// </summary>
    private bool isPlayerDeathReload = false;

    /// <summary>
    /// 总物品数据
    /// </summary>
    private List<PlayerWearItemDataClass> totalItemData;
    /// <summary>
    /// 总解锁物品数据
    /// </summary>
    private List<UnlockWearItemDataClass> totalNeedUnlockItemData;
    /// <summary>
    /// 已设置的地图场景数组
    /// </summary>
    private GameSceneEnum[] baseGameMapSceneArray;
    /// <summary>
    /// 已选择的地图场景数组
    /// </summary>
    private List<GameSceneEnum> chooseGameMapSceneList = new List<GameSceneEnum>();

    #endregion

    #region 场景变量

    #region 游戏进度字段
    /// <summary>
    /// 下一个场景
    /// </summary>
    public GameSceneEnum NextGameScene {
        // Written by NewGame, which resets it to BaseNextGameScene, and by LoadGame, which copies
        // it from the save. InitializationScene compares it with 结束游戏 to run the ending sequence
        // and then sets it to 空, so one arrival with 结束游戏 triggers the ending once and later
        // initializations take the normal path.
        get;
        // The setter is public, and the initializer below gives 中转营地 until NewGame or LoadGame
        // assigns a value.
        set;
    } = GameSceneEnum.中转营地;
    /// <summary>
    /// 基础下一个场景
    /// </summary>
    public GameSceneEnum BaseNextGameScene {
        // Fixed default for the next scene, read by NewGame, LoadGame and
        // VerifyCurrentGameFileData. The initializer of NextGameScene repeats the same literal
        // instead of reading this getter, so the two must be changed together if the default
        // destination ever changes.
        get {
            // Every read returns 中转营地. No field backs this value, so it cannot be changed at run
            // time.
            return GameSceneEnum.中转营地;
        }
    }
    /// <summary>
    /// 转生站场景名称
    /// </summary>
    public string TransferStationScene {
        // LoadGameScene compares the requested name with this string before its switch. A match
        // maps to 中转营地 and, unlike the named level and boss scenes, is never added to
        // chooseGameMapSceneList.
        get {
            // The value must equal the scene name LoadSceneManage loads. Otherwise the camp falls
            // through to the switch, where no case matches and it maps to 空.
            return "TransferStation";
        }
    }
    /// <summary>
    /// 当前场景名称
    /// </summary>
    public string CurrentGameSceneName {
        // Holds the raw name last passed to LoadGameScene. It is assigned before the load starts,
        // so it already names the incoming scene while InitializationScene runs. An unrecognised
        // name is stored exactly as given even though CurrentGameScene becomes 空.
        get; set;
    } = "";
    /// <summary>
    /// 当前场景
    /// </summary>
    public GameSceneEnum CurrentGameScene {
        // Set by LoadGameScene just before the scene loads. InitializationScene uses it to respawn
        // only the placed items whose AtGameScene matches, and to choose background music, where
        // boss arenas map to their region. With no save, the placed-item respawn runs only when
        // this equals 中转营地 and player data is kept.
        get;
        // The initial 中转营地 matters only if InitializationScene runs before any LoadGameScene call.
        // Every path in this class goes through LoadGameScene first.
        set;
    } = GameSceneEnum.中转营地;
    /// <summary>
    /// 是否已进行起始场景
    /// </summary>
    public bool IsEndBeforeStarting {
        // False means the opening sequence has not been seen yet. InitializationScene then blocks
        // input and opens UI_BeforeStartingPanel instead of playing any arrival effect. NewGame
        // sets it false and InitializationScene copies it from a non-null save. Nothing in this
        // class sets it true.
        get;
        // The setter is public, so the value that ends the opening sequence must come through this
        // accessor.
        set;
    } = false;
    /// <summary>
    /// 是否结束获取钥匙教学
    /// </summary>
    public bool IsEndTeachingGetKey {
        // Cleared by NewGame and restored from a non-null save in InitializationScene. This class
        // stores it for the save but never reads it itself.
        get;
        set;
    } = false;

    /// <summary>
    /// 是否结束第一个NPC第一次对话
    /// </summary>
    public bool IsEndFirstTimeDialogueFirstNPC {
        // The four NPC dialogue flags follow one pattern. NewGame clears all four,
        // InitializationScene copies all four from a non-null save, and no method here reads them.
        get;
        set;
    } = false;
    /// <summary>
    /// 是否结束第一个NPC第二次对话
    /// </summary>
    public bool IsEndSecondTimeDialogueFirstNPC {
        // Restored from the save together with the first NPC's first-dialogue flag. A save without
        // it yields false, the bool default.
        get;
        set;
    } = false;
    /// <summary>
    /// 是否结束第二个NPC第一次对话
    /// </summary>
    public bool IsEndFirstTimeDialogueSecondNPC {
        // Handled the same way as the first NPC's flags: cleared on a new game and overwritten on
        // load with a save.
        get;
        set;
    } = false;
    /// <summary>
    /// 是否结束第二个NPC第二次对话
    /// </summary>
    public bool IsEndSecondTimeDialogueSecondNPC {
        // Last of the dialogue flags. Adding another one means adding it to NewGame, to the save
        // copy in InitializationScene and to the save data class.
        get;
        set;
    } = false;

    /// <summary>
    /// 书页列表
    /// </summary>
    public List<string> BookPageList {
        // NewGame assigns a new list copied from bookPageList_Fixed, so pages added during a run
        // never change the fixed defaults. InitializationScene replaces it with the save's list
        // whenever a save is passed, and ShowBookPanel hands this list to the book panel. It stays
        // null until one of those assignments runs.
        get;
        // A save whose BookPageList is null makes this null too after InitializationScene.
        // ShowBookPanel passes the value on without checking it.
        set;
    }

    #endregion

    #region 玩家穿戴物品和已解锁物品

    /// <summary>
    /// 总物品数据
    /// </summary>
    public List<PlayerWearItemDataClass> TotalItemData {
        // Builds the whole item catalogue on first read and caches it in totalItemData. Later
        // reads return the same list, so changes made to its entries (unlock and cost flags)
        // persist until NewGame sets the field to null and the next read rebuilds the defaults.
        // LoadGame, InitializationScene and TotalNeedUnlockItemData all identify entries by
        // ItemSceneIconResourcePath, so each path here must be unique and must match the prefab
        // paths stored in save files. The list runs from the 一次性物品 medical kit through the 道具
        // entries and the 武器 entries to a special-unlock region, where most weapons start with
        // IsUnlock false.
        get {
            //当场景下物品数据为空时
            if (totalItemData == null) {
                //获取所有存档物品资料
                totalItemData = new List<PlayerWearItemDataClass>
                    {
                        //一次性物品
                        new PlayerWearItemDataClass {
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.一次性物品,
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/Item_ShopMedicalKit",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/DisposableItemIcons/Icon_ShopMedicalKit",
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "医疗包",
                            //物品描述
                            ItemDescription = "使用后恢复全部生命值",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                        },

                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/AttackPowerCarrot/Item_SceneIcon_AttackPowerCarrot",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_AttackPowerCarrot",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "力量萝卜",
                            //物品描述
                            ItemDescription = "一个特殊的胡萝卜，食用后可短暂提升攻击力\n(8秒内伤害+50%)",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/CritTomato/Item_SceneIcon_CritTomato",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_CritTomato",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "暴击番茄",
                            //物品描述
                            ItemDescription = "一个特殊的番茄，食用后可短暂提升暴击率\n(8秒内暴击率+50%)",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/SpeedMushroom/Item_SceneIcon_SpeedMushroom",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_SpeedMushroom",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "速度蘑菇",
                            //物品描述
                            ItemDescription = "一个特殊的蘑菇，食用后可短暂提升移动速度\n(8秒内移动速度+5)",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/HidingBody/Item_SceneIcon_HidingBody",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_HidingBody",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "伪装衣",
                            //物品描述
                            ItemDescription = "一件特殊材质的数字迷彩衣，穿上后消失在敌人视野之中6秒\n在执行其他操作时自动解除隐身状态",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=12f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/BacktrackingTeleport/Item_SceneIcon_BacktrackingTeleport",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_BacktrackingTeleport",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "信标",
                            //物品描述
                            ItemDescription = "首次触发记录当前位置\n持续时间内再次触发回溯位置",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=10f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Shield/Item_SceneIcon_Shield",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Shield",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "护盾",
                            //物品描述
                            ItemDescription = "产生一个3秒内抵挡任何伤害的护盾\n护盾消失时造成范围伤害",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/ThumderFlame/Item_SceneIcon_ThumderFlame",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_ThumderFlame",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "碧蓝之火",
                            //物品描述
                            ItemDescription = "首次释放标记击中的敌人\n再次激活该技能将移动至标记位置并对当前敌人进行一次攻击",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=10f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/BlackHole/Item_SceneIcon_BlackHole",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_BlackHole",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "引力魔法",
                            //物品描述
                            ItemDescription = "将直径30米范围内的敌人全部吸附过来并附加<color=#FF7F00>眩晕</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 0,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/GunFort/Item_SceneIcon_GunFort",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_GunFort",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "炮台",
                            //物品描述
                            ItemDescription = "召唤出一个炮台\n每0.2秒开火一次，不会吸引敌人仇恨\n共计50枚弹药",
                            //物品伤害值
                            ItemHurtValue = 5f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Drone/Item_SceneIcon_Drone",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Drone",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "无人机",
                            //物品描述
                            ItemDescription = "召唤出一个无人机\n每0.5秒自动向最近的敌人开火一次，不会吸引敌人仇恨\n玩家受伤时消失",
                            //物品伤害值
                            ItemHurtValue = 5f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/IncendiaryBomb/Item_SceneIcon_IncendiaryBomb",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_IncendiaryBomb",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "燃烧弹",
                            //物品描述
                            ItemDescription = "地上产生持续8秒的火焰并附加<color=#FF0000>燃烧</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 0,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Grenade/Item_SceneIcon_Grenade",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Grenade",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "手雷",
                            //物品描述
                            ItemDescription = "对范围内所有敌人造成伤害",
                            //物品伤害值
                            ItemHurtValue = 80f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=10f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/LandMine/Item_SceneIcon_LandMine",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_LandMine",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "地雷",
                            //物品描述
                            ItemDescription = "投掷在地面上,敌人触碰时对范围内敌人造成伤害并附加<color=#FF7F00>眩晕</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime= 30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/AssistanceRay/Item_SceneIcon_AssistanceRay",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_AssistanceRay",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "气功波",
                            //物品描述
                            ItemDescription = "召唤援护角色使用气功波对路径上的敌人造成伤害",
                            //物品伤害值
                            ItemHurtValue = 150f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/ForwardStab/Item_SceneIcon_ForwardStab",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_ForwardStab",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "斩杀",
                            //物品描述
                            ItemDescription = "向前突进位移,对路径上的敌人进行一次伤害\n任意伤害造成击杀时刷新冷却时间",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=10f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/ObliqueSwordRain/Item_SceneIcon_ObliqueSwordRain",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_ObliqueSwordRain",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 250,
                            //物品名称
                            ItemName = "圣剑雨",
                            //物品描述
                            ItemDescription = "全屏斜方向落剑,每柄剑造成一次伤害",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/ShurikenShield/Item_SceneIcon_ShurikenShield",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_ShurikenShield",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "飞镖护盾",
                            //物品描述
                            ItemDescription = "生成两个飞镖在持续时间内环绕自身,对击中敌人造成伤害\n玩家受到伤害时飞镖消失",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=60f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Roll/Item_SceneIcon_Roll",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Roll",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "翻滚",
                            //物品描述
                            ItemDescription = "以翻滚动作避免伤害并留下一枚手雷",
                            //物品伤害值
                            ItemHurtValue = 80f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/BackFlip/Item_SceneIcon_BackFlip",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_BackFlip",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "后空翻",
                            //物品描述
                            ItemDescription = "以后空翻动作避免伤害并留下一枚手雷",
                            //物品伤害值
                            ItemHurtValue = 80f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Scarecrow/Item_SceneIcon_Scarecrow",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Scarecrow",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "稻草人",
                            //物品描述
                            ItemDescription = "放置一个稻草人强制吸引附近敌人的仇恨,稻草人受到攻击后消失",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/FallingGreatSword/Item_SceneIcon_FallingGreatSword",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_FallingGreatSword",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "陨落巨剑",
                            //物品描述
                            ItemDescription = "召唤陨落巨剑对击中的目标造成伤害",
                            //物品伤害值
                            ItemHurtValue = 120f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=20f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/DemonAmulet/Item_SceneIcon_DemonAmulet",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_DemonAmulet",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "恶魔护符",
                            //物品描述
                            ItemDescription = "扣除当前最大生命值5%的生命值,造成伤害+80%持续8秒",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Copy/Item_SceneIcon_Copy",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Copy",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "复制",
                            //物品描述
                            ItemDescription = "复制另一个道具栏的道具",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/FallingSnow/Item_SceneIcon_FallingSnow",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_FallingSnow",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 250,
                            //物品名称
                            ItemName = "落冰",
                            //物品描述
                            ItemDescription = "降落冰雪花对敌人造成伤害并使敌人附加<color=#00FFFF>霜冻</color>状态2秒",
                            //物品伤害值
                            ItemHurtValue = 10f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=30f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/FireballSpell/Item_SceneIcon_FireballSpell",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_FireballSpell",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "大火球术",
                            //物品描述
                            ItemDescription = "召唤大火球斜方向降落攻击对敌人造成伤害并附加<color=#FF0000>燃烧</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 120f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=20f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/DimensionSlash/Item_SceneIcon_DimensionSlash",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_DimensionSlash",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 250,
                            //物品名称
                            ItemName = "次元斩",
                            //物品描述
                            ItemDescription = "短暂暂停时间,对全屏范围敌人造成伤害",
                            //物品伤害值
                            ItemHurtValue = 120f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=20f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/Adsorption/Item_SceneIcon_Adsorption",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_Adsorption",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 100,
                            //物品名称
                            ItemName = "聚拢",
                            //物品描述
                            ItemDescription = "将直径15米范围的敌人吸附到自身并对其造成伤害",
                            //物品伤害值
                            ItemHurtValue = 60f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/PushAway/Item_SceneIcon_PushAway",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_PushAway",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 100,
                            //物品名称
                            ItemName = "释放",
                            //物品描述
                            ItemDescription = "弹开自身直径8米范围的敌人并对其造成伤害",
                            //物品伤害值
                            ItemHurtValue = 60f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/WhirlwindSpell/Item_SceneIcon_WhirlwindSpell",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_WhirlwindSpell",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "旋风术",
                            //物品描述
                            ItemDescription = "召唤旋风向两侧移动,对路径上的敌人造成伤害和削韧",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=60f,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/ThunderAttack/Item_SceneIcon_ThunderAttack",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_ThunderAttack",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "雷击",
                            //物品描述
                            ItemDescription = "召唤两侧落雷(两侧分别3道雷电),单发雷电造成一次伤害并使敌人附加<color=#D9D919>电击</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=10f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/TacticalFill/Item_SceneIcon_TacticalFill",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_TacticalFill",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "战术填充",
                            //物品描述
                            ItemDescription = "5秒内消耗型武器将不会消耗弹药",
                            //物品伤害值
                            ItemHurtValue = 0,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=20f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/SerialGrenade/Item_SceneIcon_SerialGrenade",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_SerialGrenade",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "连环手雷",
                            //物品描述
                            ItemDescription = "投掷手雷造成连续3次爆炸伤害,每次造成一次伤害",
                            //物品伤害值
                            ItemHurtValue = 80f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/SlimeGrenade/Item_SceneIcon_SlimeGrenade",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_SlimeGrenade",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "粘液手雷",
                            //物品描述
                            ItemDescription = "投掷手雷爆炸造成伤害并留下粘液使范围内的敌人移动速度减慢",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=14f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/SummonSpellBoar/Item_SceneIcon_SummonSpellBoar",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_SummonSpellBoar",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 150,
                            //物品名称
                            ItemName = "召唤幻术野猪",
                            //物品描述
                            ItemDescription = "召唤幻术野猪群向前方冲撞,每只野猪造成一次伤害",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=20f,
                        },
                        new PlayerWearItemDataClass {
                            ItemSceneIconResourcePath = "Prefabs/Item/FrostGrenade/Item_SceneIcon_FrostGrenade",
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/ItemIcons/Icon_FrostGrenade",
                            PlayerWearItemType = ItemTypeEnum.道具,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "霜冻手雷",
                            //物品描述
                            ItemDescription = "投掷手雷爆炸造成伤害并对范围内敌人附加<color=#00FFFF>霜冻</color>状态2秒",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=1f,
                            //物品削韧值
                            ItemHurtToughnessValue=0,
                            //物品冷却时间
                            ItemCDTime=20f,
                        },


                        //武器
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/StraightSword/Item_SceneIcon_StraightSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_StraightSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "直剑",
                            //物品描述
                            ItemDescription = "击杀一名敌人可恢复当前最大生命值2%的生命值",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            //物品暴击率
                            ItemCritProbability=10f,
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/CompoundBow/Item_SceneIcon_CompoundBow",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_CompoundBow",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "复合弓",
                            //物品描述
                            ItemDescription = "击杀一名敌人可恢复当前最大生命值2%的生命值",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=20f,
                            //物品暴击率
                            ItemCritProbability=25f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Rifle/Item_SceneIcon_Rifle",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Rifle",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "步枪",
                            //物品描述
                            ItemDescription = "一把可靠的自动步枪",
                            //物品伤害值
                            ItemHurtValue = 10f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/BloodSword/Item_SceneIcon_BloodSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_BloodSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "猩红之刃",
                            //物品描述
                            ItemDescription = "持有该武器时,伤害值+50%\n受到的伤害为原来的2倍",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/CourageGreatSword/Item_SceneIcon_CourageGreatSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_CourageGreatSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 170,
                            //物品名称
                            ItemName = "勇气大剑",
                            //物品描述
                            ItemDescription = "攻击动作不会被敌人中断\n生命值越低伤害越高\n(生命值低于50%伤害+20%，生命值低于10%伤害+40%)",
                            //物品伤害值
                            ItemHurtValue = 27f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=25f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Fencing/Item_SceneIcon_Fencing",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Fencing",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 160,
                            //物品名称
                            ItemName = "刺剑",
                            //物品描述
                            ItemDescription = "皇家剑队的珍藏",
                            //物品伤害值
                            ItemHurtValue = 23f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Whip/Item_SceneIcon_Whip",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Whip",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 168,
                            //物品名称
                            ItemName = "闪电鞭",
                            //物品描述
                            ItemDescription = "连续四次攻击使敌人附加<color=#D9D919>电击</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 23f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/EmeraldKnife/Item_SceneIcon_EmeraldKnife",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_EmeraldKnife",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 188,
                            //物品名称
                            ItemName = "绿宝石打刀",
                            //物品描述
                            ItemDescription = "击杀一名敌人恢复当前最大生命值5%的生命值",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/RechargeEnergyKnife/Item_SceneIcon_RechargeEnergyKnife",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_RechargeEnergyKnife",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 248,
                            //物品名称
                            ItemName = "充能太刀",
                            //物品描述
                            ItemDescription = "一把基于脉冲动力的武士刀",
                            //物品伤害值
                            ItemHurtValue = 40f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=25f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/KnightSword/Item_SceneIcon_KnightSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_KnightSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 198,
                            //物品名称
                            ItemName = "武士刀",
                            //物品描述
                            ItemDescription = "末代武士的珍藏",
                            //物品伤害值
                            ItemHurtValue = 24f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/SteamHammer/Item_SceneIcon_SteamHammer",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_SteamHammer",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 258,
                            //物品名称
                            ItemName = "蒸汽大锤",
                            //物品描述
                            ItemDescription = "攻击动作不会被敌人中断\n对于霜冻状态下的敌人必定暴击",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=5f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/LaserDoubleKnife/Item_SceneIcon_LaserDoubleKnife",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_LaserDoubleKnife",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 190,
                            //物品名称
                            ItemName = "激光双刀",
                            //物品描述
                            ItemDescription = "对电击状态下的敌人必定暴击",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/SubmachineGun/Item_SceneIcon_SubmachineGun",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_SubmachineGun",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 158,
                            //物品名称
                            ItemName = "冲锋枪",
                            //物品描述
                            ItemDescription = "基于脉冲动力的冲锋枪\n携带该武器时，移动速度+2",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/LaserRifle/Item_SceneIcon_LaserRifle",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_LaserRifle",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 166,
                            //物品名称
                            ItemName = "镭射步枪",
                            //物品描述
                            ItemDescription = "基于脉冲动力的步枪",
                            //物品伤害值
                            ItemHurtValue = 18f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/MachineGun/Item_SceneIcon_MachineGun",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_MachineGun",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 198,
                            //物品名称
                            ItemName = "机枪",
                            //物品描述
                            ItemDescription = "持续开火时每次伤害值+5",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Shotgun/Item_SceneIcon_Shotgun",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Shotgun",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 199,
                            //物品名称
                            ItemName = "霰弹枪",
                            //物品描述
                            ItemDescription = "离敌人距离越近伤害越高",
                            //物品伤害值
                            ItemHurtValue = 40f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=30f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/GrenadeGun/Item_SceneIcon_GrenadeGun",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_GrenadeGun",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 233,
                            //物品名称
                            ItemName = "榴弹枪",
                            //物品描述
                            ItemDescription = "军方通用编制榴弹炮",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=20f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/SymmetricalSpear/Item_SceneIcon_SymmetricalSpear",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_SymmetricalSpear",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 195,
                            //物品名称
                            ItemName = "对称长枪",
                            //物品描述
                            ItemDescription = "携带该武器时，移动速度+4",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/MechanicalSword/Item_SceneIcon_MechanicalSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_MechanicalSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 220,
                            //物品名称
                            ItemName = "机械军刀",
                            //物品描述
                            ItemDescription = "携带该武器时，移动速度+4",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Pickaxe/Item_SceneIcon_Pickaxe",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Pickaxe",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 238,
                            //物品名称
                            ItemName = "机械镐",
                            //物品描述
                            ItemDescription = "末段攻击释放一次电弧射击，该攻击必定暴击",
                            //物品伤害值
                            ItemHurtValue = 28f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=20f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Mace/Item_SceneIcon_Mace",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Mace",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 233,
                            //物品名称
                            ItemName = "狼牙棒",
                            //物品描述
                            ItemDescription = "携带该武器时，暴击率+20%",
                            //物品伤害值
                            ItemHurtValue = 22f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/FrozenAxe/Item_SceneIcon_FrozenAxe",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_FrozenAxe",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 186,
                            //物品名称
                            ItemName = "寒冰斧头",
                            //物品描述
                            ItemDescription = "连续八次攻击使敌人附加<color=#00FFFF>霜冻</color>状态2秒",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/DemonStraightSword/Item_SceneIcon_DemonStraightSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_DemonStraightSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 160,
                            //物品名称
                            ItemName = "恶魔直剑",
                            //物品描述
                            ItemDescription = "在敌人身后造成伤害必定暴击",
                            //物品伤害值
                            ItemHurtValue = 28f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=20f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/SwiftKnife/Item_SceneIcon_SwiftKnife",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_SwiftKnife",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 222,
                            //物品名称
                            ItemName = "灵敏短剑",
                            //物品描述
                            ItemDescription = "移动速度越快，伤害越高\n(移动速度15以上+10%伤害，移动速度17以上+20%伤害，移动速度20以上+50%伤害)",
                            //物品伤害值
                            ItemHurtValue = 30f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/FlashDagger/Item_SceneIcon_FlashDagger",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_FlashDagger",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 211,
                            //物品名称
                            ItemName = "闪袭匕首",
                            //物品描述
                            ItemDescription = "闪避后的一次攻击必定暴击",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/StarrySkySword/Item_SceneIcon_StarrySkySword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_StarrySkySword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "星空打刀",
                            //物品描述
                            ItemDescription = "末段攻击释放一次剑气斩并对受到伤害的敌人进行一次位移斩击",
                            //物品伤害值
                            ItemHurtValue = 30f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=20f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/FlamingGreatSword/Item_SceneIcon_FlamingGreatSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_FlamingGreatSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 260,
                            //物品名称
                            ItemName = "火焰大剑",
                            //物品描述
                            ItemDescription = "攻击动作不会被敌人所中断\n连续四次攻击使敌人附加<color=#FF0000>燃烧</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 30f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=25f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Flamethrower/Item_SceneIcon_Flamethrower",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Flamethrower",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 238,
                            //物品名称
                            ItemName = "喷火枪",
                            //物品描述
                            ItemDescription = "对受到伤害的敌人附加<color=#FF0000>燃烧</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=0f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/GolfClub/Item_SceneIcon_GolfClub",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_GolfClub",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 170,
                            //物品名称
                            ItemName = "高尔夫球杆",
                            //物品描述
                            ItemDescription = "可以击退大多数敌人",
                            //物品伤害值
                            ItemHurtValue = 30f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=30f,
                            ItemCritProbability=30f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/HammerSickle/Item_SceneIcon_HammerSickle",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_HammerSickle",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 165,
                            //物品名称
                            ItemName = "锤子镰刀",
                            //物品描述
                            ItemDescription = "携带该武器时,伤害值+20%",
                            //物品伤害值
                            ItemHurtValue = 28f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=20f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/PokerCard/Item_SceneIcon_PokerCard",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_PokerCard",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 288,
                            //物品名称
                            ItemName = "扑克牌",
                            //物品描述
                            ItemDescription = "每张牌有1%的概率对受到伤害的敌人附加<color=#FF7F00>眩晕</color>状态1秒",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=5f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/TennisRacket/Item_SceneIcon_TennisRacket",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_TennisRacket",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 170,
                            //物品名称
                            ItemName = "网球拍",
                            //物品描述
                            ItemDescription = "锻炼身体，方可成就霸业",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=25f,
                            ItemCritProbability=20f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Bazooka/Item_SceneIcon_Bazooka",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Bazooka",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 220,
                            //物品名称
                            ItemName = "火箭筒",
                            //物品描述
                            ItemDescription = "军方通用编制火箭筒",
                            //物品伤害值
                            ItemHurtValue = 100f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=50f,
                            ItemCritProbability=10f
                        },


                        #region 特殊解锁道具
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Umbrella/Item_SceneIcon_Umbrella",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_Umbrella",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "伞",
                            //物品描述
                            ItemDescription = "攻击敌人后提升自己的移动速度\n(移动速度+3，持续3秒)",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=20f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/SwordMasterSword/Item_SceneIcon_SwordMasterSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_SwordMasterSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "侠客刀",
                            //物品描述
                            ItemDescription = "连续四次攻击使敌人附加<color=#D9D919>电击</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=20f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/ThunderSpear/Item_SceneIcon_ThunderSpear",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_ThunderSpear",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 260,
                            //物品名称
                            ItemName = "雷霆之枪",
                            //物品描述
                            ItemDescription = "末段攻击自带一次雷击\n(被雷击的敌人附加<color=#D9D919>电击</color>状态4秒)",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/MagicScepter/Item_SceneIcon_MagicScepter",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_MagicScepter",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 220,
                            //物品名称
                            ItemName = "魔法权杖",
                            //物品描述
                            ItemDescription = "携带该武器时，移动速度+4",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/KnightStraightSword/Item_SceneIcon_KnightStraightSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_KnightStraightSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 220,
                            //物品名称
                            ItemName = "骑士直剑",
                            //物品描述
                            ItemDescription = "携带该武器时，移动速度+4",
                            //物品伤害值
                            ItemHurtValue = 25f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=20f,
                            ItemCritProbability=20f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/LavaClaw/Item_SceneIcon_LavaClaw",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_LavaClaw",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 220,
                            //物品名称
                            ItemName = "熔岩烈爪",
                            //物品描述
                            ItemDescription = "连续四次攻击使敌人附加<color=#FF0000>燃烧</color>状态4秒",
                            //物品伤害值
                            ItemHurtValue = 28f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=25f,
                            ItemCritProbability=20f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/HotWheels/Item_SceneIcon_HotWheels",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_HotWheels",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 260,
                            //物品名称
                            ItemName = "风火轮",
                            //物品描述
                            ItemDescription = "对于燃烧状态下的敌人必定暴击",
                            //物品伤害值
                            ItemHurtValue = 18f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/IcefieldLance/Item_SceneIcon_IcefieldLance",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_IcefieldLance",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 260,
                            //物品名称
                            ItemName = "冰龙长枪",
                            //物品描述
                            ItemDescription = "末段攻击附带一枚小旋风(对移动路径上的敌人造成伤害和削韧)",
                            //物品伤害值
                            ItemHurtValue = 20f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=15f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/FrostGunShield/Item_SceneIcon_FrostGunShield",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_FrostGunShield",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 220,
                            //物品名称
                            ItemName = "铳枪",
                            //物品描述
                            ItemDescription = "带正面防御的铳枪火炮(攻击时无视正面伤害)",
                            //物品伤害值
                            ItemHurtValue = 80f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=50f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/DoubleGun/Item_SceneIcon_DoubleGun",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_DoubleGun",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "激光双枪",
                            //物品描述
                            ItemDescription = "所有子弹带贯穿伤害",
                            //物品伤害值
                            ItemHurtValue = 15f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=5f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/TitanBlade/Item_SceneIcon_TitanBlade",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_TitanBlade",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 280,
                            //物品名称
                            ItemName = "泰坦之刃",
                            //物品描述
                            ItemDescription = "携带该武器时,伤害+30%",
                            //物品伤害值
                            ItemHurtValue = 30f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=25f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/RuneBanner/Item_SceneIcon_RuneBanner",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_RuneBanner",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 280,
                            //物品名称
                            ItemName = "符文战旗",
                            //物品描述
                            ItemDescription = "王者象征的旗帜",
                            //物品伤害值
                            ItemHurtValue = 50f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=30f,
                            ItemCritProbability=15f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/RuneKnightSword/Item_SceneIcon_RuneKnightSword",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_RuneKnightSword",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = false,
                            //是否自带
                            IsCreateAtStart = true,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 0,
                            //物品名称
                            ItemName = "符文武士刀",
                            //物品描述
                            ItemDescription = "持有该武器时,伤害+200% ,移动速度+5\n玩家受到伤害时立即死亡",
                            //物品伤害值
                            ItemHurtValue = 35f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=30f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/LuckyDagger/Item_SceneIcon_LuckyDagger",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_LuckyDagger",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 175,
                            //物品名称
                            ItemName = "幸运匕首",
                            //物品伤害描述
                            ItemHurtDescription = "伤害值:???",
                            //物品描述
                            ItemDescription = "攻击随机0-70点伤害",
                            //物品伤害值
                            ItemHurtValue = 0f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=10f,
                            ItemCritProbability=10f
                        },
                        new PlayerWearItemDataClass {
                            //物品图标资源路径
                            ItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/BadLuckMachete/Item_SceneIcon_BadLuckMachete",
                            //物品UI图标资源路径
                            ItemUIIconResourcePath = "NotInstantiate/Images/Icons/WeaponIcons/Icon_BadLuckMachete",
                            //物品类型
                            PlayerWearItemType = ItemTypeEnum.武器,
                            //物品是否解锁
                            IsUnlock = true,
                            //是否自带
                            IsCreateAtStart = false,
                            //是否需要付费
                            IsNeedCostMoney = false,
                            //基础花费金额
                            BaseCostMoneyCount = 200,
                            //物品名称
                            ItemName = "噩运大砍刀",
                            //物品描述
                            ItemDescription = "进行攻击时随机失去0-25点生命值",
                            //物品伤害值
                            ItemHurtValue = 80f,
                            //物品伤害等级
                            ItemHurtLevel=3f,
                            //物品削韧值
                            ItemHurtToughnessValue=30f,
                            ItemCritProbability=0f
                        },
                        #endregion
                    };
            }
            // Returns the cached list itself, not a copy. Any entry a caller changes, such as
            // IsNeedCostMoney in InitializationScene, is seen by every later reader until NewGame
            // drops the cache.
            return totalItemData;
        }
    }
    /// <summary>
    /// 总需要解锁的道具数据
    /// </summary>
    public List<UnlockWearItemDataClass> TotalNeedUnlockItemData {
        // Lazily builds the crystal-unlock table and caches it in totalNeedUnlockItemData. The
        // same list is returned until NewGame sets the field to null, after which the next read
        // builds fresh entries with no crystals spent.
        get {
            // A null field means either first use or a NewGame reset. LoadGame also reads this
            // property before merging save data, so the table always exists before that merge.
            if (totalNeedUnlockItemData == null) {
                // Each entry refers to a weapon in TotalItemData through the same scene icon path.
                // UnlockCrystalCount is the crystal target and CurrentCostCrystalCount the
                // progress toward it. Every entry needs 20 except the RuneBanner one, which needs
                // 50. The RuneKnightSword weapon also starts with IsUnlock false in the catalogue
                // but has no entry in this table.
                totalNeedUnlockItemData = new List<UnlockWearItemDataClass>
                    {
                        //伞
                        new UnlockWearItemDataClass {
                            // Every entry starts with IsHadGet false and zero crystals spent.
                            // LoadGame overwrites both fields from save entries whose
                            // UnlockItemSceneIconResourcePath matches.
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/Umbrella/Item_SceneIcon_Umbrella",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                        },
                            //侠客刀
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/SwordMasterSword/Item_SceneIcon_SwordMasterSword",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                        },
                            //雷霆之枪
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/ThunderSpear/Item_SceneIcon_ThunderSpear",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                        },
                            //魔法权杖，携带该武器时，移动速度+4
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/MagicScepter/Item_SceneIcon_MagicScepter",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                        },
                            //骑士直剑，携带该武器时，移动速度+4
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/KnightStraightSword/Item_SceneIcon_KnightStraightSword",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount =0
                        },
                            //熔岩烈爪，连续四次攻击使敌人附加燃烧状态4秒
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/LavaClaw/Item_SceneIcon_LavaClaw",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                            },
                        //风火轮，对于燃烧状态下的敌人必定暴击
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/HotWheels/Item_SceneIcon_HotWheels",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                            },
                        //冰龙长枪,末段攻击附带一枚小旋风
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/IcefieldLance/Item_SceneIcon_IcefieldLance",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                            },
                        //铳枪,带正面防御的铳枪火炮
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/FrostGunShield/Item_SceneIcon_FrostGunShield",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                            },
                        //激光双枪
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/DoubleGun/Item_SceneIcon_DoubleGun",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                            },
                        //泰坦之刃,携带该武器时，伤害+30%
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/TitanBlade/Item_SceneIcon_TitanBlade",
                            UnlockCrystalCount = 20,
                            CurrentCostCrystalCount = 0
                            },
                        //符文战旗
                        new UnlockWearItemDataClass {
                            IsHadGet = false,
                            UnlockItemSceneIconResourcePath = "Prefabs/Item/WeaponItem/RuneBanner/Item_SceneIcon_RuneBanner",
                            UnlockCrystalCount = 50,
                            CurrentCostCrystalCount = 0
                            },
                    };
            }
            // Returns the shared list, so the values LoadGame merges into its entries are the ones
            // every later reader sees.
            return totalNeedUnlockItemData;
        }
    }

    /// <summary>
    /// 总已建构的道具数据
    /// </summary>
    public List<HadCreatedItemDataClass> TotalHadCreatedItemData {
        // NewGame and RestartGame create this list when it is null and then empty it.
        // InitializationScene replaces it with the save's list whenever a save is passed, then
        // walks it to respawn the placed items that belong to the current scene.
        get;
        // Because the setter takes the save's list by reference, items added during play go into
        // the same list object that came from the save data.
        set;
    }

    #endregion

    #endregion
    #region 游戏流程和事件流程

    /// <summary>
    /// 开始游戏
    /// </summary>
    private void Start() {
        // When a GameManage instance already exists, that singleton is asked whether this
        // component is its controller. A second copy destroys its GameObject and returns before
        // InitializationGame can run again. Otherwise, or when no instance existed yet,
        // initialization is requested through the singleton.
        if (BaseSingleManage<GameManage>.IsExistInstance) {

            // Only a false answer leads to destruction. A controller the singleton reports as its
            // own continues to InitializationGame.
            if (!BaseSingleManage<GameManage>.Instance.IsEqualsGameController(this)) {
                // Destroy removes the GameObject at the end of the frame, but the return below is
                // still needed so this duplicate does not register events or load data in the
                // meantime.
                Destroy(gameObject);
                // Skips InitializationGame for the duplicate, so the input-type listener and the
                // loaded settings are set up only once.
                return;
            }
        }
        //初始化游戏
        BaseSingleManage<GameManage>.Instance.InitializationGame();
    }
    /// <summary>
    /// 游戏加载存档
    /// </summary>
    public void LoadGame() {
        //隐藏鼠标
        ShowHideCursor(false);
        //加载遮罩层
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.25f, () => {
            //加载存档数据
            GameFileDataClass fileData = BaseSingleManage<FileManage>.Instance.LoadGameDataFile();
            // With no save file, the run starts fresh instead. The return skips the scene load at
            // the end of this callback because NewGame loads baseStartScene itself.
            if (fileData == null) {
                // NewGame runs inside the mask callback, so the mask already shown by LoadGame
                // stays up while the start scene loads.
                NewGame();
                // Without this return, the code below would read LoadSceneName from a null save.
                return;
            }
            else {
                //验证地图数据(没有进入游戏)
                fileData = VerifyCurrentGameFileData(fileData);
                //下一个游戏场景
                NextGameScene = fileData == null ? BaseNextGameScene : fileData.NextGameScene;

                // Reading the properties builds the catalogues if a first launch or NewGame left
                // them null, so the Find calls below search populated lists. Entries not mentioned
                // in the save keep whatever state the in-memory lists already hold, which after an
                // earlier load in the same session need not be the coded defaults.
                totalItemData = TotalItemData;
                // Same for the unlock table: it must exist before the unlock merge below.
                totalNeedUnlockItemData = TotalNeedUnlockItemData;
                // VerifyCurrentGameFileData returns the object it was given, so fileData is still
                // the non-null save loaded above at this point.
                if (fileData != null) {
                    //设置总物品数据
                    if (fileData.TotalPlayerWearItemDataList != null) {
                        // Merges saved item state by path. For each saved item, the catalogue
                        // entry with the same ItemSceneIconResourcePath is found, and only the
                        // three flags below are copied. Damage, prices, cooldowns and descriptions
                        // therefore always come from the code, not from the save. A reset save has
                        // had this list set to null, so the merge is skipped and the current
                        // catalogue state is kept.
                        foreach (var item in fileData.TotalPlayerWearItemDataList) {
                            // List.Find returns the first matching entry or null, so a saved path
                            // no longer present in the catalogue is ignored without error.
                            PlayerWearItemDataClass itemData = totalItemData.Find(
                                item_totalItemData => item_totalItemData.ItemSceneIconResourcePath == item.ItemSceneIconResourcePath);
                            // Skips saved items whose path has no catalogue entry.
                            if (itemData != null) {
                                // Copies unlock state from the save onto the shared catalogue
                                // entry. An entry with IsUnlock false in code, such as the special
                                // weapons, becomes usable here once a save records it as unlocked.
                                itemData.IsUnlock = item.IsUnlock;
                                // The saved starting-equipment flag replaces the coded one, so
                                // equipment given at start can differ per save.
                                itemData.IsCreateAtStart = item.IsCreateAtStart;
                                // The saved paid flag replaces the coded false.
                                // InitializationScene later sets this flag again for each placed
                                // item it respawns.
                                itemData.IsNeedCostMoney = item.IsNeedCostMoney;
                            }
                        }
                    }
                    //设置总需解锁物品数据
                    if (fileData.TotalUnlockWearItemDataList != null) {
                        // Merges crystal-unlock progress the same way, matching on
                        // UnlockItemSceneIconResourcePath. Saved entries with no match are
                        // ignored, and table entries missing from the save keep their current
                        // values.
                        foreach (var item in fileData.TotalUnlockWearItemDataList) {
                            // Find returns the first match, so if two table entries shared a path,
                            // only the first would receive saved progress.
                            UnlockWearItemDataClass itemData = totalNeedUnlockItemData.Find(
                                item_totalNeedUnlockItemData => item_totalNeedUnlockItemData.UnlockItemSceneIconResourcePath == item.UnlockItemSceneIconResourcePath);
                            // Without a match, that saved unlock record is dropped.
                            if (itemData != null) {
                                // Restores whether the reward was already claimed.
                                itemData.IsHadGet = item.IsHadGet;
                                // Restores crystals already spent. With the table's target of 20,
                                // a saved value of 12 means 8 more are needed for that weapon.
                                itemData.CurrentCostCrystalCount = item.CurrentCostCrystalCount;
                            }
                        }
                    }
                }
            }
            // Loads the scene recorded in the save with isReloadPlayerData true, passing the
            // verified save on to InitializationScene. A reset save was redirected to
            // baseStartScene by VerifyCurrentGameFileData, so a reset always restarts in the
            // forest scene.
            LoadGameScene(fileData.LoadSceneName, true, fileData);
        }, true);
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    public void NewGame() {
        //隐藏鼠标
        ShowHideCursor(false);
        //初始化书页列表
        BookPageList = new List<string>(bookPageList_Fixed);
        //设置是否已进行起始场景
        IsEndBeforeStarting = false;
        //设置是否结束获取钥匙教学
        IsEndTeachingGetKey = false;
        //设置是否结束第一个NPC第一次对话
        IsEndFirstTimeDialogueFirstNPC = false;
        //设置是否结束第一个NPC第二次对话
        IsEndSecondTimeDialogueFirstNPC = false;
        //设置是否结束第二个NPC第一次对话
        IsEndFirstTimeDialogueSecondNPC = false;
        //设置是否结束第二个NPC第二次对话
        IsEndSecondTimeDialogueSecondNPC = false;
        // 设置下一个游戏场景
        NextGameScene = BaseNextGameScene;

        //清空总物品数据
        totalItemData = null;
        //清空总需解锁的物品
        totalNeedUnlockItemData = null;

        //当总已建构的道具数据为空时
        if (TotalHadCreatedItemData == null) {
            //新建总已建构的道具数据
            TotalHadCreatedItemData = new List<HadCreatedItemDataClass>();
        }
        //清空总已建构的道具数据
        TotalHadCreatedItemData.Clear();

        //加载起始场景
        LoadGameScene(baseStartScene);
    }

    /// <summary>
    /// 重载游戏
    /// </summary>
    /// <param name="isPlayerDeath">玩家是否死亡</param>
    /// <param name="isResetFileData">是否重置存档数据</param>
    public void RestartGame(bool isPlayerDeath, bool isResetFileData = true) {
        //当已选择的地图场景数组不为空时
        if (chooseGameMapSceneList != null) {
            //清空已选择的地图场景数组
            chooseGameMapSceneList.Clear();
        }
        // Stored outside the mask callback so it survives through LoadGame into
        // InitializationScene, which checks it to play the death-restart sequence and then clears
        // it. RestartGame(true) therefore always ends in the death animation, whether LoadGame
        // finds a save or falls back to NewGame.
        isPlayerDeathReload = isPlayerDeath;
        //加载遮罩层
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.25f, () => {
            //恢复游戏
            ResumeGame(false);
            //清空当前已建构的道具数据
            if (TotalHadCreatedItemData == null) {
                // Created on demand so the Clear below cannot run on a null list before any game
                // has set one.
                TotalHadCreatedItemData = new List<HadCreatedItemDataClass>();
            }
            // Emptied so placed items from the ended run are not respawned. InitializationScene
            // replaces the list again when the save loaded next is passed to it.
            TotalHadCreatedItemData.Clear();
            //保存存档的游戏时间
            BaseSingleManage<FileManage>.Instance.SaveCurrentSaveGameDataPlayTimeData(true);
            // When isResetFileData is true, the call with its second argument true is the one
            // labelled as resetting the save. It is skipped when the caller passes false, and
            // LoadGame then reloads the save as it stands.
            if (isResetFileData) {
                //重置存档
                BaseSingleManage<FileManage>.Instance.SaveGameDataFile(false, true);
            }
            //销毁玩家

            BaseSingleManage<PlayerManage>.Instance.PlayerDestroy();
            //加载存档
            LoadGame();
        }, true);
    }

    /// <summary>
    /// 退回启动页面
    /// </summary>
    public void ExitToIndex() {
        //加载遮罩层
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.25f, () => {
            // Restarts global time but keeps player input off (argument false), so the player
            // cannot act while the index scene loads.
            ResumeGame(false);
            //当允许退出保存游戏时
            if (isAllowExitSaveGame) {
                //保存存档
                BaseSingleManage<FileManage>.Instance.SaveGameDataFile(false, false);
                // Turns the flag off once the save is written, so OnApplicationQuit at the index
                // does not write the game save again. InitializationScene turns it back on after
                // the next scene initializes.
                SetAllowExitSaveGame(false);
            }
            // Runs after the index scene has loaded. The player object and the random map are
            // removed only once the level scene is gone.
            BaseSingleManage<LoadSceneManage>.Instance.LoadScene(indexScene, () => {
                //销毁玩家
                BaseSingleManage<PlayerManage>.Instance.PlayerDestroy();
                //隐藏地图
                BaseSingleManage<RandomMapManage>.Instance.HideRandomMap();
                // The cursor is shown only for keyboard-and-mouse control. With a gamepad, it
                // keeps the hidden state set during play.
                if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
                    // UpdateIndexPanelUI makes the same check again, so the call here only shows
                    // the cursor earlier.
                    ShowHideCursor(true);
                }
                // Opens the index panel and starts the 初始 background music.
                ShowIndexPanel();
                // Closing mask call with no callback, matching the mask opened at the start of
                // ExitToIndex.
                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 1f, null, true);
            });
        }, true);
    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    public void InitializationGame() {
        //验证当前总数据
        BaseFileDataClass baseFileData = VerifyCurrentBaseFileData(BaseSingleManage<FileManage>.Instance.LoadBaseDataFile());
        //加载设置数据
        BaseSingleManage<SettingManage>.Instance.LoadSettingData(baseFileData);
        //加载游戏存档数据
        BaseSingleManage<FileManage>.Instance.LoadGameDataSaveFile(baseFileData);

        //当前游戏场景是启动场景
        if (SceneManager.GetActiveScene().name == indexScene) {
            //显示启动页面
            ShowIndexPanel();
        }
        //注册切换按键方式事件
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.切换使用按键方式, ChangeInputType);
    }

    /// <summary>
    /// 显示启动页面
    /// </summary>
    public void ShowIndexPanel() {
        //更新启动页面
        UpdateIndexPanelUI();
        //根据游戏场景播放背景音乐
        BaseSingleManage<SoundManage>.Instance.PlayBackGroundMusic(GameSceneEnum.初始);
    }
    /// <summary>
    /// 更新启动页面
    /// </summary>
    public void UpdateIndexPanelUI() {
        // The cursor is shown only for keyboard-and-mouse control. With a gamepad, its visibility
        // is left as it was.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // Requests the index panel asynchronously on the top canvas layer. The lambda runs once
        // UIManage supplies the controller, which may be after this method returns.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_IndexPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_IndexPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // A Unity object compares false when it is null or destroyed, so a missing controller
            // ends the callback without updating anything.
            if (!uic) {
                // Nothing else is attempted when the panel could not be provided.
                return;
            }
            // Refreshes the panel's contents every time it is shown, so it reflects save data
            // loaded since it was last open.
            uic.UpdateIndexPanel();
            // SetAsLastSibling moves the panel to the end of its parent's children, so it draws
            // above the other UI on that canvas.
            uic.transform.SetAsLastSibling();
        });
    }
    /// <summary>
    /// 显示设置界面
    /// </summary>
    public void ShowSettingPanel() {
        // Uses the same cursor rule as the index panel: shown for keyboard and mouse, unchanged
        // for a gamepad.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // Unlike the gameplay panels further down, this does not call PauseGame, so it does not
        // stop time or input by itself.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_SettingPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_SettingPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // A null or destroyed controller skips the reordering below.
            if (!uic) {
                // Returning here leaves the panel in its current draw order.
                return;
            }
            // Brought to the front so it covers the index panel, which is also on the top layer.
            uic.transform.SetAsLastSibling();
        });
    }
    /// <summary>
    /// 显示弹出框
    /// </summary>
    /// <param name="contentText">内容文本</param>
    /// <param name="needCancelButton">是否需要取消按钮</param>
    /// <param name="endCallBack">结束回调事件</param>
    /// <param name="confirmCallBack">确认回调事件</param>
    /// <param name="cancelCallBack">取消回调事件</param>
    public void ShowPopUpBox(string contentText, bool needCancelButton, UnityAction endCallBack = null, UnityAction confirmCallBack = null, UnityAction cancelCallBack = null) {
        // The cursor appears before the popup for keyboard-and-mouse users. Hiding it again is
        // left to whoever handles the popup's callbacks.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // Loads the popup panel asynchronously. The content and callbacks are captured by the
        // lambda and applied only once the controller exists.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_PopUpBoxPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_PopUpBoxPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // If the controller is missing, none of the passed callbacks are ever invoked.
            if (!uic) {
                // The early return also skips the ordering call below.
                return;
            }
            // Forwards all five arguments unchanged. Any of the three callbacks may be null, and
            // needCancelButton is passed through without checking whether a cancel callback
            // exists.
            uic.ShowPopUpBox(contentText, needCancelButton, endCallBack, confirmCallBack, cancelCallBack);
            // Brought to the front after its content is set, so it appears above any other
            // top-layer panel.
            uic.transform.SetAsLastSibling();
        });
    }
    /// <summary>
    /// 初始化场景
    /// </summary>
    /// <param name="isReloadPlayerData">是否重置玩家数据</param>
    /// <param name="fileData">存档数据</param>
    public void InitializationScene(bool isReloadPlayerData = true, GameFileDataClass fileData = null) {
        //隐藏鼠标
        ShowHideCursor(false);
        //当存档数据不为空时
        if (fileData != null) {
            //是否允许第一次进入场景
            IsEndBeforeStarting = fileData.IsEndBeforeStarting;
            //是否结束获取钥匙教学
            IsEndTeachingGetKey = fileData.IsEndTeachingGetKey;
            //NPC对话
            IsEndFirstTimeDialogueFirstNPC = fileData.IsEndFirstTimeDialogueFirstNPC;
            // The four NPC dialogue flags are copied one by one. A save that predates a flag
            // supplies false for it.
            IsEndSecondTimeDialogueFirstNPC = fileData.IsEndSecondTimeDialogueFirstNPC;
            // Copied on every load with a save, so flags set during the previous scene are
            // replaced by the saved values.
            IsEndFirstTimeDialogueSecondNPC = fileData.IsEndFirstTimeDialogueSecondNPC;
            // Last dialogue flag restored. Without a save, all of them keep their in-memory
            // values.
            IsEndSecondTimeDialogueSecondNPC = fileData.IsEndSecondTimeDialogueSecondNPC;
            //书页列表
            BookPageList = fileData.BookPageList;
            //设置总已建构的物品数据
            TotalHadCreatedItemData = fileData.TotalHadCreatedItemDataList;
        }

        // When false, the player object and data from the previous scene are kept, as when moving
        // between scenes within a run. The map, enemy and effect loads below run either way and
        // receive null when no save is given.
        if (isReloadPlayerData) {
            //加载玩家数据
            BaseSingleManage<PlayerManage>.Instance.LoadPlayerData(fileData?.PlayerSaveFileData);
        }
        //加载地图数据
        BaseSingleManage<RandomMapManage>.Instance.LoadRandomMapData(fileData?.RandomMapData);
        //加载敌人数据
        BaseSingleManage<EnemyManage>.Instance.LoadEnemyListData(fileData?.EnemySaveFileDataList);
        //加载特效数据
        BaseSingleManage<EffectManage>.Instance.LoadEffectListData(fileData?.EffectSaveFileDataList);
        //设置相机跟随目标
        BaseSingleManage<CameraManage>.Instance.SetFollowTarget(BaseSingleManage<PlayerManage>.Instance.PlayerTransform);
        //玩家受到重伤相机效果
        BaseSingleManage<CameraManage>.Instance.PlayerSeriouslyInjuredCameraEffect(BaseSingleManage<PlayerManage>.Instance.PlayerControl);
        // && binds tighter than ||, so this reads (no save AND current scene is 中转营地 AND player
        // data kept) OR (save given AND save not reset). For example,
        // LoadGameScene("TransferStation", false) with no save respawns built items at the camp,
        // while a new game (no save, isReloadPlayerData true) and a reset save skip the respawn.
        if (fileData == null && CurrentGameScene == GameSceneEnum.中转营地 && isReloadPlayerData == false || (fileData != null && fileData.IsResetGameFileData == false)) {
            //循环生成已建构的道具
            foreach (var item in TotalHadCreatedItemData) {
                //当已建构的道具的所属场景不为占位场景
                //且已建构的道具的所属场景等于当前游戏场景时
                if (item.AtGameScene != GameSceneEnum.空 && item.AtGameScene == CurrentGameScene) {
                    // Looks up the catalogue entry by scene icon path through the GameManage
                    // singleton. The saved IsNeedCostMoney is then written onto that shared entry,
                    // so every later reader of the catalogue sees the change.
                    PlayerWearItemDataClass playerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find(playerWearItem => item.ItemSceneIconResourcePath == playerWearItem.ItemSceneIconResourcePath);
                    // Because the flag sits on the catalogue entry and not on the placed object,
                    // two placed copies of the same item end up with the flag of whichever was
                    // processed last.
                    playerWearItemData.IsNeedCostMoney = item.IsNeedCostMoney;
                    // The same path names the prefab requested from PoolManage below.
                    string path = item.ItemSceneIconResourcePath;
                    //获取已建构的道具
                    BaseSingleManage<PoolManage>.Instance.Get<GameObject>(path, item.PlayerWearItemTransformPosition, (go) => {
                        //获取道具
                        ItemController ic = go.GetComponent<ItemController>();
                        // InitialItem runs only if the pooled object carries an ItemController.
                        // The object is activated either way.
                        if (ic) {
                            //初始化道具
                            ic.InitialItem(playerWearItemData);
                        }
                        // Activated after initialization, so the item appears already configured
                        // with its catalogue data.
                        go.SetActive(true);
                    });
                }
            }
        }
        //游戏流速为1
        Time.timeScale = 1;
        //设置玩家行动
        BaseSingleManage<PlayerManage>.Instance.SetAllowAction(true);
        //设置玩家输入
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        //当是第一次进入场景时
        if (!IsEndBeforeStarting) {
            //设置玩家输入
            BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
            //隐藏遮罩层
            BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 0.25f);
            //打开起始面板
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_BeforeStartingPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_BeforeStartingPanel");
        }
        //当下一个场景等于结束游戏时
        else if (NextGameScene == GameSceneEnum.结束游戏) {
            // Cleared before the delayed ending, so a later InitializationScene does not start the
            // ending sequence again.
            NextGameScene = GameSceneEnum.空;
            //设置玩家输入
            BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
            //遮罩层显示
            BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.75f, 0.75f);
            //开始倒计时
            ToolExpand.TimeExpand.StartCountdownTiming(this, null, "EndGame", 1f, 0,
                 () => {
                     //打开结束游戏面板
                     ShowGameEndPanel();
                 }
            );
        }
        else {
            // Boss arenas use their region's background music. Any scene not listed, such as 最终 or
            // a region itself, plays the music for its own enum value. For example, Boss场景_峭壁_和尚
            // plays 峭壁, while 森林 stays 森林.
            GameSceneEnum gameSceneSound = CurrentGameScene;
            // Only this music choice and the placed-item filter depend on CurrentGameScene here.
            switch (CurrentGameScene) {
                // The forest has a single boss arena.
                case GameSceneEnum.Boss场景_森林_朽木巨人:
                    // Tree-giant arena uses the forest track.
                    gameSceneSound = GameSceneEnum.森林;
                    // break keeps the forest mapping from falling into the cliff case.
                    break;
                // The two cliff bosses share one case body through stacked labels.
                case GameSceneEnum.Boss场景_峭壁_女剑士:
                // Stacked label: same result as the case above.
                case GameSceneEnum.Boss场景_峭壁_和尚:
                    // Both cliff arenas play the 峭壁 track.
                    gameSceneSound = GameSceneEnum.峭壁;
                    // Ends the cliff group.
                    break;
                // The two castle arenas share one body.
                case GameSceneEnum.Boss场景_城堡_女战士:
                // Stacked with the previous label.
                case GameSceneEnum.Boss场景_城堡_教皇:
                    // Both castle arenas play the 城堡 track.
                    gameSceneSound = GameSceneEnum.城堡;
                    // Ends the castle group.
                    break;
                // The two volcano arenas share one body.
                case GameSceneEnum.Boss场景_火山_恶魔:
                // Stacked with the previous label.
                case GameSceneEnum.Boss场景_火山_野兽:
                    // Both volcano arenas play the 火山 track.
                    gameSceneSound = GameSceneEnum.火山;
                    // Ends the volcano group.
                    break;
                // The two ice-field arenas share one body.
                case GameSceneEnum.Boss场景_冰原_铁铳骑士:
                // Stacked with the previous label.
                case GameSceneEnum.Boss场景_冰原_冰龙骑士:
                    // Both ice-field arenas play the 冰原 track.
                    gameSceneSound = GameSceneEnum.冰原;
                    // Ends the ice-field group.
                    break;
                // The two cyber arenas share one body.
                case GameSceneEnum.Boss场景_赛博_泰坦:
                // Stacked with the previous label.
                case GameSceneEnum.Boss场景_赛博_赛博枪手:
                    // Both cyber arenas play the 赛博 track.
                    gameSceneSound = GameSceneEnum.赛博;
                    // No default case, so unlisted scenes keep the value copied from
                    // CurrentGameScene.
                    break;
            }

            // && binds tighter than ||, so this reads: player data kept, OR (no save or reset
            // save) AND not a death reload. A scene change within a run (isReloadPlayerData false)
            // always gets the teleport arrival. A new game (true, null save, no death) also gets
            // it. Loading a normal save, or any reload after RestartGame(true), falls to the else
            // branch, where isPlayerDeathReload selects the death sequence.
            if (!isReloadPlayerData || (fileData == null || (fileData != null && fileData.IsResetGameFileData)) && isPlayerDeathReload == false) {
                //隐藏遮罩层
                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 0.25f);
                //播放传送音效
                Vector3 playerPos = (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position;

                // Input stays off during the arrival effect. The effect's event action turns it
                // back on.
                BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
                // The body stays hidden until the effect reaches its registered event, so the
                // player appears together with the teleport effect.
                BaseSingleManage<PlayerManage>.Instance.PlayerControl.ShowHideBody(false);
                //得到地面
                if (BaseSingleManage<PlayerManage>.Instance.PlayerControl.GetGround(out RaycastHit rh, default(Vector3), default(Vector3), 100f)) {
                    // When GetGround reports a hit within the given 100 distance, the arrival
                    // height snaps to the hit point. Otherwise the current y is kept.
                    playerPos.y = rh.point.y;
                }
                // The cast to Vector2 drops z, so the player lands on z = 0. For example, a
                // position (4, 7.5, 2) with ground at y 3 becomes (4, 3, 0).
                BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position = (Vector2)playerPos;
                //播放音效
                BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, playerPos, "Player/TeleportEnd", BaseSingleManage<PlayerManage>.Instance.PlayerControl,
                    (audioSource) => {
                        // The async sound may return no source, and then nothing is played.
                        if (!audioSource) {
                            // A missing source skips playback.
                            return;
                        }
                        // Playback starts only after the source has been created.
                        audioSource.Play();
                    });
                //创建传送抵达特效
                ToolExpand.CreateEffect(BaseSingleManage<PlayerManage>.Instance.PlayerControl.LoadResourcesPrefabsPath + "Effect_TeleportEnd", BaseSingleManage<PlayerManage>.Instance.PlayerControl, playerPos, Quaternion.identity, (effectController) => {
                    // The action registered under key 10 reveals the body, lowers the mask, starts
                    // the scene music and restores input. If the effect never raises that event,
                    // the player stays hidden and without input.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction> {
                                    {10,()=>{
                                        //玩家显示身体
                                        BaseSingleManage<PlayerManage>.Instance.PlayerControl.ShowHideBody(true);
                                        //隐藏遮罩层
                                        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 1f,null,true,false,string.Empty,string.Empty,2);
                                        //播放游戏场景背景音乐
                                        BaseSingleManage<SoundManage>.Instance.PlayBackGroundMusic(gameSceneSound);
                                        //设置玩家输入
                                        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                                    }}
                                });
                }, false, true, null, true, true);
            }
            else {
                // Consumes the flag set by RestartGame. It is cleared first, so the next
                // initialization without a death does not replay this sequence.
                if (isPlayerDeathReload) {
                    //玩家死亡重载数据设置为假
                    isPlayerDeathReload = false;
                    //隐藏遮罩层
                    BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.65f, 0.65f);

                    //设置玩家行动
                    BaseSingleManage<PlayerManage>.Instance.SetAllowAction(false);
                    //设置玩家输入
                    BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
                    // Without a player control, the death sequence is skipped entirely, and action
                    // and input stay disabled.
                    if (BaseSingleManage<PlayerManage>.Instance.PlayerControl) {
                        //播放玩家死亡重载动画
                        if (BaseSingleManage<PlayerManage>.Instance.PlayerControl.CharacterAnimator) {
                            // Plays the DeathRestart state on layer 0 from normalized time 0, so
                            // it always starts from its first frame.
                            BaseSingleManage<PlayerManage>.Instance.PlayerControl.CharacterAnimator.Play("Base Layer.DeathRestart", 0, 0);
                        }
                        //创建死亡特效
                        ToolExpand.CreateEffect(BaseSingleManage<PlayerManage>.Instance.PlayerControl.LoadResourcesPrefabsPath + "Effect_PlayerDeath", BaseSingleManage<PlayerManage>.Instance.PlayerControl, (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position, Quaternion.identity, (effectController) => {
                            //设置特效存在时间为4秒
                            effectController.SetAllowExistTime(4f);
                            //添加特效停止回调事件
                            effectController.SetStopCallBack(() => {
                                //隐藏遮罩层
                                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.65f, 1f);

                                //播放游戏场景背景音乐
                                BaseSingleManage<SoundManage>.Instance.PlayBackGroundMusic(gameSceneSound);

                                //设置玩家行动
                                BaseSingleManage<PlayerManage>.Instance.SetAllowAction(true);
                                //设置玩家输入
                                BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                            });
                        }, false, true, null, true, true);
                    }
                }
                else {
                    //隐藏遮罩层
                    BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.25f, 1f, () => {
                        //设置玩家输入
                        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                    }, true, false, string.Empty, string.Empty, 2f);

                    //播放游戏场景背景音乐
                    BaseSingleManage<SoundManage>.Instance.PlayBackGroundMusic(gameSceneSound);
                }
            }
        }
        //当文件数据为空或者文件数据为真时
        if (fileData == null || (fileData != null && fileData.IsResetGameFileData)) {
            //保存游戏数据
            BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true);
        }
        // Allowed only now that the scene is fully set up. Quitting during a load therefore writes
        // the base data but not a half-initialized game save.
        SetAllowExitSaveGame(true);
    }
    /// <summary>
    /// 暂停游戏
    /// </summary>
    /// <param name="showPauseMenuPanel">是否显示暂停菜单面板</param>
    public void PauseGame(bool showPauseMenuPanel = true) {
        // Skips pausing when there is no player manager, no player control, or input is already
        // off. Opening a second menu while another has input blocked therefore does nothing here.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl
            || !BaseSingleManage<PlayerManage>.Instance.PlayerControl.AllowInputEvent) {
            // The early return also skips the cursor change and the time stop.
            return;
        }
        // The cursor is shown for keyboard-and-mouse control so menus can be clicked. Gamepad
        // users keep it hidden.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        //屏蔽玩家输入
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        //暂停游戏
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间停止, 0f);
        //当允许显示暂停菜单时
        if (showPauseMenuPanel) {
            //打开暂停菜单
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_PauseMenuPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_PauseMenuPanel", true, CanvasUILayerEnum.顶层);
        }
    }
    /// <summary>
    /// 恢复游戏
    /// </summary>
    /// <param name="allowPlayer">是否允许玩家行动</param>
    public void ResumeGame(bool allowPlayer = true) {
        //隐藏鼠标
        ShowHideCursor(false);
        //允许玩家输入
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(allowPlayer);
        //恢复游戏
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间重启);
    }
    /// <summary>
    /// 暂停游戏时间
    /// </summary>
    public void PauseGameTime() {
        // Subtracting the current value from itself sets TimeScaleControl to zero. For example, 1
        // - 1 = 0 and 0.5 - 0.5 = 0. ResumeGameTime sets it back to exactly 1, not to the value it
        // had before.
        ToolExpand.TimeExpand.TimeScaleControl -= ToolExpand.TimeExpand.TimeScaleControl;
    }
    /// <summary>
    /// 恢复游戏时间
    /// </summary>
    public void ResumeGameTime() {
        // Always restores 1, regardless of what TimeScaleControl was before PauseGameTime.
        ToolExpand.TimeExpand.TimeScaleControl = 1f;
    }
    /// <summary>
    /// 对外提供的退出方法
    /// </summary>
    public void ExitGame() {
        //退出游戏
        Application.Quit();   //来结束应用程序
    }
    /// <summary>
    /// 应用程序退出
    /// </summary>
    private void OnApplicationQuit() {
        //保存基础数据
        BaseSingleManage<FileManage>.Instance.SaveBaseDataFile();

        // Base data is written every time. The game save is written only after a scene has
        // finished initializing, and not after ExitToIndex has already saved and cleared the flag.
        if (!isAllowExitSaveGame) {
            // At the index scene, or during a load, the flag is off and the game save is left
            // untouched.
            return;
        }
        //保存游戏数据
        BaseSingleManage<FileManage>.Instance.SaveGameDataFile();
    }
    #endregion
    #region 事件函数
    /// <summary>
    /// 保存游戏
    /// </summary>
    public void SaveGame() {

    }

    #region
    /// <summary>
    /// 显示地图
    /// </summary>
    /// <param name="isShow">是否显示地图面板</param>
    /// <param name="isTeleportModeShowMap">是否是传送模式显示地图界面</param>
    /// <param name="currentTeleportPoint">当前传送点</param>
    public void ShowMapPanel(bool isShow,
        bool isTeleportModeShowMap = false,
        Transform currentTeleportPoint = null) {
        // 暂停游戏
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间停止, 0f);
        //随机地图显示地图模式
        BaseSingleManage<RandomMapManage>.Instance.ShowMapPanel(isShow, isTeleportModeShowMap, currentTeleportPoint);
    }
    #endregion

    #region UI界面
    /// <summary>
    /// 显示替换装备面板
    /// </summary>
    /// <param name="changeWearItems">更换的装备栏数据</param>
    /// <param name="changePlayerWearItemIndex">更换玩家穿戴物品索引</param>
    /// <param name="isChangeWeaponBag">是否替换武器背包</param>
    public void ShowChangePlayerWearItemPanel(List<ToolExpand.IPlayerWearItemController> changeWearItems, int changePlayerWearItemIndex = -1, bool isChangeWeaponBag = false) {
        // PauseGame(false) stops global time and input without opening the pause menu. When input
        // is already off it returns early, and the panel below still opens in that case.
        PauseGame(false);
        // The cursor is shown for keyboard-and-mouse users so they can click equipment slots.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // The slot list, index and weapon-bag flag are captured by the lambda and applied only
        // when the controller arrives.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ChangePlayerWearItemPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_ChangePlayerWearItemPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // A missing controller leaves the game paused with no panel. Nothing here resumes it.
            if (uic) {
                // The default index of -1 and isChangeWeaponBag are passed through unchanged for
                // the panel to interpret.
                uic.UpdateAllWearItemUI(changeWearItems, changePlayerWearItemIndex, isChangeWeaponBag);
            }
        });
    }
    /// <summary>
    /// 显示选择场景面板
    /// </summary>
    public void ShowChooseMapPanel() {
        // Time and input stop before the map choice opens, so the scene behind is frozen while
        // choosing.
        PauseGame(false);
        // Same cursor rule as the other gameplay panels.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        //显示选择地图面板
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ChooseMapPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_ChooseMapPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // A null or destroyed controller returns without initializing. The game then stays
            // paused.
            if (!uic) {
                // Nothing resumes the game on this path.
                return;
            }
            // Initialized every time it is shown, so the choices are rebuilt on each opening.
            uic.InitChooseMapPanel();
            // Drawn above the other top-layer panels.
            uic.transform.SetAsLastSibling();
        });
    }
    /// <summary>
    /// 显示选择强化宝物面板
    /// </summary>
    public void ShowChooseStrengthenTreasurePanel() {
        // Pauses without the pause menu, like the other selection panels.
        PauseGame(false);
        // The cursor is shown for keyboard and mouse only.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // The player check happens inside the callback, so it sees the player state at the time
        // the panel arrives.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ChooseStrengthenTreasurePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_ChooseStrengthenTreasurePanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // With no controller, nothing runs and the game stays paused.
            if (uic) {
                // Only this panel also checks that the PlayerManage singleton exists before
                // reading PlayerData.
                if (!BaseSingleManage<PlayerManage>.IsExistInstance || BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
                    // With no player data, the panel's own ResumeGame closes it again instead of
                    // initializing it.
                    uic.ResumeGame();
                    // The values below are never set on this path.
                    return;
                }
                //获取玩家增幅数据
                float strengthenTreasure = 0.5f;

                // Both values are fixed literals, 0.5 and 0.1, passed unchanged. They are not read
                // from player data.
                float strengthenTreasureToughnessValue = 0.1f;
                //初始化选择强化宝物面板UI
                uic.SetStrengthenTreasureValue(strengthenTreasure, strengthenTreasureToughnessValue);
            }
        });
    }
    /// <summary>
    /// 显示玩家天赋升级面板
    /// </summary>
    public void ShowPlayerTalentUpgradePanel() {
        // Pauses time and input before the talent panel opens.
        PauseGame(false);
        // The cursor is shown for keyboard and mouse only.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // Opened on the top layer. Setup waits for the controller.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_PlayerTalentUpgradePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_PlayerTalentUpgradePanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // With no controller, the game stays paused.
            if (uic) {
                // Unlike the treasure panel, this reads PlayerData without first checking that the
                // singleton exists.
                if (BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
                    // Without player data, the panel resumes the game itself and is not
                    // initialized.
                    uic.ResumeGame();
                    // Skips ordering and initialization.
                    return;
                }
                // Moved to the front before it is initialized.
                uic.transform.SetAsLastSibling();
                //初始化玩家天赋升级面板
                uic.InitPlayerTalentUpgradePanel();
            }
        });
    }
    /// <summary>
    /// 显示选择玩家额外属性面板
    /// </summary>
    /// <param name="interactiveController">可交互获取玩家额外属性希望之星控制器</param>
    public void ShowChoosePlayerAdditionalAttributePanel(ChoosePlayerAdditionalAttributeInteractiveController interactiveController) {
        // Pauses time and input before the attribute choice opens.
        PauseGame(false);
        // The cursor is shown for keyboard and mouse only.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // The interactive controller is captured and passed on once the panel exists.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ChoosePlayerAdditionalAttributePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_ChoosePlayerAdditionalAttributePanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // With no controller, the passed interactive controller is never used.
            if (uic) {
                // Guards against opening the panel with no player data.
                if (BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
                    // The panel resumes the game itself instead of initializing.
                    uic.ResumeGame();
                    // Stops before the panel receives the interactive controller.
                    return;
                }
                // Drawn above other top-layer panels.
                uic.transform.SetAsLastSibling();
                //初始化更换玩家额外属性物品面板
                uic.InitChoosePlayerAdditionalAttributePanel(interactiveController);
            }
        });
    }
    /// <summary>
    /// 显示选择玩家额外属性面板
    /// </summary>
    /// <param name="changePlayerAdditionalAttributeItem">更换玩家额外属性物品</param>
    /// <param name="chooseCallBack">选择回调事件</param>
    public void ShowChangePlayerAdditionalAttributeItemPanel(PlayerAdditionalAttributeItemSaveFileDataClass changePlayerAdditionalAttributeItem, UnityAction chooseCallBack) {
        // Pauses time and input before the replacement panel opens.
        PauseGame(false);
        // The cursor is shown for keyboard and mouse only.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // The item to swap and chooseCallBack wait for the controller.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ChangePlayerAdditionalAttributePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_ChangePlayerAdditionalAttributePanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // With no controller, chooseCallBack is never called.
            if (uic) {
                // Checks player data before the panel is set up.
                if (BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
                    // This panel is hidden through ShowHidePanel(false) rather than ResumeGame
                    // like its siblings, so resuming is left to that call.
                    uic.ShowHidePanel(false);
                    // chooseCallBack is not invoked on this path.
                    return;
                }
                // Moved to the front before initialization.
                uic.transform.SetAsLastSibling();
                //初始化更换玩家额外属性物品面板
                uic.InitChangeAdditionalAttributePanel(changePlayerAdditionalAttributeItem, chooseCallBack);
            }
        });
    }
    /// <summary>
    /// 显示解锁道具面板
    /// </summary>
    public void ShowUnlockWearItemPanel() {
        // Pauses time and input before the unlock panel opens.
        PauseGame(false);
        // The cursor is shown for keyboard and mouse only.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        // The unlock panel is opened on the top layer.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_UnlockWearItemPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_UnlockWearItemPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // With no controller, the game stays paused.
            if (uic) {
                //当玩家数据为空时
                if (BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
                    //退出当前界面
                    uic.ResumeGame();
                    //直接结束
                    return;
                }
                // Drawn above other top-layer panels.
                uic.transform.SetAsLastSibling();
                // The panel does its own initialization. Nothing from TotalNeedUnlockItemData is
                // passed in here.
                uic.InitUnlockWearItemPanel();
            }
        });
    }
    /// <summary>
    /// 显示书本面板
    /// </summary>
    public void ShowBookPanel() {
        // Pauses time and input before the book opens.
        PauseGame(false);
        // The cursor is shown for keyboard and mouse only.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        //初始化书本面板
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_BookPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_BookPanel", true, CanvasUILayerEnum.顶层, null, (uic) => {
            // With no controller, the game stays paused and the book is not shown.
            if (uic) {
                //当玩家数据为空时
                if (BaseSingleManage<PlayerManage>.Instance.PlayerData == null) {
                    //退出当前界面
                    uic.ResumeGame();
                    //直接结束
                    return;
                }

                // Drawn above other top-layer panels.
                uic.transform.SetAsLastSibling();
                // Passes the live BookPageList, not a copy, so anything the panel changes in the
                // list is seen in later saves and openings.
                uic.InitBookPanel(BookPageList);
            }
        });
    }

    /// <summary>
    /// 显示游戏结束页面
    /// </summary>
    public void ShowGameEndPanel() {
        // Does not pause or block input itself. It is reached from the ending countdown started in
        // InitializationScene, where input is already off.
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标) {
            //显示鼠标
            ShowHideCursor(true);
        }
        //打开游戏结束面板
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_GameEndPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_GameEndPanel");
    }
    #endregion

    #region
    /// <summary>
    /// 传送玩家
    /// </summary>
    /// <param name="targetTeleportPosition">目标传送位置</param>
    /// <param name="callBack">执行传送成功回调事件</param>
    public void TeleportPlayer(Vector3 targetTeleportPosition, UnityAction callBack = null) {
        // The player control must be excluded before the global stop below, or the teleport
        // animation would freeze along with everything else.
        BaseSingleManage<PlayerManage>.Instance.PlayerControl.isExcludeTime = true; //为了不受时间停止现象影响
        //关闭玩家输入
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        // The camera is excluded for the same reason, so it keeps following the player during the
        // teleport.
        BaseSingleManage<CameraManage>.Instance.isExcludeTime = true;//为了不受时间停止现象影响
        //暂停游戏
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间停止, 0f);
        //显示遮罩层
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.75f, () => {
            //玩家传送
            BaseSingleManage<PlayerManage>.Instance.PlayerControl.Teleport(targetTeleportPosition, () => {
                //隐藏遮罩层
                BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.75f, 1f, () => {
                    //恢复游戏
                    BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间重启);
                    //允许玩家输入
                    BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
                    // The callback runs only after time has restarted and input is back, so it can
                    // rely on a running game.
                    callBack?.Invoke();
                }, true, false, string.Empty, string.Empty, 3);
            });
        }, true, false, string.Empty, string.Empty, 3);
    }
    #endregion
    #endregion
    #region 数据处理

    /// <summary>
    /// 验证当前游戏存档数据
    /// </summary>
    /// <param name="fileData">存档数据</param>
    /// <returns>验证数据</returns>
    public GameFileDataClass VerifyCurrentGameFileData(GameFileDataClass fileData) {
        //当文件数据不为空时并且需要重置文件数据时
        if (fileData != null && fileData.IsResetGameFileData) {
            //清除总物品数据
            fileData.TotalPlayerWearItemDataList = null;
            //清除总已建构的物品数据
            fileData.TotalHadCreatedItemDataList = null;
            //当总已建构的道具数据为空时
            if (fileData.TotalHadCreatedItemDataList == null) {
                //新建总已建构的道具数据
                fileData.TotalHadCreatedItemDataList = new List<HadCreatedItemDataClass>();
            }
            // The list was just created empty, so Clear leaves it empty.
            fileData.TotalHadCreatedItemDataList.Clear();
            //下一个游戏场景
            fileData.NextGameScene = BaseNextGameScene;
            //加载场景名称
            fileData.LoadSceneName = baseStartScene;
            //清除地图数据
            fileData.RandomMapData = null;
            //清除玩家角色存档数据
            fileData.PlayerSaveFileData.CharacterData = null;
            //清除敌人存档数据列表
            fileData.EnemySaveFileDataList = null;
        }
        // Returns the same object it was given, changed in place. Null input returns null, and a
        // non-reset save comes back untouched.
        return fileData;
    }
    /// <summary>
    /// 验证当前基础数据
    /// </summary>
    /// <param name="fileData"></param>
    /// <returns></returns>
    public BaseFileDataClass VerifyCurrentBaseFileData(BaseFileDataClass fileData) {
        //文件数据不为空
        if (fileData != null && BaseSingleManage<FileManage>.IsExistInstance) {
            //游戏存档文件列表长度大于0
            if (fileData.GameDataSaveFileList.Length > 0) {
                //对游戏存档文件列表验证
                for (int i = 0; i < fileData.GameDataSaveFileList.Length; i++) {
                    // Each save slot is checked by name. A null or empty name, or a name whose
                    // file FileManage reports missing, turns that slot into null. For example,
                    // slots [a, "", b] with b missing become [a, null, null], and the array length
                    // is unchanged.
                    string gameDataSaveFileName = fileData.GameDataSaveFileList[i].GameDataSaveFileName;
                    //游戏数据为空或者不存在游戏数据文件
                    if (string.IsNullOrEmpty(gameDataSaveFileName)
                        || !BaseSingleManage<FileManage>.Instance.ExistsSaveDataFile(gameDataSaveFileName)) {
                        //设置文件数据为空
                        fileData.GameDataSaveFileList[i] = null;
                    }
                }
            }
            else {
                //游戏存档文件列表设置为空
                fileData.GameDataSaveFileList = null;
            }
        }
        // Returns the same object. When FileManage does not exist yet, the data is returned
        // without any slot checks.
        return fileData;
    }
    /// <summary>
    /// 设置是否允许退出保存游戏
    /// </summary>
    /// <param name="isAllowExitSaveGame">是否允许退出保存游戏</param>
    public void SetAllowExitSaveGame(bool isAllowExitSaveGame) {
        // The only writer of the exit-save flag. ExitToIndex turns it off after saving, and
        // InitializationScene turns it on after a scene is ready.
        this.isAllowExitSaveGame = isAllowExitSaveGame;
    }

    #endregion
    #region 辅助函数
    /// <summary>
    /// 显示或隐藏鼠标
    /// </summary>
    /// <param name="isShow">是否显示鼠标</param>
    public void ShowHideCursor(bool isShow) {
        //显示或隐藏鼠标
        Cursor.visible = isShow;
    }

    /// <summary>
    /// 切换按键方式
    /// </summary>
    private void ChangeInputType() {
        //当前游戏控制输入类型为手柄摇杆时
        if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.手柄摇杆) {
            //隐藏鼠标
            ShowHideCursor(false);
        }
    }
    /// <summary>
    /// 加载游戏场景
    /// </summary>
    /// <param name="gameSceneName">游戏场景名称</param>
    /// <param name="isReloadPlayerData">是否重置数据</param>
    /// <param name="fileData">存档数据</param>
    public void LoadGameScene(string gameSceneName, bool isReloadPlayerData = true, GameFileDataClass fileData = null) {
        // A null or empty name returns at once. No scene is loaded, and CurrentGameScene and the
        // scene list stay as they were.
        if (string.IsNullOrEmpty(gameSceneName)) {
            // Callers waiting for InitializationScene get no callback in this case.
            return;
        }
        // Starts as 空 and stays so for a name matched neither by the camp check nor by the switch.
        GameSceneEnum gameScene = GameSceneEnum.空;
        // No branch here changes this value. It is passed to LoadScene unchanged.
        string prefixViewPath = string.Empty;
        // Stays string.Empty like the prefix and is passed to LoadScene as is.
        string suffixViewPath = string.Empty;
        //转生站场景名称等于转生站场景名称
        if (gameSceneName == TransferStationScene) {
            // The camp is not added to chooseGameMapSceneList, so only levels and boss arenas are
            // recorded.
            gameScene = GameSceneEnum.中转营地;
        }
        else {
            // Maps exact scene names to enum values. Matching is case-sensitive, so "forest" would
            // map to 空.
            switch (gameSceneName) {
                case "Forest":
                    gameScene = GameSceneEnum.森林;
                    break;
                case "Cliff":
                    gameScene = GameSceneEnum.峭壁;
                    break;
                case "Castle":
                    gameScene = GameSceneEnum.城堡;
                    break;
                case "Volcanic":
                    gameScene = GameSceneEnum.火山;
                    break;
                case "IceField":
                    gameScene = GameSceneEnum.冰原;
                    break;
                case "Cyber":
                    gameScene = GameSceneEnum.赛博;
                    break;
                case "BossScene_Forest_TreeGiant":
                    gameScene = GameSceneEnum.Boss场景_森林_朽木巨人;
                    break;
                case "BossScene_Cliff_FamaleSwordsman":
                    gameScene = GameSceneEnum.Boss场景_峭壁_女剑士;
                    break;
                case "BossScene_Cliff_Monk":
                    gameScene = GameSceneEnum.Boss场景_峭壁_和尚;
                    break;
                case "BossScene_Castle_FemaleWarrior":
                    gameScene = GameSceneEnum.Boss场景_城堡_女战士;
                    break;
                case "BossScene_Castle_Pope":
                    gameScene = GameSceneEnum.Boss场景_城堡_教皇;
                    break;
                case "BossScene_Volcanic_Devil":
                    gameScene = GameSceneEnum.Boss场景_火山_恶魔;
                    break;
                case "BossScene_Volcanic_Orangutan":
                    gameScene = GameSceneEnum.Boss场景_火山_野兽;
                    break;
                case "BossScene_IceField_GunShieldKnight":
                    gameScene = GameSceneEnum.Boss场景_冰原_铁铳骑士;
                    break;
                case "BossScene_IceField_IceDragonRider":
                    gameScene = GameSceneEnum.Boss场景_冰原_冰龙骑士;
                    break;
                case "BossScene_Cyber_Titan":
                    gameScene = GameSceneEnum.Boss场景_赛博_泰坦;
                    break;
                case "BossScene_Cyber_Gunman":
                    gameScene = GameSceneEnum.Boss场景_赛博_赛博枪手;
                    break;
                case "BossScene_AFinalBoss":
                    gameScene = GameSceneEnum.最终;
                    break;
            }
            // An unknown scene name maps to 空 and is not recorded, but it is still loaded below.
            if (gameScene != GameSceneEnum.空 && chooseGameMapSceneList.Contains(gameScene) == false) {
                // Each scene is recorded once. Loading "Cliff" twice adds 峭壁 only on the first
                // load. RestartGame clears the list.
                chooseGameMapSceneList.Add(gameScene);
            }
        }
        // When player data is kept, input is blocked during the load. InitializationScene turns it
        // back on in its arrival sequences.
        if (BaseSingleManage<PlayerManage>.IsExistInstance && isReloadPlayerData == false) {
            // Reloads with new player data skip this step, because the player is replaced during
            // initialization.
            BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        }

        // Both current-scene values are set before the load starts, so InitializationScene reads
        // the incoming scene and not the one being left.
        CurrentGameSceneName = gameSceneName;
        CurrentGameScene = gameScene;
        // InitializationScene runs as the load's completion callback, with the same
        // isReloadPlayerData and save passed through.
        BaseSingleManage<LoadSceneManage>.Instance.LoadScene(gameSceneName, () => {
            InitializationScene(isReloadPlayerData, fileData);
        }, prefixViewPath, suffixViewPath);
    }
    #endregion

}
