/*
 * Base component for items a player equips, holding ready, cooldown and active-use state plus
 * empty virtual hooks that subclasses fill in. InstallPlayerWearItem sets the owner, shows the
 * item and creates its icon, then enters cooldown or resets state. It returns any attached pickup
 * to the pool and starts the "UpdateBehaviorExpand" timer, whose callback runs UpdateBehavior.
 * UninstallPlayerWearItem marks the item stopped, hides the icon, spawns the pickup prefab back
 * into the world from the pool and stops that timer. EnterCDState, EnterEffectiveUsingState and
 * ResetPlayerWearItemState move between cooldown, active and ready states, each using a named
 * countdown and raising an event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class PlayerWearItemController : MonoBehaviour, IPlayerWearItemController
{
    /// <summary>
    /// 外部变量池
    ///
    /// *用于继承脚本直接访问
    /// </summary>
    public string LoadResourcesPrefabsPath { get; } = "Prefabs/Item/";

    /// <summary>
    /// Subclasses append a subfolder to this prefix, e.g. "Adsorption/Adsorption" gives
    /// "Player/WearItem/Adsorption/Adsorption".
    /// </summary>
    public string SoundResourcesPrefabsPath { get; protected set; } = "Player/WearItem/";

    /// <summary>
    /// The ready flag: EnterCDState clears it and ResetPlayerWearItemState sets it again.
    /// </summary>
    public bool AllowUse { get; set; } = true;

    /// <summary>
    /// 类内变量池
    /// </summary>
    protected string UIIconResourcePath = "Prefabs/UI/UI_PlayerWearItemIcon";

    /// <summary>
    /// Set only inside CreateUIIcon's asynchronous callback, so it is null until the icon loads and
    /// every use checks it first.
    /// </summary>
    protected UI_PlayerWearItemIconController UIIconController;

    /// <summary>
    /// 暴露给外部的属性获取器
    /// </summary>
    public ItemTypeEnum PlayerWearItemType => ItemTypeEnum.道具;
    
    public float UseWearItemGetKeyTime { get; protected set; }
    
    public float UseWearItemCDTime { get; protected set; }
    
    public float EffectiveUsingTime { get; protected set; }
    
    public PlayerWearItemDataClass PlayerWearItemData { get; protected set; }
    
    public Transform IconPanel { get; protected set; }

    /// <summary>
    /// Assigned through SetOwner; EnterCDState scales cooldowns by this player's reduction
    /// percentage and CreateItemBox reads its position and velocity.
    /// </summary>
    public PlayerController ownerPlayerController { get; protected set; }   //Protected变量

    /// <summary>
    /// The world pickup this item came from; InstallPlayerWearItem pools it and clears the
    /// reference.
    /// </summary>
    public ItemController AttachedItemController { get; set; }  //public变量

    /// <summary>
    /// The pool key UninstallPlayerWearItem uses to respawn the pickup; when it is empty, nothing
    /// is respawned.
    /// </summary>
    public string AttachedItemPrefabsPath { get; set; } //public变量

    public int OriginalIndexOfAttachedItem { get; set; } //public变量
    
    public bool IsStopUse { get; protected set; }
    
    /// <summary>
    /// Mirrors the "EffectiveUsing" countdown on each tick and is zeroed by
    /// ResetPlayerWearItemState.
    /// </summary>
    public float RemainingEffectiveUsingTime { get; set; }

    public float RemainingStayTime { get; protected set; }
    
    /// <summary>
    /// Mirrors the "UseWearItemCD" countdown on each tick and is zeroed by
    /// ResetPlayerWearItemState.
    /// </summary>
    public float RemainingCDTime { get; protected set; }
    
    /// <summary>
    /// Null in the base class; a subclass assigns it in InitialPlayerWearItem, as the adsorption
    /// item does with its key-down action.
    /// </summary>
    public UnityAction<IPlayerWearItemController> UseWearItemGetKeyDown { get; protected set; }
    
    public UnityAction<IPlayerWearItemController> UseWearItemGetKey { get; protected set; }
    
    public UnityAction<IPlayerWearItemController> UseWearItemGetKeyUp { get; protected set; }
    
    public UnityAction<int, IPlayerWearItemController> IKAnimation { get; protected set; }
    
    public int UseWearItemMaxCount { get; protected set; }
    
    public float UseWearItemCount { get; protected set; }

    /// <summary>
    /// Set by EnterEffectiveUsingState and cleared by StopEffectiveUsingState, EnterCDState,
    /// ResetPlayerWearItemState and UninstallPlayerWearItem.
    /// </summary>
    public bool IsActivatingUsing { set; get; }

    /// <summary>
    /// **虚(replaceable)** 访问私有变量Start
    /// </summary>
    protected virtual void Start()
    {
        
    }
    
    /// <summary>
    /// **虚(replaceable)** 访问私有变量FixedUpdate
    /// </summary>
    protected virtual void FixedUpdate()
    {
        
    }

    /// <summary>
    /// **virtual 虚** 更新持续道具效果行为
    ///
    /// 注: 实际使用时需要重写
    /// </summary>
    public virtual void UpdateBehavior(IPlayerWearItemController playerWearItemController = null)
    {
        
    }

    /// <summary>
    /// **虚** 初始化角色装备
    /// </summary>
    /// <param name="playerWearItemData">玩家装备数据类</param>
    public virtual IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // The base returns itself without storing any data; overrides fill in data and delegates
        // before returning.
        return this;
    }

    /// <summary>
    /// **虚** 创建UI图标
    /// </summary>
    /// <param name="iconPanel">图标挂载到的父物体面板</param>
    public virtual void CreateUIIcon(Transform iconPanel = null)
    {
        // With an empty path no icon is created and IconPanel stays unset.
        if (string.IsNullOrEmpty(UIIconResourcePath))
        {
            return;
        }

        // Loading is asynchronous, so every step below runs later, inside the callback.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_PlayerWearItemIconController>
        (transform, UIIconResourcePath, true, CanvasUILayerEnum.中间层, ownerPlayerController, (uic) =>
        {
            if (!uic) return;
            
            UIIconController = uic;
            
            // Reparenting to the panel and zeroing the local position puts the icon at the panel's
            // origin.
            UIIconController.transform.SetParent(iconPanel);
            UIIconController.transform.localPosition = Vector3.zero;
            UIIconController.InitialPlayerWearItemIcon(this);

            // IconPanel is recorded only after the icon loads; a null panel stops here, so the
            // panel is not activated and no effect is created.
            IconPanel = iconPanel;
            if (!IconPanel) return;
            IconPanel.gameObject.SetActive(true);

            // The effect is created at Vector3.negativeInfinity and then reparented with a zero
            // local position, so it ends up on the panel's origin.
            ToolExpand.CreateEffect("Prefabs/CommonEffect/Effect_UIItemCoolDownEnd", null,
                Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
                {
                    effectController.transform.SetParent(IconPanel);
                    effectController.transform.localPosition = Vector3.zero;
                });
        }, true);
    }
    
    /// <summary>
    /// **虚** 播放动画特效
    /// </summary>
    /// <param name="attackIndex">状态机中的攻击动作PlayerStateEnum.攻击1, PlayerStateEnum.攻击2, ......</param>
    /// <param name="effectIndex">特效索引</param>
    /// <param name="playerWearItemController">当前道具控制器, 需要传入需要播放特效的道具控制器内容</param>
    public virtual void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        
    }
    
    /// <summary>
    /// **虚** 播放动画音效
    /// </summary>
    /// <param name="attackIndex">状态机中的攻击动作PlayerStateEnum.攻击1, PlayerStateEnum.攻击2, ......</param>
    /// <param name="soundIndex">音效索引</param>
    /// <param name="playerWearItemController">当前道具控制器, 需要传入需要播放音效的道具控制器内容</param>
    public virtual void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        
    }

    /// <summary>
    /// **虚** 指定道具拥有者
    /// </summary>
    /// <param name="ownerController">道具拥有者</param>
    public virtual void SetOwner(PlayerController ownerController)
    {
        // Install calls this before CreateUIIcon and EnterCDState, which both read the owner.
        ownerPlayerController = ownerController;
    }
    
    /// <summary>
    ///  **虚** 控制生成的道具物体的显示和隐藏开关
    /// </summary>
    /// <param name="isShow">true为显示, false为隐藏.</param>
    public virtual void ShowHideWearItem(bool isShow)
    {
        
    }

    /// <summary>
    /// 变量池代理变量(action) - 获得键盘输入后的响应, 供被继承脚本重写
    /// </summary>
    /// <param name="playerWearItemController">由变量池传入当前的动作状态机</param>
    protected virtual void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        
    }
    
    /// <summary>
    /// 变量池代理变量(action) - 获得键盘输入时的响应, 供被继承脚本重写
    /// </summary>
    /// <param name="playerWearItemController">由变量池传入当前的动作状态机</param>
    protected virtual void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {
        
    }
    
    /// <summary>
    /// 变量池代理变量(action) - 获得键盘结束后的响应，供被继承脚本重写
    /// </summary>
    /// <param name="playerWearItemController">由变量池传入当前的动作状态机</param>
    protected virtual void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        
    }
    
    /// <summary>
    /// 变量池代理变量(action) - IK动画设置, 供被继承脚本重写
    /// </summary>
    /// <param name="playerWearItemController">由变量池传入当前的动作状态机</param>
    protected virtual void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {
        
    }

    /// <summary>
    /// **虚** 创建道具方块，传入旋落到地面后的回调委托
    /// </summary>
    /// <param name="GetToGroundCallBack">落到地面后的回调委托</param>
    protected virtual void CreateItemBox(UnityAction<EffectController> GetToGroundCallBack)
    {
        //自定义物体生成位置, 该特效为自带动效组件
        ToolExpand.CreateEffect("Prefabs/Item/ItemBox", ownerPlayerController,
            ownerPlayerController.BodyDirection.position, Quaternion.identity,
            (effectController) =>
            {
                effectController.SetAllowExistTime(-1);

                // Ground, through-ground, slope and wall contacts all snap the box to the surface,
                // but only the three ground tags count as landing.
                effectController.AddOnTriggerEnterCallBack("TriggerEnter_GroundThroughGroundWall", (Collider other) =>
                {
                    //回调函数代码段
                    if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") ||
                        other.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                    {
                        ToolExpand.SetTransformOnGroundWallCeiling(effectController.transform, other);

                        if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
                        {
                            // On landing, physics and the collider are turned off and the box is
                            // pooled before the caller's callback runs with the same effect
                            // controller.
                            effectController.rb.useGravity = false;
                            effectController.OpenClosedCollider(false);
                            effectController.rb.velocity = Vector3.zero;

                            effectController.PushPool();
                                
                            GetToGroundCallBack.Invoke(effectController);
                        }
                    }
                });

                // While touching the same surfaces, the box keeps being snapped to them on every
                // stay callback.
                effectController.AddOnTriggerStayCallBack("TriggerStay_GroundThroughGroundWall", (Collider other) =>
                {
                    //回调函数代码段
                    if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") ||
                        other.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                    {
                        ToolExpand.SetTransformOnGroundWallCeiling(effectController.transform, other);
                    }
                });

                // Event 0 launches the box: gravity and collider on, with a force of half the
                // owner's horizontal velocity plus 15 along the facing direction; e.g. owner vx 6
                // facing right (right.x 1) gives (3 + 15, 15) = (18, 15).
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        0, () =>
                        {
                            //设置掉落物体为抛物线效果
                            effectController.rb.useGravity = true;
                            effectController.OpenClosedCollider(true);
                            effectController.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2f +
                                                                 ownerPlayerController.BodyDirection.right.x * 15f, 15f));
                        }
                    }
                });
            });
    }
    
    /// <summary>
    /// **虚** 卸载道具
    /// </summary>
    /// <param name="wearItemIndex">需要移除的装备索引</param>
    /// <param name="playerWearItemController">可以从集合中指定需要卸载的道具, 当该值为空时, 则为类本身调用该方法</param>
    public virtual void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // A null argument means the call targets this component itself.
        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        // Implementations of the interface that do not derive from this class are ignored.
        if (playerWearItemController is not PlayerWearItemController) return;

        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        
        // Stop and inactive flags are set first, before any icon or pickup work.
        wearItemController.IsStopUse = true;
        
        wearItemController.IsActivatingUsing = false;
            
        // The icon is hidden only when a panel was recorded, which requires CreateUIIcon's
        // callback to have run with a non-null panel.
        if (wearItemController.IconPanel)
        {
            if (wearItemController.UIIconController)
            {
                wearItemController.UIIconController.ShowHidePanel(false);
            }
            wearItemController.IconPanel.gameObject.SetActive(false);
        }

        //卸载角色装备后, 重新生成对应的道具物体
        if (!string.IsNullOrEmpty(wearItemController.AttachedItemPrefabsPath))
        {
            // The pickup is drawn from the pool at the player's body position, and this item's
            // data is handed to its InitialItem, which restores its price and created-item record.
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(wearItemController.AttachedItemPrefabsPath,
                BaseSingleManage<PlayerManage>.Instance.BodyDirection.position, (go) =>
                {
                    //实现道具生成时的数据初始化
                    ItemController itemController = go.GetComponent<ItemController>();
                    if (itemController)
                    {
                        itemController.InitialItem(wearItemController.PlayerWearItemData);
                    }

                    go.SetActive(true);
                    
                    //实现速度数据初始化
                    Rigidbody rb = go.GetComponent<Rigidbody>();
                    if (rb)
                    {
                        // The index picks the side of the horizontal toss: index 0 gives +2.5 and
                        // index 1 gives -2.5, both with an upward speed of 15.
                        rb.velocity = new Vector3((wearItemIndex % 2 == 0 ? 1 : -1) * 2.5f, 15f);
                    }
                }, true);
        }

        //停止计时
        TimeExpand.StopCountdownTiming(wearItemController, "UpdateBehaviorExpand");
    }

    /// <summary>
    /// **virtual 虚** 激活道具 - 激活道具获取
    /// </summary>
    /// <param name="ownerController">道具拥有者</param>
    /// <param name="isShow">开关显示状态</param>
    /// <param name="CDTime">道具距离下一次使用的冷却时长</param>
    /// <param name="effectiveUsingTime">道具恒定生效时长</param>
    /// <param name="iconPanel">道具图标的显示位置父物体</param>
    public virtual void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        // Clearing the stop flag first lets a previously uninstalled instance be installed again.
        IsStopUse = false;

        // The owner is assigned before CreateUIIcon and EnterCDState because both read it.
        SetOwner(ownerController);
        
        ShowHideWearItem(isShow);
        
        //实例化UI
        CreateUIIcon(iconPanel);
        
        //检查当前CD或持续使用时间是否没有结束
        if (CDTime > 0)
        {
            // A cooldown still running is resumed, after the owner's reduction is applied inside
            // EnterCDState.
            EnterCDState(CDTime);
        }
        else
        {
            // With no cooldown and no duration the item becomes ready at once; with a positive
            // duration and no cooldown, the state is left untouched here.
            if (effectiveUsingTime <= 0) //装备效果是否是有持续时间
            {
                //直接进入正常使用状态
                ResetPlayerWearItemState();
            }
        }

        // Once the item is equipped, its world pickup goes back to the pool.
        if (AttachedItemController)
        {
            AttachedItemController.PushPool();
            AttachedItemController = null;
        }

        // This timer is stopped by UninstallPlayerWearItem under the same name.
        TimeExpand.StartCountdownTiming(this, ownerController,
            "UpdateBehaviorExpand", 0, -1, () =>
            {
                UpdateBehavior(this);
            });
        
        //革命遗物的数据恢复
        if (PlayerWearItemData != null)
        {
            // The data is replaced by the catalogue entry with the same resource path, and
            // IsNeedCostMoney is cleared on that shared entry; a shop medical kit later respawned
            // from it therefore gets a price of 0 instead of 200.
            PlayerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find(
                (item) => item.ItemSceneIconResourcePath == PlayerWearItemData.ItemSceneIconResourcePath);
            PlayerWearItemData.IsNeedCostMoney = false;
            
            //购物治疗包数据的销毁
            if (BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData != null &&
                BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Count > 0)
            {
                // Uses the same path, scene and 10-unit match as the shop kit, measured from this
                // component's position.
                HadCreatedItemDataClass wantDestroyItemData = BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Find(
                    (item) => item.ItemSceneIconResourcePath == PlayerWearItemData.ItemSceneIconResourcePath && item.AtGameScene == BaseSingleManage<GameManage>.Instance.CurrentGameScene &&
                              Vector3.Distance(transform.position, item.PlayerWearItemTransformPosition) <= 10f);

                if (wantDestroyItemData != null)
                {
                    BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Remove(wantDestroyItemData);
                }
            }
        }
    }
    
    /// <summary>
    /// **virtual 虚** CD结束计时开始计时
    /// </summary>
    /// <param name="CDTime">进入Cd状态下的总计时, 以秒为单位.</param>
    public virtual void EnterCDState(float CDTime)
    {
        // The reduction is a fraction of the time; e.g. 10 s with 0.2 gives 8 s, and without an
        // owner the time is unchanged.
        if (ownerPlayerController)
        {
            CDTime -= CDTime * ownerPlayerController.TotalReduceItemCDTimePercentage;
        }
        
        // Cooldown blocks use and ends any active state.
        AllowUse = false;
        IsActivatingUsing = false;
        
        //启动计时器
        TimeExpand.StartCountdownTiming(this, ownerPlayerController, "UseWearItemCD",
            CDTime, 0, () =>
            {
                // When the countdown completes, the item returns to ready;
                // ResetPlayerWearItemState also stops this same timer.
                ResetPlayerWearItemState();
            }, null, null, null, (RemainingCDTime, cycle) =>
            {
                // Each tick copies the remaining time into the property for the UI to read.
                this.RemainingCDTime = RemainingCDTime;
            });
        
        // Listeners get this controller so they can tell which item entered cooldown.
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<IPlayerWearItemController>(EventEnum.道具进入冷却状态, this);
    }
    
    /// <summary>
    /// **virtual 虚** 进入持续使用时效
    /// </summary>
    /// <param name="effectiveUsingTime">以秒为单位的持续时间, 或不传入信息使持续时间变成按钮调用状态.</param>
    public virtual void EnterEffectiveUsingState(float effectiveUsingTime = 0)
    {
        // The active flag is set even with no duration; then no timer runs, and the state lasts
        // until StopEffectiveUsingState or another reset.
        IsActivatingUsing = true;
        
        if (effectiveUsingTime > 0)
        {
            //启动计时器
            TimeExpand.StartCountdownTiming(this, ownerPlayerController, "EffectiveUsing",
                effectiveUsingTime, 0, () =>
                {
                    // On expiry only the overridable hook runs; the base hook is empty and does
                    // not clear IsActivatingUsing itself.
                    StopEffectiveUsingStateCallBack(this);
                }, null, null, null, (RemainingEffectiveUsingTime, cycle) =>
                {
                    this.RemainingEffectiveUsingTime = RemainingEffectiveUsingTime;
                });
        }
        
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<IPlayerWearItemController>(EventEnum.道具进入持续激活状态, this);
    }
    
    /// <summary>
    /// **virtual 虚** 当停止使用有效持续状态的回调, 继承后需要重写
    /// </summary>
    public virtual void StopEffectiveUsingStateCallBack(IPlayerWearItemController playerWearItemController = null)
    {
        
    }
    
    /// <summary>
    /// **virtual 虚** 停止持续使用时效
    /// </summary>
    public virtual void StopEffectiveUsingState()
    {
        // Clears the flag and stops the "EffectiveUsing" countdown, so its expiry hook does not
        // run.
        IsActivatingUsing = false;
        
        //结束计时器
        TimeExpand.StopCountdownTiming(this, "EffectiveUsing");
    }

    /// <summary>
    /// **虚** 重置道具状态
    /// </summary>
    public virtual void ResetPlayerWearItemState()
    {
        // All use state returns to ready, with both remaining times zeroed.
        AllowUse = true;
        IsActivatingUsing = false;
        RemainingCDTime = 0;
        RemainingEffectiveUsingTime = 0;
        
        if (UIIconController)
        {
            // The cooldown-end effect is attached to the icon only when the icon exists.
            ToolExpand.CreateEffect("Prefabs/CommonEffect/Effect_UIItemCoolDownEnd", null,
                Vector3.negativeInfinity, new Quaternion(), (effectController) =>
                {
                    effectController.transform.SetParent(UIIconController.transform);
                    effectController.transform.localPosition = Vector3.zero;
                });
        }

        //结束计时器
        TimeExpand.StopCountdownTiming(this, "UseWearItemCD");
        
        // The event is raised after the cooldown timer is stopped, so listeners see the ready
        // state.
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<IPlayerWearItemController>(EventEnum.道具重置状态, this);
    }
    
    /// <summary>
    /// **virtual 虚** 停止使用道具
    /// </summary>
    public virtual void StopUsing()
    {
        
    }
    
    /// <summary>
    /// **虚** 使效果脱离当前道具控制
    /// </summary>
    public virtual void DisengageEffect()
    {
        
    }
}
