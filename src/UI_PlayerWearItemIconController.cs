/*
 * Drives one worn-item icon. InitialPlayerWearItemIcon binds it to an item controller, caches its
 * child widgets, loads the item sprite asynchronously and clears its cooldown and effect overlays.
 * The handlers registered in Awake then react to event-centre broadcasts for cooldown, unusable,
 * sustained-effect and reset states. Each acts only when the broadcast controller equals the bound
 * one and the bound one is not a weapon controller. Cooldown and effect countdowns run as named
 * per-frame timers ("CDTime", "EffectiveUsingTime") that decrement the cdTime and
 * effectiveUsingTime fields, scaled by the character's objectTimeScale; the reset handler stops
 * both timers by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//玩家穿戴道具图标控制器类
public class UI_PlayerWearItemIconController : UI_PlayerGetKeyController
{
    /// <summary>
    /// Remaining cooldown in seconds. While it is above zero, further cooldown events are ignored;
    /// it returns to zero by counting down or through a reset.
    /// </summary>
    private float cdTime;//冷却时间（武器填写该值无效）
    private float _effectiveUsingTime;
    /// <summary>
    /// Remaining sustained-effect time in seconds. A value of exactly -1 makes the effect handler
    /// ignore events.
    /// </summary>
    private float effectiveUsingTime;//有效使用时间（武器填写该值无效）

    private RectTransform CDTimeMask;//冷却时间遮罩（武器填写该值无效）
    private RectTransform unableUseMask;//不可用遮罩（武器填写该值无效）
    private RectTransform useCountPanel;//使用量面板（武器填写该值无效）
    private RectTransform effectiveUsingMask;//有效使用时间遮罩（武器填写该值无效）

    private Image CDTime_Image;
    private Text CDTime_Text;//冷却时间（武器填写该值无效）
    private Text effectiveUsingTime_Text;//有效使用时间（武器填写该值无效）

    /// <summary>
    /// Identity of the item this icon shows; each handler compares incoming controllers against it
    /// with Equals.
    /// </summary>
    private ToolExpand.IPlayerWearItemController currentWearItemController;//当前穿戴物品IconC控制器

    private Image itemIcon_Image;//物品图标

    //初始化
    protected override void Awake()
    {
        // Listeners are added once per instance and removed in OnDestroy; each handler checks
        // that the event's controller is the one this icon shows.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入冷却状态, UpdateWearItemIconCDTime);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入不可用状态, EnterWearItemIconUnableUse);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具解除不可用状态, RemoveWearItemIconUnableUse);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入持续激活状态, UpdateWearItemIconEffectiveUsing);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具重置状态, ResetWearItemIcon);
    }

    protected override void OnDestroy()
    {
        // Removal passes the same method groups as Awake. Delegates for the same method on the
        // same instance compare equal, so exactly the Awake listeners are detached before the base
        // cleanup.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入冷却状态, UpdateWearItemIconCDTime);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入不可用状态, EnterWearItemIconUnableUse);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具解除不可用状态, RemoveWearItemIconUnableUse);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入持续激活状态, UpdateWearItemIconEffectiveUsing);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<ToolExpand.IPlayerWearItemController>(EventEnum.道具重置状态, ResetWearItemIcon);
        base.OnDestroy();
    }

    //初始化玩家穿戴物品图标
    public void InitialPlayerWearItemIcon(ToolExpand.IPlayerWearItemController playerWearItemController)
    {
        // Rebinding changes which broadcasts this icon accepts. Countdowns already running are not
        // stopped here.
        currentWearItemController = playerWearItemController;
        _effectiveUsingTime = playerWearItemController.EffectiveUsingTime;
        // Each child widget is searched for only while its cached reference is missing; later
        // calls reuse what was found.
        if (!itemIcon_Image)
        {
            itemIcon_Image = this.GetChildControl<Image>("ItemIcon_Image");
        }
        if (!CDTimeMask)
        {
            CDTimeMask = this.GetChildControl<RectTransform>("CDTimeMask");
        }
        if (!CDTime_Image)
        {
            CDTime_Image = this.GetChildControl<Image>("CDTime_Image");
        }
        if (!CDTime_Text)
        {
            CDTime_Text = this.GetChildControl<Text>("CDTime_Text");
        }
        
        if (!unableUseMask)
        {
            unableUseMask = this.GetChildControl<RectTransform>("UnableUseMask");
        }
        if (!effectiveUsingMask)
        {
            effectiveUsingMask = this.GetChildControl<RectTransform>("EffectiveUsingMask");
        }
        if (!effectiveUsingTime_Text)
        {
            effectiveUsingTime_Text = this.GetChildControl<Text>("EffectiveUsingTime_Text");
        }
        if (!useCountPanel)
        {
            useCountPanel = this.GetChildControl<RectTransform>("UseCountPanel");
        }
        //加载Icon图标
        if (itemIcon_Image)
        {
            // The old sprite is cleared before the asynchronous load, so the previous item's art
            // does not remain while the new one loads. With no data or no path, the icon stays
            // empty.
            itemIcon_Image.sprite = null;
            if (playerWearItemController.PlayerWearItemData != null)
            {
                string spritePath = playerWearItemController.PlayerWearItemData.ItemUIIconResourcePath;
                if (!string.IsNullOrEmpty(spritePath))
                {
                    BaseSingleManage<PoolManage>.Instance.Get<Sprite>(spritePath, Vector3.negativeInfinity, delegate (Sprite sprite)
                    {
                        float width = (itemIcon_Image.transform.parent.transform as RectTransform).rect.width;
                        float height = (itemIcon_Image.transform.parent.transform as RectTransform).rect.height;
                        // Fits the sprite inside its parent's rect, keeping its aspect ratio. For
                        // a 100×100 parent, a 200×100 sprite becomes 100×50 and a 100×200 sprite
                        // becomes 50×100.
                        if (sprite.rect.width > sprite.rect.height)
                        {
                            height = width / (sprite.rect.width / sprite.rect.height);
                        }
                        else
                        {
                            width = height * (sprite.rect.width / sprite.rect.height);
                        }
                        itemIcon_Image.sprite = sprite;
                        itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                        itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        // Centred on its anchors, and activated only once the sprite is in place.
                        itemIcon_Image.rectTransform.anchoredPosition = Vector2.zero;
                        itemIcon_Image.gameObject.SetActive(true);
                    }, true);
                }
            }
        }
        //重置UI状态
        if (useCountPanel)
        {
            useCountPanel.gameObject.SetActive(false);//释放物品图标上的使用量面板
        }
        if (CDTimeMask)
        {
            CDTimeMask.gameObject.SetActive(false);//释放图标遮罩
        }
        if (CDTime_Image)
        {
            CDTime_Image.fillAmount = 0;//重置冷却时间图标
        }
        if (CDTime_Text)
        {
            // Zeroing cdTime reopens the cooldown handler, which ignores events while cdTime is
            // positive; the label then reads 0.0.
            cdTime = 0;//释放图标冷却时间
            CDTime_Text.text = cdTime.ToString("0.0");
        }
        if (effectiveUsingMask)
        {
            effectiveUsingMask.gameObject.SetActive(false);//释放图标有效使用时间
        }
    }

    #region 委托
    //更新穿戴物品图标冷却时间
    private void UpdateWearItemIconCDTime(ToolExpand.IPlayerWearItemController playerWearItemController)
    {
        //如果玩家穿戴物品图标控制器未赋值 或者 玩家穿戴物品图标不是当前物品的图标控制器 或者图标还在冷却中 或者不存在冷却 则不执行
        if (cdTime > 0 || playerWearItemController == null || playerWearItemController.RemainingCDTime <= 0 || currentWearItemController as PlayerWeaponController != null || !currentWearItemController.Equals(playerWearItemController))
        {
            return;
        }
        // Seeded from the remaining time rather than the full cooldown, so an icon bound
        // mid-cooldown shows the right fraction. For example, 3 s left of 6 s fills to 0.5.
        cdTime = playerWearItemController.RemainingCDTime;//初始化冷却时间
        if (unableUseMask)
        {
            unableUseMask.gameObject.SetActive(true);//激活武器图标不可用遮罩
        }
        if (CDTimeMask)
        {
            CDTimeMask.gameObject.SetActive(true);//激活武器图标遮罩
        }
        if (effectiveUsingMask)
        {
            effectiveUsingMask.gameObject.SetActive(false);//释放图标有效使用时间
        }
        //冷却时间
        ToolExpand.TimeExpand.StartCountdownTiming(this, null, "CDTime", 0, -1, delegate ()//每帧调用直到冷却结束
        {
            // The label and fill are drawn before the decrement, so the first frame shows the full
            // remaining time.
            if (CDTime_Text)
            {
                CDTime_Text.text = cdTime.ToString("0.0");
            }
            float useWearItemCDTime = playerWearItemController.UseWearItemCDTime;
            // A non-positive total cooldown skips the fill update, which also avoids dividing by
            // zero.
            if (CDTime_Image && useWearItemCDTime > 0)
            {
                CDTime_Image.fillAmount = cdTime / useWearItemCDTime;
            }
            // Scaled by the character's objectTimeScale: with deltaTime 0.02 and scale 0.5, the
            // cooldown drops by 0.01 per frame. The timer ends once cdTime is at or below zero.
            cdTime -= Time.deltaTime * this.characterController.objectTimeScale;
        }, delegate ()//冷却结束调用
        {
            // Runs when the countdown finishes and removes the overlays the cooldown raised.
            if (unableUseMask && unableUseMask.gameObject.activeSelf)
            {
                unableUseMask.gameObject.SetActive(false);//释放武器图标不可用遮罩
            }
            if (CDTimeMask)
            {
                CDTimeMask.gameObject.SetActive(false);//释放武器图标遮罩
            }
        }, null, () => cdTime <= 0, null, 0, TimeEnum.deltaTime);
    }
    //进入武器图标不可用状态
    private void EnterWearItemIconUnableUse(ToolExpand.IPlayerWearItemController playerWearItemController)
    {
        // Same identity and weapon filter as the cooldown handler, without the cooldown checks;
        // only the bound, non-weapon controller toggles the unusable overlay.
        if (playerWearItemController == null || currentWearItemController as PlayerWeaponController != null || !currentWearItemController.Equals(playerWearItemController))
        {
            return;
        }
        if (unableUseMask)
        {
            unableUseMask.gameObject.SetActive(true);
        }
    }
    //退出武器图标不可用状态
    private void RemoveWearItemIconUnableUse(ToolExpand.IPlayerWearItemController playerWearItemController)
    {
        if (playerWearItemController == null || currentWearItemController as PlayerWeaponController != null || !currentWearItemController.Equals(playerWearItemController))
        {
            return;
        }
        if (unableUseMask)
        {
            unableUseMask.gameObject.SetActive(false);
        }
    }
    //更新穿戴物品图标有效使用
    private void UpdateWearItemIconEffectiveUsing(ToolExpand.IPlayerWearItemController playerWearItemController)
    {
        //如果失效时间 == -1 或者 道具控制器未赋值 或者 当前控制器是武器控制器 或者 不是当前控制器 则直接返回
        if (effectiveUsingTime == -1 || playerWearItemController == null || currentWearItemController as PlayerWeaponController != null || !currentWearItemController.Equals(playerWearItemController))
        {
            return;
        }
        // Seeded from the controller's remaining effect time. The effect overlay replaces the
        // unusable and cooldown overlays, but a cooldown timer already running is not stopped.
        effectiveUsingTime = playerWearItemController.RemainingEffectiveUsingTime;//初始化有效时间
        if (effectiveUsingMask)
        {
            effectiveUsingMask.gameObject.SetActive(true);//激活有效使用遮罩
        }
        if (unableUseMask)
        {
            unableUseMask.gameObject.SetActive(false);//释放图标不可用遮罩
        }
        if (CDTimeMask)
        {
            CDTimeMask.gameObject.SetActive(false);//释放图标冷却时间遮罩
        }
        if (effectiveUsingTime_Text)
        {
            // With zero or less remaining, the label is hidden and no countdown starts. The effect
            // overlay then stays up until another handler or a reset hides it.
            effectiveUsingTime_Text.gameObject.SetActive(effectiveUsingTime > 0);//有效时间
        }
        if (effectiveUsingTime > 0)
        {
            //更新有效时间
            ToolExpand.TimeExpand.StartCountdownTiming(this, null, "EffectiveUsingTime", 0, -1, delegate ()//每帧调用直到有效时间结束
            {
                if (effectiveUsingTime_Text)
                {
                    effectiveUsingTime_Text.text = effectiveUsingTime.ToString("0.0");
                }
                // Same time-scaled decrement as the cooldown; the timer ends once
                // effectiveUsingTime is at or below zero.
                effectiveUsingTime -= Time.deltaTime * this.characterController.objectTimeScale;//更新余下有效使用时间
            }, delegate ()//有效时间结束调用
            {
                if (effectiveUsingMask && effectiveUsingMask.gameObject.activeSelf)
                {
                    effectiveUsingMask.gameObject.SetActive(false);//释放有效使用时间遮罩
                }
            }, null, () => effectiveUsingTime <= 0, null, 0, TimeEnum.deltaTime);
        }
    }
    //重置武器图标
    private void ResetWearItemIcon(ToolExpand.IPlayerWearItemController playerWearItemController)
    {
        if (currentWearItemController as PlayerWeaponController != null || !currentWearItemController.Equals(playerWearItemController))
        {
            return;
        }
        if (unableUseMask)
        {
            unableUseMask.gameObject.SetActive(false);
        }
        if (CDTimeMask)
        {
            CDTimeMask.gameObject.SetActive(false);
        }
        if (effectiveUsingMask)
        {
            effectiveUsingMask.gameObject.SetActive(false);
        }
        // Zeroing both counters reopens the cooldown handler and meets both countdown end
        // conditions. The named timers are then stopped, so their per-frame callbacks no longer
        // decrement the fields.
        cdTime = 0;
        effectiveUsingTime = 0;
        ToolExpand.TimeExpand.StopCountdownTiming(this, "CDTime");
        ToolExpand.TimeExpand.StopCountdownTiming(this, "EffectiveUsingTime");
    }
    #endregion
}
