using DG.Tweening;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// 天赋道具保存文件数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class PlayerTalentItemSaveFileDataClass
{
    /// <summary>
    /// 当前天赋道具的数量等级。
    /// </summary>
    [SerializeField]
    private int currentCount;

    /// <summary>
    /// 道具所允许的最大天赋数量值。
    /// </summary>
    private int maxCount;

    /// <summary>
    /// 当前的已投入水晶数量。
    /// </summary>
    [SerializeField]
    private int currentCostCrystalCount;

    /// <summary>
    /// 已经解锁的老大数量。
    /// </summary>
    [SerializeField]
    private int unLockBossCount;

    /// <summary>
    /// 每个天赋道具数量等级所需要的最多消耗水晶数量的字典。
    /// key：当前的道具数量。
    /// value：当前的道具数量对应的需要消耗的最大水晶数量。
    /// </summary>
    private Dictionary<int, int> currentMaxCostCrystalCountDictionary;

    /// <summary>
    /// 天赋道具单次增加的天赋数量的字典。
    /// key：当前的道具数量。
    /// value：当前的道具数量对应的单次可以增加的天赋数量。
    /// </summary>
    private Dictionary<int, int> singleAddCountDictionary;

    /// <summary>
    /// 构造方法。
    /// </summary>
    /// <param name="currentCount">设置的当前道具数量。</param>
    /// <param name="maxCount">设置的道具所允许的最大天赋数量。</param>
    /// <param name="currentCostCrystalCount">设置的当前已投入的水晶数量。</param>
    /// <param name="currentMaxCostCrystalCountDictionary">设置的每个天赋道具数量等级所需要的最多消耗水晶数量的字典。</param>
    /// <param name="singleAddCountDictionary">设置的天赋道具单次增加的天赋数量的字典。</param>
    public PlayerTalentItemSaveFileDataClass(int currentCount, int maxCount, int currentCostCrystalCount, Dictionary<int, int> currentMaxCostCrystalCountDictionary, Dictionary<int, int> singleAddCountDictionary)
    {
        // maxCount and both dictionaries are not SerializeField fields, so this constructor is the
        // only place they are set and Unity's serializer does not write them out; only the
        // SerializeField counters are persisted.
        this.currentCount = currentCount;
        this.maxCount = maxCount;
        this.currentCostCrystalCount = currentCostCrystalCount;
        // The dictionaries are stored by reference, so later changes the caller makes to them show
        // up in the threshold and next-level lookups.
        this.currentMaxCostCrystalCountDictionary = currentMaxCostCrystalCountDictionary;
        this.singleAddCountDictionary = singleAddCountDictionary;
    }

    /// <summary>
    /// 获取当前道具的数量等级。
    /// </summary>
    public int CurrentCount => currentCount;

    /// <summary>
    /// 获取道具数量的最大值。
    /// </summary>
    public int MaxCount => maxCount;

    /// <summary>
    /// 获取当前的已投入水晶数量。
    /// </summary>
    public int CurrentCostCrystalCount => currentCostCrystalCount;

    /// <summary>
    /// 获取当前的最大投入水晶数量。
    /// </summary>
    public int CurrentMaxCostCrystalCount
    {
        // Looks up the crystal threshold for the current level; a null dictionary or a missing key
        // yields 0. Example: with {0: 100, 1: 150} and currentCount 1, the getter returns 150.
        get
        {
            int currentMaxCostCrystalCount = 0;
            // 如果字典不为null，并且字典中包含了键值currentCount，那么就返回字典中key为currentCount对应的value值。
            if (currentMaxCostCrystalCountDictionary != null && currentMaxCostCrystalCountDictionary.ContainsKey(currentCount))
            {
                currentMaxCostCrystalCount = currentMaxCostCrystalCountDictionary[currentCount];
            }
            return currentMaxCostCrystalCount;
        }
    }

    /// <summary>
    /// 获取升级数量后，当前的道具数量。
    /// </summary>
    private int NextCount
    {
        // The dictionary value is the new level itself, not an amount added to it. With {0: 1, 1:
        // 3}, level 1 moves to 3. A null dictionary or a missing key leaves the level unchanged.
        get
        {
            int nextCount = currentCount;
            // 如果字典不为null，并且字典中包含了键值currentCount，那么就返回字典中key为currentCount对应的value值。
            if (singleAddCountDictionary != null && singleAddCountDictionary.ContainsKey(currentCount))
            {
                nextCount = singleAddCountDictionary[currentCount];
            }
            return nextCount;
        }
    }

    /// <summary>
    /// 投入水晶，每当投入水晶成功一次，检测能否提升天赋道具数量，并且重置投入水晶数量，并按照等级提升道具数量。
    /// </summary>
    /// <param name="costCrystalCount">设置的投入的水晶数量。</param>
    /// <param name="upgradeCallBack">投入水晶升级到下一级的回调函数。</param>
    public void CostCrystal(int costCrystalCount, UnityEngine.Events.UnityAction upgradeCallBack = null)
    {
        // Once the level has reached maxCount, the call returns at once: the crystals are not
        // added to the invested total and the callback does not fire.
        if (currentCount >= maxCount)
        {
            return;
        }
        // Example: with a threshold of 100 and 60 already invested, spending 30 gives 90 and
        // nothing else changes. Spending 50 instead gives 110, which is at or above 100, so the
        // total resets to 0, the extra 10 is not carried over, and the level moves to NextCount.
        currentCostCrystalCount += costCrystalCount;
        // Because a missing threshold reads as 0, a level with no threshold entry upgrades on any
        // call, even one with 0 crystals. If that level also has no next-level entry, the level
        // stays the same while the total still resets and the callback still fires.
        if (currentCostCrystalCount >= CurrentMaxCostCrystalCount)
        {
            currentCostCrystalCount = 0;
            currentCount = NextCount;
            // The callback runs after the reset and the level change, so it sees the new
            // CurrentCount and an invested total of 0.
            if (upgradeCallBack != null)
            {
                upgradeCallBack();
            }
        }
    }
}
/// <summary>
/// 玩家穿戴的道具数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class PlayerWearItemDataClass
{
    /// <summary>
    /// 道具在场景中的图标资源路径。
    /// </summary>
    [SerializeField]
    private string itemSceneIconResourcePath;

    /// <summary>
    /// 道具在UI界面上的图标资源路径。
    /// </summary>
    [SerializeField]
    private string itemUIIconResourcePath;

    /// <summary>
    /// 玩家所穿戴的道具类型。
    /// </summary>
    [SerializeField]
    private ItemTypeEnum playerWearItemType;

    /// <summary>
    /// 是否解锁使用了该道具。
    /// </summary>
    [SerializeField]
    private bool isUnlock;

    /// <summary>
    /// 是否需要实例化创建道具。
    /// </summary>
    [SerializeField]
    private bool isCreateAtStart;

    /// <summary>
    /// 是否需要消耗金币作为代价。
    /// </summary>
    [SerializeField]
    private bool isNeedCostMoney;

    /// <summary>
    /// 基础的消耗金币数量。
    /// </summary>
    [SerializeField]
    private int baseCostMoneyCount;

    /// <summary>
    /// 道具的名字。
    /// </summary>
    [SerializeField]
    private string itemName;

    /// <summary>
    /// 道具的释放CD时间。
    /// </summary>
    [SerializeField]
    private float itemCDTime;

    /// <summary>
    /// 道具的描述文本。
    /// </summary>
    [SerializeField]
    private string itemDescription;

    /// <summary>
    /// 道具的伤害描述文本。
    /// </summary>
    [SerializeField]
    private string itemHurtDescription = string.Empty;

    /// <summary>
    /// 道具的攻击伤害值。
    /// </summary>
    [SerializeField]
    private float itemHurtValue;

    /// <summary>
    /// 道具的攻击硬度值。
    /// </summary>
    [SerializeField]
    private float itemHurtToughnessValue;

    /// <summary>
    /// 道具的暴击率。
    /// </summary>
    [SerializeField]
    private float itemCritProbability;

    /// <summary>
    /// 道具的伤害等级。可用作动画状态机的参数值。
    /// </summary>
    [SerializeField]
    private float itemHurtLevel;

    /// <summary>
    /// 获取和设置道具在场景中的图标资源路径。
    /// </summary>
    public string ItemSceneIconResourcePath { get => itemSceneIconResourcePath; set => itemSceneIconResourcePath = value; }

    /// <summary>
    /// 获取和设置道具在UI界面上的图标资源路径。
    /// </summary>
    public string ItemUIIconResourcePath { get => itemUIIconResourcePath; set => itemUIIconResourcePath = value; }

    /// <summary>
    /// 获取和设置道具类型。
    /// </summary>
    public ItemTypeEnum PlayerWearItemType { get => playerWearItemType; set => playerWearItemType = value; }

    /// <summary>
    /// 获取和设置道具是否解锁使用了。
    /// </summary>
    public bool IsUnlock { get => isUnlock; set => isUnlock = value; }

    /// <summary>
    /// 获取和设置是否需要实例化创建道具。
    /// </summary>
    public bool IsCreateAtStart { get => isCreateAtStart; set => isCreateAtStart = value; }

    /// <summary>
    /// 获取和设置是否需要消耗金币。
    /// </summary>
    public bool IsNeedCostMoney { get => isNeedCostMoney; set => isNeedCostMoney = value; }

    /// <summary>
    /// 获取和设置基础的消耗金币数量。
    /// </summary>
    public int BaseCostMoneyCount { get => baseCostMoneyCount; set => baseCostMoneyCount = value; }

    /// <summary>
    /// 获取和设置道具的名字。
    /// </summary>
    public string ItemName { get => itemName; set => itemName = value; }

    /// <summary>
    /// 获取和设置道具的释放CD时间。
    /// </summary>
    public float ItemCDTime { get => itemCDTime; set => itemCDTime = value; }

    /// <summary>
    /// 获取和设置道具的伤害描述文本。
    /// </summary>
    public string ItemHurtDescription { get => itemHurtDescription; set => itemHurtDescription = value; }

    /// <summary>
    /// 获取和设置道具的描述文本。
    /// </summary>
    public string ItemDescription { get => itemDescription; set => itemDescription = value; }

    /// <summary>
    /// 获取和设置道具的攻击伤害值。
    /// </summary>
    public float ItemHurtValue { get => itemHurtValue; set => itemHurtValue = value; }

    /// <summary>
    /// 获取和设置道具的攻击硬度值。
    /// </summary>
    public float ItemHurtToughnessValue { get => itemHurtToughnessValue; set => itemHurtToughnessValue = value; }

    /// <summary>
    /// 获取和设置道具的暴击几率。
    /// </summary>
    public float ItemCritProbability { get => itemCritProbability; set => itemCritProbability = value; }

    /// <summary>
    /// 获取和设置道具的伤害等级。
    /// </summary>
    public float ItemHurtLevel { get => itemHurtLevel; set => itemHurtLevel = value; }
}
/// <summary>
/// 玩家穿戴的道具存档数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class PlayerWearItemSaveFileDataClass
{
    /// <summary>
    /// 玩家穿戴的道具数据。
    /// </summary>
    [SerializeField]
    private PlayerWearItemDataClass playerWearItemData;

    /// <summary>
    /// 玩家穿戴的道具所对应的下标。
    /// </summary>
    [SerializeField]
    private int[] wearItemIndex;

    /// <summary>
    /// 玩家穿戴的道具发射出来的技能存在时间。
    /// </summary>
    [SerializeField]
    private float[] remainingStayTime;

    /// <summary>
    /// 玩家穿戴的道具CD时间。
    /// </summary>
    [SerializeField]
    private float[] remainingCDTime;

    /// <summary>
    /// 玩家穿戴的道具已释放但还在场景中生效的剩余时间。
    /// </summary>
    [SerializeField]
    private float[] remainingEffectiveUsingTime;

    /// <summary>
    /// 获取和设置玩家穿戴的道具数据。
    /// </summary>
    public PlayerWearItemDataClass PlayerWearItemData { get => playerWearItemData; set => playerWearItemData = value; }

    /// <summary>
    /// 获取和设置玩家穿戴的道具所对应的下标。
    /// </summary>
    public int[] WearItemIndex { get => wearItemIndex; set => wearItemIndex = value; }

    /// <summary>
    /// 获取和设置玩家穿戴的道具发射出来的技能存在时间。
    /// </summary>
    public float[] RemainingStayTime { get => remainingStayTime; set => remainingStayTime = value; }

    /// <summary>
    /// 获取和设置玩家穿戴的道具CD时间。
    /// </summary>
    public float[] RemainingCDTime { get => remainingCDTime; set => remainingCDTime = value; }

    /// <summary>
    /// 获取和设置玩家穿戴的道具已释放但还在场景中生效的剩余时间。
    /// </summary>
    public float[] RemainingEffectiveUsingTime { get => remainingEffectiveUsingTime; set => remainingEffectiveUsingTime = value; }
}
/// <summary>
/// 敌人存档数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class EnemySaveFileDataClass : CharacterSaveFileDataClass
{
    /// <summary>
    /// 每隔一段时间进行攻击的时间间隔。
    /// </summary>
    [SerializeField]
    private float attackIntervalTime;

    /// <summary>
    /// 等待至下次移动的时间。
    /// </summary>
    [SerializeField]
    private float waitMoveTime;

    /// <summary>
    /// 被杀死后允许移动的时间。
    /// </summary>
    [SerializeField]
    private float allowMovingTime;

    /// <summary>
    /// 被杀死后奖励的金币数量。
    /// </summary>
    [SerializeField]
    private int trophyMoneyCount;

    /// <summary>
    /// 被杀死后掉落的水晶数量。
    /// </summary>
    [SerializeField]
    private int trophyCrystalCount;

    /// <summary>
    /// 获取和设置每隔一段时间进行攻击的时间间隔。
    /// </summary>
    public float AttackIntervalTime { get => attackIntervalTime; set => attackIntervalTime = value; }

    /// <summary>
    /// 获取和设置等待至下次移动的时间。
    /// </summary>
    public float WaitMoveTime { get => waitMoveTime; set => waitMoveTime = value; }

    /// <summary>
    /// 获取和设置被杀死后允许移动的时间。
    /// </summary>
    public float AllowMovingTime { get => allowMovingTime; set => allowMovingTime = value; }

    /// <summary>
    /// 获取和设置被杀死后奖励的金币数量。
    /// </summary>
    public int TrophyMoneyCount { get => trophyMoneyCount; set => trophyMoneyCount = value; }

    /// <summary>
    /// 获取和设置被杀死后掉落的水晶数量。
    /// </summary>
    public int TrophyCrystalCount { get => trophyCrystalCount; set => trophyCrystalCount = value; }
}
/// <summary>
/// 特效保存文件数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class EffectSaveFileDataClass
{
    /// <summary>
    /// 特效的Prefab名字。
    /// </summary>
    [SerializeField]
    private string resourcePrefabPath;

    /// <summary>
    /// 场景中位置。
    /// </summary>
    [SerializeField]
    private Vector3 effectTransformPosition;

    /// <summary>
    /// 场景中四元数数据。
    /// </summary>
    [SerializeField]
    private Quaternion effectTransformQuaternion;

    /// <summary>
    /// 攻击的硬直时间长度。
    /// </summary>
    [SerializeField]
    private float hitDizzyTime;

    /// <summary>
    /// 攻击伤害值。
    /// </summary>
    [SerializeField]
    private float hurtValue;

    /// <summary>
    /// 攻击硬度值。
    /// </summary>
    [SerializeField]
    private float hurtToughnessValue;

    /// <summary>
    /// 命中是否造成暴击。
    /// </summary>
    [SerializeField]
    private bool isCrit;

    /// <summary>
    /// 当前的倍率
    /// </summary>
    [SerializeField]
    private float playSpeed;

    /// <summary>
    /// 当前播放的帧数
    /// </summary>
    [SerializeField]
    private int playingFrame;

    /// <summary>
    /// 当前特效的活跃时间
    /// </summary>
    [SerializeField]
    private float totalDeltaTime;

    /// <summary>
    /// 粒子系统的开启时间列表。
    /// </summary>
    [SerializeField]
    private List<float> simulateTimeList;

    /// <summary>
    /// 是否开启活跃
    /// </summary>
    [SerializeField]
    private bool startPlay;

    /// <summary>
    /// 刚体组件的约束条件。
    /// </summary>
    [SerializeField]
    private RigidbodyConstraints rbConstraints;

    /// <summary>
    /// 是否使用重力。
    /// </summary>
    [SerializeField]
    private bool rigidbodyUseGravity;

    /// <summary>
    /// 刚体组件的速度向量。
    /// </summary>
    [SerializeField]
    private Vector3 rigidbodyVelocity;

    /// <summary>
    /// 碰撞器是否生效状态的布尔数组。
    /// </summary>
    [SerializeField]
    private bool[] collidersEnabled;

    /// <summary>
    /// 获取和设置特效的资源预制体路径。
    /// </summary>
    public string ResourcePrefabPath { get => resourcePrefabPath; set => resourcePrefabPath = value; }

    /// <summary>
    /// 获取和设置特效的场景中世界坐标。
    /// </summary>
    public Vector3 EffectTransformPosition { get => effectTransformPosition; set => effectTransformPosition = value; }

    /// <summary>
    /// 获取和设置特效的场景中四元数数据。
    /// </summary>
    public Quaternion EffectTransformQuaternion { get => effectTransformQuaternion; set => effectTransformQuaternion = value; }

    /// <summary>
    /// 获取和设置特效开启硬直时间长度。
    /// </summary>
    public float HitDizzyTime { get => hitDizzyTime; set => hitDizzyTime = value; }

    /// <summary>
    /// 获取和设置特效的伤害值。
    /// </summary>
    public float HurtValue { get => hurtValue; set => hurtValue = value; }

    /// <summary>
    /// 获取和设置特效的伤硬值。
    /// </summary>
    public float HurtToughnessValue { get => hurtToughnessValue; set => hurtToughnessValue = value; }

    /// <summary>
    /// 获取和设置命中是否造成暴击。
    /// </summary>
    public bool IsCrit { get => isCrit; set => isCrit = value; }

    /// <summary>
    /// 获取和设置当前的播放倍率
    /// </summary>
    public float PlaySpeed { get => playSpeed; set => playSpeed = value; }

    /// <summary>
    /// 获取和设置当前播放的帧数
    /// </summary>
    public int PlayingFrame { get => playingFrame; set => playingFrame = value; }

    /// <summary>
    /// 获取和设置当前特效的活跃时间
    /// </summary>
    public float TotalDeltaTime { get => totalDeltaTime; set => totalDeltaTime = value; }

    /// <summary>
    /// 获取和设置特效的粒子系统的开启时间列表。
    /// </summary>
    public List<float> SimulateTimeList { get => simulateTimeList; set => simulateTimeList = value; }

    /// <summary>
    /// 获取和设置是否开启活跃
    /// </summary>
    public bool StartPlay { get => startPlay; set => startPlay = value; }

    /// <summary>
    /// 获取和设置刚体组件的约束条件。
    /// </summary>
    public RigidbodyConstraints RbConstraints { get => rbConstraints; set => rbConstraints = value; }

    /// <summary>
    /// 获取和设置刚体组件的是否使用重力。
    /// </summary>
    public bool RigidbodyUseGravity { get => rigidbodyUseGravity; set => rigidbodyUseGravity = value; }

    /// <summary>
    /// 获取和设置刚体组件的速度向量。
    /// </summary>
    public Vector3 RigidbodyVelocity { get => rigidbodyVelocity; set => rigidbodyVelocity = value; }

    /// <summary>
    /// 获取和设置特效中的碰撞器是否生效状态的布尔数组。
    /// </summary>
    public bool[] CollidersEnabled { get => collidersEnabled; set => collidersEnabled = value; }
}
/// <summary>
/// 场景物体存档数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class SceneObjectSaveFileDataClass
{
    /// <summary>
    /// 场景中位置。
    /// </summary>
    [SerializeField]
    private Vector3 transformPosition;

    /// <summary>
    /// 移动目标点位置。
    /// </summary>
    [SerializeField]
    private Vector3 movingTargetPosition;

    /// <summary>
    /// 获取和设置物体的场景中世界坐标。
    /// </summary>
    public Vector3 TransformPosition { get => transformPosition; set => transformPosition = value; }

    /// <summary>
    /// 获取和设置物体的场景中目标点位置。
    /// </summary>
    public Vector3 MovingTargetPosition { get => movingTargetPosition; set => movingTargetPosition = value; }
}
/// <summary>
/// 需要解锁的道具数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class UnlockWearItemDataClass
{
    /// <summary>
    /// 是否已经得到的判断值。
    /// </summary>
    [SerializeField]
    private bool isHadGet;

    /// <summary>
    /// 当前的已投入消耗水晶数量。
    /// </summary>
    [SerializeField]
    private int currentCostCrystalCount;

    /// <summary>
    /// 场景中图标资源路径。
    /// </summary>
    [SerializeField]
    private string unlockItemSceneIconResourcePath;

    /// <summary>
    /// 需要消耗的水晶数量。
    /// </summary>
    [SerializeField]
    private int unlockCrystalCount;

    /// <summary>
    /// 获取和设置是否已经得到的判断值。
    /// </summary>
    public bool IsHadGet { get => isHadGet; set => isHadGet = value; }

    /// <summary>
    /// 获取和设置当前的已投入消耗水晶数量。
    /// </summary>
    public int CurrentCostCrystalCount { get => currentCostCrystalCount; set => currentCostCrystalCount = value; }

    /// <summary>
    /// 获取和设置解锁道具的名字
    /// </summary>
    public string UnlockItemName { get; set; }

    /// <summary>
    /// 获取和设置场景中图标资源路径。
    /// </summary>
    public string UnlockItemSceneIconResourcePath { get => unlockItemSceneIconResourcePath; set => unlockItemSceneIconResourcePath = value; }

    /// <summary>
    /// 获取和设置UI界面上图标资源路径
    /// </summary>
    public string UnlockItemUIIconResourcePath { get; set; }

    /// <summary>
    /// 获取和设置描述文本
    /// </summary>
    public string UnlockItemDescription { get; set; }

    /// <summary>
    /// 获取和设置需要消耗的水晶数量。
    /// </summary>
    public int UnlockCrystalCount { get => unlockCrystalCount; set => unlockCrystalCount = value; }
}
/// <summary>
/// 声音设置数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class SettingSoundDataClass
{
    /// <summary>
    /// 背景音乐是否静音状态判断值。
    /// </summary>
    [SerializeField]
    private bool isBackGroundMusicMute;

    /// <summary>
    /// 背景音乐音量。
    /// </summary>
    [SerializeField]
    private float backGroundMusicVolume;

    /// <summary>
    /// 游戏内特效声音是否静音状态判断值。
    /// </summary>
    [SerializeField]
    private bool isEffectSoundMute;

    /// <summary>
    /// 游戏内特效声音音量。
    /// </summary>
    [SerializeField]
    private float effectSoundVolume;

    /// <summary>
    /// 文字音效是否静音状态判断值。
    /// </summary>
    [SerializeField]
    private bool isUISoundMute;

    /// <summary>
    /// 文字音效音量。
    /// </summary>
    [SerializeField]
    private float _UISoundVolume;

    /// <summary>
    /// 获取和设置背景音乐是否静音状态判断值。
    /// </summary>
    public bool IsBackGroundMusicMute { get => isBackGroundMusicMute; set => isBackGroundMusicMute = value; }

    /// <summary>
    /// 获取和设置背景音乐音量。
    /// </summary>
    public float BackGroundMusicVolume { get => backGroundMusicVolume; set => backGroundMusicVolume = value; }

    /// <summary>
    /// 获取和设置游戏内特效声音是否静音状态判断值。
    /// </summary>
    public bool IsEffectSoundMute { get => isEffectSoundMute; set => isEffectSoundMute = value; }

    /// <summary>
    /// 获取和设置游戏内特效声音音量。
    /// </summary>
    public float EffectSoundVolume { get => effectSoundVolume; set => effectSoundVolume = value; }

    /// <summary>
    /// 获取和设置文字音效是否静音状态判断值。
    /// </summary>
    public bool IsUISoundMute { get => isUISoundMute; set => isUISoundMute = value; }

    /// <summary>
    /// 获取和设置文字音效音量。
    /// </summary>
    public float UISoundVolume { get => _UISoundVolume; set => _UISoundVolume = value; }
}
/// <summary>
/// 保存已经创建过的道具的数据类的类。用于U3D类中序列化存储数据到本地文件。
/// </summary>
[Serializable]
public class HadCreatedItemDataClass
{
    /// <summary>
    /// 道具在场景中的图标资源路径。
    /// </summary>
    [SerializeField]
    private string itemSceneIconResourcePath;

    /// <summary>
    /// 已经实例化出来的角色穿戴的道具在场景中的位置。
    /// </summary>
    [SerializeField]
    private Vector3 playerWearItemTransformPosition;

    /// <summary>
    /// 在创建游戏内容的场景名字。
    /// </summary>
    [SerializeField]
    private GameSceneEnum atGameScene;

    /// <summary>
    /// 是否需要消耗金币作为代价。
    /// </summary>
    [SerializeField]
    private bool isNeedCostMoney;

    /// <summary>
    /// 获取和设置道具在场景中的图标资源路径。
    /// </summary>
    public string ItemSceneIconResourcePath { get => itemSceneIconResourcePath; set => itemSceneIconResourcePath = value; }

    /// <summary>
    /// 获取和设置已经实例化出来的角色穿戴的道具在场景中的位置。
    /// </summary>
    public Vector3 PlayerWearItemTransformPosition { get => playerWearItemTransformPosition; set => playerWearItemTransformPosition = value; }

    /// <summary>
    /// 获取和设置在创建游戏内容的场景名字。
    /// </summary>
    public GameSceneEnum AtGameScene { get => atGameScene; set => atGameScene = value; }

    /// <summary>
    /// 获取和设置是否需要消耗金币。
    /// </summary>
    public bool IsNeedCostMoney { get => isNeedCostMoney; set => isNeedCostMoney = value; }
}
/// <summary>
/// 管理游戏内的数据储存等相关业务的管理器类。
/// </summary>
public class FileManage : BaseSingleManage<FileManage>
{
    /// <summary>
    /// 数据储存管理器类的构造方法。
    /// </summary>
    public FileManage()
    {
    }

    /// <summary>
    /// 储存数据时使用密钥长度。
    /// </summary>
    private readonly int keyLength = 32;

    /// <summary>
    /// 储存数据时使用初始化向量值长度。
    /// </summary>
    private readonly int ivLength = 16;

    /// <summary>
    /// 资源文件目录的路径。
    /// </summary>
    private readonly string resourcesDirectoryPath = Application.dataPath + "/Resources";

    /// <summary>
    /// 基础数据文件名。
    /// </summary>
    private readonly string baseSaveDataFileName = "BaseData.bin";

    /// <summary>
    /// 当前游戏存档文件下标。
    /// </summary>
    public int CurrentActiveSaveFileIndex { get; private set; } = -1;

    /// <summary>
    /// 获取游戏数据存档文件目录路径的属性。
    /// </summary>
    private string saveFileDirectoryPath
    {
        get
        {
            // Takes the platform's persistent data path, swaps every occurrence of the running
            // product name for a fixed folder name, and appends "/SaveFiles". BaseData.bin and
            // every slot file live in this one folder. If the product name does not occur in the
            // path, Replace leaves the path unchanged.
            return Application.persistentDataPath.Replace(Application.productName, "Backdate Hero") + "/SaveFiles";
        }
    }

    /// <summary>
    /// 存档文件最大数量。
    /// </summary>
    private const int maxGameDataSaveFileCount = 10;

    /// <summary>
    /// 获取游戏数据存档文件列表的属性。
    /// </summary>
    public GameDataSaveFileClass[] GameDataSaveFileList { get; private set; }

    /// <summary>
    /// 获取目前游戏内使用的游戏数据档案文件的属性。
    /// </summary>
    public GameDataSaveFileClass CurrentSaveGameDataFile { get; private set; }

    /// <summary>
    /// 获取目前游戏内是否存在游戏存档文件的属性。
    /// </summary>
    public bool IsExistsCurrentSaveDataFile
    {
        get
        {
            // True only when a slot descriptor is selected and its file is on disk. A descriptor
            // just created by SetCurrentActiveSaveFileIndex reports false until its first save has
            // been written.
            return CurrentSaveGameDataFile != null && ExistsSaveDataFile(CurrentSaveGameDataFile.GameDataSaveFileName);
        }
    }

    /// <summary>
    /// 判断存档路径下指定的存档文件是否存在的方法。
    /// </summary>
    /// <param name="saveDataFileName">设置的存档文件名。</param>
    /// <returns>返回指定的存档文件是否存在。</returns>
    public bool ExistsSaveDataFile(string saveDataFileName)
    {
        // The check is only against "<save folder>/<name>". An empty or null name returns false
        // instead of testing the folder itself.
        if (string.IsNullOrEmpty(saveFileDirectoryPath) || string.IsNullOrEmpty(saveDataFileName))
        {
            return false;
        }
        return File.Exists(saveFileDirectoryPath + "/" + saveDataFileName);
    }

    /// <summary>
    /// 删除存档文件的方法。
    /// </summary>
    /// <param name="saveDataFileName">设置的存档文件名。</param>
    public void DeleteSaveDataFile(string saveDataFileName)
    {
        // A file that is not there is ignored without error, so deleting the same name twice does
        // nothing the second time.
        if (string.IsNullOrEmpty(saveFileDirectoryPath) || string.IsNullOrEmpty(saveDataFileName) || !ExistsSaveDataFile(saveDataFileName))
        {
            return;
        }
        File.Delete(saveFileDirectoryPath + "/" + saveDataFileName);
    }

    /// <summary>
    /// 设置正在运行的游戏数据存档文件下标的方法。
    /// </summary>
    /// <param name="index">设置的存档文件在游戏数据存档文件列表中的的下标。</param>
    public void SetCurrentActiveSaveFileIndex(int index)
    {
        // Indexes outside 0 to 9 are ignored and leave the current slot unchanged. The bound is
        // the constant, so GameDataSaveFileList must already be installed with at least ten
        // entries. If the chosen entry is null or its file is missing, a new descriptor replaces
        // the array entry: its name comes from the current time as "GameData_" plus
        // yyyyMMddHHmmssffff plus ".bin", its loop count is 1 and both play times are 0.
        if (index < 0 || index >= maxGameDataSaveFileCount)
        {
            return;
        }

        // 设置当前正在运行的游戏中使用的存档文件的下标。
        CurrentActiveSaveFileIndex = index;

        // 获取玩家当前的游戏数据存档文件。
        CurrentSaveGameDataFile = GameDataSaveFileList[CurrentActiveSaveFileIndex];

        // 如果不存在游戏存档文件时，就新建一个游戏存档文件。
        if (CurrentSaveGameDataFile == null || CurrentSaveGameDataFile != null && !ExistsSaveDataFile(CurrentSaveGameDataFile.GameDataSaveFileName))
        {
            // 实例化一个新的游戏存档文件。
            CurrentSaveGameDataFile = new GameDataSaveFileClass()
            {
                GameDataSaveFileName = $"GameData_{DateTime.Now.ToString("yyyyMMddHHmmssffff")}.bin",
                LastUpdateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm"),
                TotalPlayTime = 0,
                PlayLoopCount = 1,
                CurrentPlayLoopPlayTime = 0,
            };

            // 设置当前正在游戏的存档文件。
            GameDataSaveFileList[CurrentActiveSaveFileIndex] = CurrentSaveGameDataFile;
        }
    }

    /// <summary>
    /// 读取游戏内使用的存档文件的方法。
    /// </summary>
    /// <param name="fileData">设置的根存档文件类型，用于初始化设置。如果不为空，将注入这个数据集的数据，如果为空，将会注入默认的数据集。</param>
    public void LoadGameDataSaveFile(BaseFileDataClass fileData = null)
    {
        // A null argument, or one without a slot list, is replaced by a blank base file with ten
        // empty slots and index 0, and slot 0 then gets a fresh descriptor. A loaded file keeps
        // its own list and stored index. If that stored index is outside 0 to 9, as the -1 saved
        // when no slot was active, no slot is selected.
        if (fileData == null || fileData.GameDataSaveFileList == null)
        {
            // 实例化根存档数据文件。
            fileData = new BaseFileDataClass()
            {
                CurrentGameDataSaveFileIndex = 0,
                GameDataSaveFileList = new GameDataSaveFileClass[maxGameDataSaveFileCount],
            };
        }

        // 设置游戏数据存档文件列表。
        GameDataSaveFileList = fileData.GameDataSaveFileList;

        // 设置当前游戏正在运行的数据存档文件。
        SetCurrentActiveSaveFileIndex(fileData.CurrentGameDataSaveFileIndex);
    }

    /// <summary>
    /// 保存基础存档文件的方法。用于初始化前调用。
    /// </summary>
    public void SaveBaseDataFile()
    {
        // 如果存档路径或文件名为空时，则直接返回。
        if (string.IsNullOrEmpty(saveFileDirectoryPath) || string.IsNullOrEmpty(baseSaveDataFileName))
        {
            return;
        }

        // 如果目录不存在时，创建新目录。
        if (!IsExistsDirectory(saveFileDirectoryPath))
        {
            // The folder is created on demand, so the first save works when nothing exists yet.
            // The write that follows always runs asynchronously, so BaseData.bin may not be
            // complete when this method returns.
            Directory.CreateDirectory(saveFileDirectoryPath);
        }

        // 获取存档文件的完整路径。
        string fileSaveFullPath = saveFileDirectoryPath + "/" + baseSaveDataFileName;

        // 实例化一个存档数据的实体对象。
        BaseFileDataClass baseFileData = new BaseFileDataClass();

        // 注入游戏存档文件集合。
        baseFileData.GameDataSaveFileList = GameDataSaveFileList;

        // 注入玩家当前正在游戏的存档文件下标。
        baseFileData.CurrentGameDataSaveFileIndex = CurrentActiveSaveFileIndex;

        // 注入游戏设置属性面板的数据。
        baseFileData.SettingData = SettingManage.Instance.SettingSaveData;

        // 保存文件数据。
        SaveFile(true, fileSaveFullPath, baseFileData);
    }

    /// <summary>
    /// 保存文件的数据的方法。
    /// </summary>
    /// <param name="isAsync">是否使用异步的方式进行文件保存的业务</param>
    /// <param name="isResetFileData">是否重置文件数据</param>
    /// <param name="fileData">设置的存档文件实体</param>
    public void SaveGameDataFile(bool isAsync = true, bool isResetFileData = false, GameFileDataClass fileData = null)
    {
        // Logs the resolved save folder on every call.
        Debug.Log(saveFileDirectoryPath);

        // 如果存档路径为空时，则直接返回。
        if (string.IsNullOrEmpty(saveFileDirectoryPath))
        {
            return;
        }

        // When no descriptor is current but an index was selected earlier, for example after
        // DeleteGameDataFile cleared the current slot, reselecting that index creates a fresh
        // descriptor. With the initial index of -1, nothing is saved.
        if (CurrentSaveGameDataFile == null)
        {
            if (CurrentActiveSaveFileIndex >= 0)
            {
                // 获取玩家当前的游戏数据存档文件。
                SetCurrentActiveSaveFileIndex(CurrentActiveSaveFileIndex);
            }

            if (CurrentSaveGameDataFile == null)
            {
                return;
            }
        }

        // 如果目录不存在时，创建新目录。
        if (!IsExistsDirectory(saveFileDirectoryPath))
        {
            Directory.CreateDirectory(saveFileDirectoryPath);
        }

        // 获取存档文件的完整路径。
        string fileSaveFullPath = saveFileDirectoryPath + "/" + CurrentSaveGameDataFile.GameDataSaveFileName;

        // PlayerManage.Instance is read below when fileData is built, so without a player manager
        // the method stops after the folder is created and writes nothing, even when fileData was
        // passed in. When fileData is null, the progress flags and item lists are always taken
        // from the managers. In reset mode the scene names, map, enemies, effects and created
        // items are left at their defaults, and the player data is fetched in its reset form.
        if (!PlayerManage.IsExistInstance)
        {
            return;
        }

        // 如果传输进来的存档数据文件实体为空时，实例化一个存档数据的实体对象，并赋值相关的数据。
        if (fileData == null)
        {
            // 实例化一个存档数据的实体对象。
            fileData = new GameFileDataClass()
            {
                // 注入游戏游戏前是否已经操作完毕的判断值。
                IsEndBeforeStarting = GameManage.Instance.IsEndBeforeStarting,

                // 注入是否已经进行完教学环节的判断值。
                IsEndTeachingGetKey = GameManage.Instance.IsEndTeachingGetKey,

                // 注入第一位NPC的初次交谈环节的判断值。
                IsEndFirstTimeDialogueFirstNPC = GameManage.Instance.IsEndFirstTimeDialogueFirstNPC,

                // 注入第一位NPC的二次交谈环节的判断值。
                IsEndSecondTimeDialogueFirstNPC = GameManage.Instance.IsEndSecondTimeDialogueFirstNPC,

                // 注入第二位NPC的初次交谈环节的判断值。
                IsEndFirstTimeDialogueSecondNPC = GameManage.Instance.IsEndFirstTimeDialogueSecondNPC,

                // 注入第二位NPC的二次交谈环节的判断值。
                IsEndSecondTimeDialogueSecondNPC = GameManage.Instance.IsEndSecondTimeDialogueSecondNPC,

                // 图鉴翻页页码列表。
                BookPageList = GameManage.Instance.BookPageList,

                // 游戏内所有的需要解锁的道具的数据列表。
                TotalPlayerWearItemDataList = GameManage.Instance.TotalItemData,

                // 游戏内所有的需要解锁的神器的数据列表。
                TotalUnlockWearItemDataList = GameManage.Instance.TotalNeedUnlockItemData,

                // 是否重置本文件的数据
                IsResetGameFileData = isResetFileData,

                // 注入游戏存档的数据文件。
                PlayerSaveFileData = PlayerManage.Instance.GetPlayerSaveFileData(isResetFileData),
            };

            // 如果外部没有强制要求进行存档文件的数据重置操作时，对应的游戏内的数据将保存至存档文件内。
            if (!isResetFileData)
            {
                // 游戏内进行跳转的场景名字。
                fileData.NextGameScene = GameManage.Instance.NextGameScene;

                // 跳转场景后，需要清理场景后读取回本地的场景名字。
                fileData.LoadSceneName = SceneManager.GetActiveScene().name;

                // 注入游戏内地图信息的随机地图数据文件。
                fileData.RandomMapData = RandomMapManage.Instance.SaveFileRandomMapData;

                // 注入游戏内敌人列表。
                fileData.EnemySaveFileDataList = EnemyManage.Instance.EnemySaveFileDataList;

                // 保存的效果数据信息列表。
                fileData.EffectSaveFileDataList = EffectManage.Instance.EffectSaveFileDataList;

                // 游戏内已经创建过的道具数据列表。
                fileData.TotalHadCreatedItemDataList = GameManage.Instance.TotalHadCreatedItemData;
            }
        }

        // This updates the descriptor in memory only. The new time reaches disk with the slot list
        // the next time SaveBaseDataFile writes BaseData.bin.
        if (CurrentSaveGameDataFile != null)
        {
            // 游戏内容的最后更新时间。
            CurrentSaveGameDataFile.LastUpdateTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
        }

        // 保存文件数据。
        SaveFile(isAsync, fileSaveFullPath, fileData);
    }

    /// <summary>
    /// 保存文件的方法。
    /// </summary>
    /// <param name="isAsync">设置的是否使用异步的方式进行文件保存的业务。</param>
    /// <param name="filePath">设置的保存文件的路径。</param>
    /// <param name="fileData">设置的需要保存的数据的实体。</param>
    private async void SaveFile(bool isAsync, string filePath, object fileData)
    {
        // The method is async void, so callers get control back as soon as the work is handed off
        // and cannot wait for it or catch its exceptions. A null object or an empty path writes
        // nothing.
        if (string.IsNullOrEmpty(filePath) || fileData == null)
        {
            return;
        }

        // With isAsync true, serialization, encryption and the write all run on a thread-pool
        // thread, so the lists inside fileData are read there while the main thread may still be
        // changing them. With false, all of that finishes on the calling thread before the method
        // returns.
        if (isAsync)
        {
            await Task.Run(new Action(() =>
            {
                SaveFileData(filePath, fileData);
            }));
        }
        else
        {
            SaveFileData(filePath, fileData);
        }
    }

    /// <summary>
    /// 保存文件的数据的方法。
    /// </summary>
    /// <param name="filePath">设置的保存文件的路径。</param>
    /// <param name="fileData">设置的需要保存的数据的实体。</param>
    private void SaveFileData(string filePath, object fileData)
    {
        // 将文件对象序列化的json格式字符串。
        string json = JsonUtility.ToJson(fileData);

        // Logs the full JSON in plain text before it is encrypted, so the console shows exactly
        // what goes into the file.
        Debug.Log(json);

        // 将文件对象序列化的json格式字符串转换为byte数组。
        byte[] bytes = Encoding.Default.GetBytes(json);

        // 加密内容。
        byte[] encryptData;

        // 实例化AES对象
        using (Aes aesProvider = Aes.Create())
        {
            // 声明一个密钥的数组
            byte[] key = new byte[keyLength];

            // 声明一个偏移量默认值的数组
            byte[] iv = new byte[ivLength];

            // 声明用于保存密钥和偏移量值的二进制数组所需的长度
            int length = key.Length + iv.Length;

            // 将AES中生成的随机密钥复制到声明的密钥数组中
            Array.Copy(aesProvider.Key, 0, key, 0, key.Length);

            // 将AES中生成的随机偏移量复制到声明的偏移量数组中
            Array.Copy(aesProvider.IV, iv, iv.Length);

            // 将文件数据二进制加密为二进数组
            byte[] data = aesProvider.CreateEncryptor(key, iv).TransformFinalBlock(bytes, 0, bytes.Length);

            // 将密钥、偏移量和加密的内容保存到byte数组中
            encryptData = new byte[data.Length + length];

            // 将AES中生成的随机密钥复制到加密内容的数组中
            Array.Copy(aesProvider.Key, 0, encryptData, 0, key.Length);

            // 将AES中生成的随机偏移量复制到加密内容的数组中
            Array.Copy(aesProvider.IV, 0, encryptData, key.Length, iv.Length);

            // 将文件数据二进制数组加密后的数据复制到加密内容的数组中
            Array.Copy(data, 0, encryptData, length, data.Length);

            // 清空对象
            aesProvider.Clear();

            // 释放对象
            aesProvider.Dispose();
        }

        // The file holds the 32-byte key at offsets 0 to 31, the 16-byte IV at 32 to 47, then the
        // ciphertext from a fresh Aes.Create() instance, which uses CBC mode with PKCS7 padding by
        // default. Example: 100 bytes of JSON pad to 112 bytes of ciphertext, making a 160-byte
        // file. WriteAllBytes replaces any existing file of the same name.
        File.WriteAllBytes(filePath, encryptData);
    }

    /// <summary>
    /// 加载基础数据存档文件的方法。
    /// </summary>
    /// <returns>返回基础数据存档文件实体对象。</returns>
    public BaseFileDataClass LoadBaseDataFile()
    {
        // Logs the resolved save folder on every call.
        Debug.Log(saveFileDirectoryPath);

        // 如果存档路径为空或存档文件不存在时，则返回null。
        if (string.IsNullOrEmpty(saveFileDirectoryPath) || !ExistsSaveDataFile(baseSaveDataFileName))
        {
            // Returns null when BaseData.bin has not been written yet. A null result can be passed
            // straight to LoadGameDataSaveFile, which then builds the empty ten-slot list.
            return null;
        }

        // 获取存档文件的完整路径。
        string fileSaveFullPath = saveFileDirectoryPath + "/" + baseSaveDataFileName;

        // 加载基础数据文件。
        return LoadFile<BaseFileDataClass>(fileSaveFullPath);
    }

    /// <summary>
    /// 加载游戏数据存档文件的方法。
    /// </summary>
    /// <returns>返回游戏数据存档文件实体对象。</returns>
    public GameFileDataClass LoadGameDataFile()
    {
        // Logs the resolved save folder on every call.
        Debug.Log(saveFileDirectoryPath);

        // 如果存档路径或当前游戏存档文件为空，或者文件不存在时，则返回null。
        if (string.IsNullOrEmpty(saveFileDirectoryPath) || CurrentSaveGameDataFile == null || !ExistsSaveDataFile(CurrentSaveGameDataFile.GameDataSaveFileName))
        {
            // Returns null when no slot is selected or when its file has not been written yet,
            // such as a slot just created by SetCurrentActiveSaveFileIndex.
            return null;
        }

        // 获取存档文件的完整路径。
        string fileSaveFullPath = saveFileDirectoryPath + "/" + CurrentSaveGameDataFile.GameDataSaveFileName;

        // 加载游戏数据文件。
        return LoadFile<GameFileDataClass>(fileSaveFullPath);
    }

    /// <summary>
    /// 加载指定路径下的数据存档文件的方法。
    /// </summary>
    /// <typeparam name="T">设置返回的存档数据实体类型参数。</typeparam>
    /// <param name="filePath">设置的文件路径。</param>
    /// <returns>返回存档数据实体对象。</returns>
    public T LoadFile<T>(string filePath)
        where T : class
    {
        // Only an empty path returns null. Existence is not checked here, so a missing file makes
        // ReadAllBytes throw; both loaders above call ExistsSaveDataFile first for that reason.
        if (string.IsNullOrEmpty(filePath))
        {
            return null;
        }

        // 声明一个byte数组，用于保存加密的数据
        byte[] encryptData = File.ReadAllBytes(filePath);

        // 解密内容
        byte[] data;

        // 实例化AES对象
        using (Aes aesProvider = Aes.Create())
        {
            // 声明一个密钥的数组
            byte[] key = new byte[keyLength];

            // 声明一个偏移量默认值的数组
            byte[] iv = new byte[ivLength];

            // 声明用于保存密钥和偏移量值的二进制数组所需的长度
            int length = key.Length + iv.Length;

            // The ciphertext length is the file length minus 48 bytes of key and IV. Example: a
            // 160-byte file leaves 112 bytes, which decrypt back to the original 100 JSON bytes. A
            // file shorter than 48 bytes gives a negative size and the array creation throws;
            // altered bytes can make TransformFinalBlock fail. The text must be decoded with the
            // same Encoding.Default used when saving.
            data = new byte[encryptData.Length - length];

            // 从加密数据的数组获取密钥长度的数据
            Array.Copy(encryptData, 0, key, 0, key.Length);

            // 从加密数据的数组获取偏移量长度的数据
            Array.Copy(encryptData, key.Length, iv, 0, iv.Length);

            //从加密数据的数组获取加密的数据内容数据
            Array.Copy(encryptData, length, data, 0, data.Length);

            // 解密数据内容
            data = aesProvider.CreateDecryptor(key, iv).TransformFinalBlock(data, 0, data.Length);

            // 清空对象
            aesProvider.Clear();

            // 释放对象
            aesProvider.Dispose();
        }

        // 解析json字符串生成对象
        string json = Encoding.Default.GetString(data);

        // Logs the decrypted JSON in plain text.
        Debug.Log(json);

        // FromJson builds a new instance of T. Fields absent from the JSON keep the values a new
        // instance has.
        return (T)JsonUtility.FromJson(json, typeof(T));
    }

    /// <summary>
    /// 获取指定路径下的文件列表的方法。
    /// </summary>
    /// <param name="directoryPath">设置的文件路径。</param>
    /// <param name="searchPattern">设置的文件名规则，默认为匹配所有。</param>
    /// <param name="searchOption">设置的查询规则，默认为匹配根目录</param>
    /// <returns>返回存档文件目录路径下的目录文件名称。</returns>
    public string[] GetDirectoryFiles(string directoryPath, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        // A thin wrapper: a folder that does not exist makes Directory.GetFiles throw instead of
        // returning an empty array.
        return Directory.GetFiles(directoryPath, searchPattern, searchOption);
    }

    /// <summary>
    /// 判断指定文件路径是否存在的方法。
    /// </summary>
    /// <param name="directoryPath">指定的文件路径。</param>
    /// <param name="isRelativeResources">是否以资源路径为基础路径</param>
    /// <returns>返回文件路径存在的判断值。</returns>
    public bool IsExistsDirectory(string directoryPath, bool isRelativeResources = false)
    {
        // With isRelativeResources true, the argument is joined under Application.dataPath +
        // "/Resources", so "Maps" checks "<dataPath>/Resources/Maps". Otherwise the argument is
        // used as given, as the save methods do with the absolute save folder.
        return Directory.Exists((isRelativeResources ? resourcesDirectoryPath + "/" : string.Empty) + directoryPath);
    }

    /// <summary>
    /// 删除游戏数据文件的方法。
    /// </summary>
    /// <param name="index">设置的存档文件在游戏数据存档文件列表中的的下标。</param>
    public void DeleteGameDataFile(int index)
    {
        // Does nothing unless the index points at a non-null descriptor whose file still exists,
        // so a descriptor whose file is already gone stays in the list.
        if (GameDataSaveFileList == null || index < 0 || index >= GameDataSaveFileList.Length || GameDataSaveFileList[index] == null || !ExistsSaveDataFile(GameDataSaveFileList[index].GameDataSaveFileName))
        {
            return;
        }

        DeleteSaveDataFile(GameDataSaveFileList[index].GameDataSaveFileName);

        // Clearing the current descriptor makes IsExistsCurrentSaveDataFile false. The next
        // SaveGameDataFile call then recreates a fresh descriptor for the same index through
        // SetCurrentActiveSaveFileIndex.
        if (GameDataSaveFileList[index].Equals(CurrentSaveGameDataFile))
        {
            CurrentSaveGameDataFile = null;
        }

        // The slot becomes null in memory only. BaseData.bin keeps the old entry until
        // SaveBaseDataFile writes it again.
        GameDataSaveFileList[index] = null;
    }

    /// <summary>
    /// 保存当前游戏数据存档中的游戏轮次的数据的方法。
    /// </summary>
    public void SaveCurrentSaveGameDataFilePlayLoopCountData()
    {
        // Changes the descriptor in memory only, and does nothing when no slot is selected. The
        // new count is persisted with the slot list by SaveBaseDataFile.
        if (CurrentSaveGameDataFile != null)
        {
            CurrentSaveGameDataFile.PlayLoopCount += 1;
        }
    }

    /// <summary>
    /// 保存当前游戏数据存档中游戏时间的数据的方法。
    /// </summary>
    public void SaveCurrentSaveGameDataPlayTimeData(bool isResetCurrentPlayLoopPlayTime = false)
    {
        if (CurrentSaveGameDataFile != null)
        {
            // Resetting clears only the current loop's play time. TotalPlayTime is left as it is
            // and keeps growing on later calls.
            if (isResetCurrentPlayLoopPlayTime)
            {
                CurrentSaveGameDataFile.CurrentPlayLoopPlayTime = 0;
            }
            else
            {
                // Each call adds the last frame's Time.deltaTime to both totals, so calling it
                // once per frame tracks real play time. Example: at 60 frames per second, 60 calls
                // add about one second to each.
                CurrentSaveGameDataFile.CurrentPlayLoopPlayTime += Time.deltaTime;
                CurrentSaveGameDataFile.TotalPlayTime += Time.deltaTime;
            }
        }
    }
}
