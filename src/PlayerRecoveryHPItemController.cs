/*
 * Drives the player's recovery-HP item, which save code reads from wear slot 0. It tracks a capped
 * stock of items, shows the count on a UI panel, and puts a pooled model in the hand that matches
 * the body's facing. Pressing the use key starts a recovery on the owner when stock remains and HP
 * is below maximum, and releasing it ends the recovery. The 玩家使用回复道具 event, subscribed in the
 * constructor, spends one item and refreshes the UI. InitialPlayerWearItem supplies the owner and
 * UI that the other methods rely on.
 */
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 玩家回复HP道具控制器类
/// </summary>
public class PlayerRecoveryHPItemController : BaseSingleManage<PlayerRecoveryHPItemController>, IPlayerWearItemController
{
    /// <summary>
    /// UI whose PlayerRecoveryHPItemPanel and Text_ItemCount children show the stock. It is null
    /// until InitialPlayerWearItem sets it, and until then UpdateUI does nothing.
    /// </summary>
    private UIController wearItemUIController;


    private int _maxRecoveryHPItemCount;
    private int _recoveryHPItemCount;
    /// <summary>
    /// Set on an accepted key press and cleared on key release or when an item is spent, so
    /// EndUseRecoveryHPItem is called only for a press that started a recovery.
    /// </summary>
    private bool allowUseRecoveryHPItem;

    /// <summary>
    /// 使用左侧道具时，按下G键，计算出正常触发时的时间
    /// </summary>
    private float useWearItemGetKeyTime;

    /// <summary>
    /// 当前创建的道具物体
    /// </summary>
    private Transform currentCreateItem;

    /// <summary>
    /// 加载资源的Prefabs路径
    /// </summary>
    public string LoadResourcesPrefabsPath { get; } = "Prefabs/RecoveryHPItem/";


    #region PlayerWearItemController interface implementation   
    /// <summary>
    /// 附加道具的路径
    /// </summary>
    public string AttachedItemPrefabsPath { get; set; } = string.Empty;

    /// <summary>
    /// 附加道具原始的索引
    /// </summary>
    public int OriginalIndexOfAttachedItem { get; set; } = -1;
    /// <summary>
    /// 是否可以使用
    /// </summary>
    public bool AllowUse { get; } = true;

    /// <summary>
    /// Owner set by InitialPlayerWearItem or SetOwner. The key handlers, tips and hand placement
    /// all return early while it is null.
    /// </summary>
    public PlayerController ownerPlayerController { get; private set; }
    /// <summary>
    /// 对应道具的子弹最大数量
    /// </summary>
    public int UseWearItemMaxCount
    {
        get => _maxRecoveryHPItemCount;
        set
        {
            // Negative maximums become 0, which hides the panel in UpdateUI and makes key presses
            // return early.
            if (value < 0) value = 0;
            _maxRecoveryHPItemCount = value;
        }
    }
    /// <summary>
    /// 对应道具的子弹数量
    /// </summary>
    public float UseWearItemCount { get => _recoveryHPItemCount; set => _recoveryHPItemCount = (int)Mathf.Clamp(value, 0, _maxRecoveryHPItemCount); }
    /// <summary>
    /// 对应道具的按键按下时长（调用UseWearItemGetKey方法才可获得）
    /// </summary>
    public float UseWearItemGetKeyTime { get; set; }
    /// <summary>
    /// 对应道具的冷却时间（使用后需冷却时间结束才可继续使用）
    /// </summary>
    public float UseWearItemCDTime { get; }
    /// <summary>
    /// 对应道具的有效使用时长（当此数值大于0后道具会触发有效使用后面持续的效果[此数值不支持重置继续生效，继续生效道具请增加道具实例并使用]）
    /// </summary>
    public float EffectiveUsingTime { get; }

    public ItemTypeEnum PlayerWearItemType => ItemTypeEnum.道具;
    /// <summary>
    /// 对应道具的数据类
    /// </summary>
    public PlayerWearItemDataClass PlayerWearItemData { get; private set; }
    /// <summary>
    /// 图片展示位场景UI（由玩家控制器提供，不需要上层提供UIController）
    /// </summary>
    public Transform IconPanel { get; private set; }

    /// <summary>
    /// 拾取的状态时对应的道具控制器
    /// </summary>
    public ItemController AttachedItemController { get; set; }
    /// <summary>
    /// 是否停止使用状态
    /// </summary>
    public bool IsStopUse { get; }
    /// <summary>
    /// 剩余停留时长
    /// </summary>
    public float RemainingStayTime { get; }
    /// <summary>
    /// 剩余冷却时长
    /// </summary>
    public float RemainingCDTime { get; }
    /// <summary>
    /// 剩余有效时长
    /// </summary>
    public float RemainingEffectiveUsingTime { get; set; }
    /// <summary>
    /// 激活后的持续道具功能是否可用
    /// </summary>
    public bool IsActivatingUsing { get; set; }
    /// <summary>
    /// 手上生成的回复道具物体
    /// </summary>
    public GameObject gameObject => currentCreateItem ? currentCreateItem.gameObject : null;
    /// <summary>
    /// The gameObject and transform here refer to the pooled hand model, not to this controller,
    /// and are null until ShowHideWearItem has obtained one.
    /// </summary>
    public Transform transform => currentCreateItem;
    /// <summary>
    /// 使用左侧道具时按下G键事件
    /// </summary>
    public UnityAction<IPlayerWearItemController> UseWearItemGetKeyDown => UseWearItemGetKeyDownAction;
    /// <summary>
    /// 使用左侧道具时按住G键时触发事件
    /// </summary>
    public UnityAction<IPlayerWearItemController> UseWearItemGetKey => null;
    /// <summary>
    /// 使用左侧道具时松开G键时触发事件
    /// </summary>
    public UnityAction<IPlayerWearItemController> UseWearItemGetKeyUp => UseWearItemGetKeyUpAction;
    /// <summary>
    /// IK动画事件
    /// </summary>
    public UnityAction<int, IPlayerWearItemController> IKAnimation { get; }

    /// <summary>
    /// 初始化基本数据
    /// </summary>
    /// <param name="ownerController">拥有者控制器</param>
    /// <returns>IPlayerWearItemController对象</returns>
    public IPlayerWearItemController InitialPlayerWearItem(PlayerController ownerController, int MaxRecoveryHPItemCount, int RecoveryHPItemCount, float UseWearItemGetKeyTime, UIController uic)
    {
        ownerPlayerController = ownerController;
        this.UseWearItemGetKeyTime = UseWearItemGetKeyTime;
        PlayerWearItemData = new PlayerWearItemDataClass();
        wearItemUIController = uic;

        // The UI controller is stored before this call so its first UpdateUI can reach the panel.
        UpdateRecoveryHPItem(MaxRecoveryHPItemCount, RecoveryHPItemCount);

        return this;
    }

    public void UpdateRecoveryHPItem(int MaxRecoveryHPItemCount, int RecoveryHPItemCount)
    {
        // The maximum is set before the count so the count is clamped against the new limit: max 2
        // with count 5 stores 2. A float such as 2.7 set through UseWearItemCount is clamped, then
        // truncated to 2.
        UseWearItemMaxCount = MaxRecoveryHPItemCount;
        UseWearItemCount = RecoveryHPItemCount;

        UpdateUI();
    }

    /// <summary>
    /// 初始化基本数据
    /// </summary>
    /// <param name="playerWearItemData">由基类创建的玩家道具数据</param>
    /// <returns>IPlayerWearItemController对象</returns>
    public virtual IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // Ignores the given data and returns this instance unchanged.
        return this;
    }
    /// <summary>
    /// 返回玩家道具控制器的浅层复制对象
    /// </summary>
    /// <returns>IPlayerWearItemController对象</returns>
    public virtual IPlayerWearItemController Clone()
    {
        // MemberwiseClone copies fields without running the constructor. A clone is therefore not
        // subscribed to the recovery event, and it shares the owner, UI and hand model references.
        return this.MemberwiseClone() as IPlayerWearItemController;
    }

    /// <summary>
    /// 显示提示文字UI
    /// </summary>
    /// <param name="tipsText">提示文字</param>
    /// <param name="textColor">文字颜色</param>
    private void ShowTipsTextUI(string tipsText, Color textColor)
    {
        if (!ownerPlayerController || !ownerPlayerController.TopPosition) return;

        // Tips appear one unit above the owner's TopPosition.
        ToolExpand.ShowTipsTextUI(ownerPlayerController.TopPosition.position + Vector3.up, tipsText, textColor, false);
    }

    /// <summary>
    /// 创建道具对应的特效
    /// </summary>
    /// <param name="attackIndex">动画中触发的位置索引</param>
    /// <param name="effectIndex">触发特效的索引值</param>
    /// <param name="playerWearItemController">玩家道具控制器（为空是使用自身对象，为切换武器左右手视角更换目标值使用）</param>
    public void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {

    }

    /// <summary>
    /// 创建道具对应的声音
    /// </summary>
    /// <param name="attackIndex">动画中触发的位置索引</param>
    /// <param name="soundIndex">触发声音的索引值</param>
    /// <param name="playerWearItemController">玩家道具控制器（为空是使用自身对象，为切换武器左右手视角更换目标值使用）</param>
    public void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {

    }
    /// <summary>
    /// 设置拥有者
    /// </summary>
    /// <param name="ownerController">拥有者控制器</param>
    public void SetOwner(PlayerController ownerController)
    {
        this.ownerPlayerController = ownerController;
    }

    /// <summary>
    /// 显示隐藏道具
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void ShowHideWearItem(bool isShow)
    {
        if (!currentCreateItem)
        {
            // The hand model is fetched from the pool only while none is cached. The callback
            // caches it and then applies visibility, and a null result leaves it unset.
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(LoadResourcesPrefabsPath + "RecoveryHPItem", Vector3.negativeInfinity, go =>
            {
                if (!go) return;
                currentCreateItem = go.transform;
                ShowHideWeapon(isShow);
            });
        }
        else
        {
            ShowHideWeapon(isShow);
        }
    }

    /// <summary>
    /// 显示隐藏武器
    /// </summary>
    /// <param name="isShow">是否显示</param>
    private void ShowHideWeapon(bool isShow)
    {
        if (!ownerPlayerController || !ownerPlayerController.CharacterAnimator) return;

        Transform tran = null;
        // Finds the tagged mount points under both hand bones, then hides every child of both so
        // no other held object stays visible. The recovery model is reactivated below only when
        // isShow is true.
        Transform leftHandTran = ownerPlayerController.CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftHand).FindTransformByTag("WeaponTake_LeftHand");
        Transform rightHandTran = ownerPlayerController.CharacterAnimator.GetBoneTransform(HumanBodyBones.RightHand).FindTransformByTag("WeaponTake_RightHand");
        for (int i = 0; i < leftHandTran.childCount; i++)
        {
            leftHandTran.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < rightHandTran.childCount; i++)
        {
            rightHandTran.GetChild(i).gameObject.SetActive(false);
        }

        if (!ownerPlayerController) return;

        // A body facing +x (right.x > 0) holds the model in the right hand; any other facing uses
        // the left.
        tran = ownerPlayerController.BodyDirection.right.x > 0 ? rightHandTran : leftHandTran;
        if (tran)
        {
            currentCreateItem.SetParent(tran);
        }
        // Local position, rotation and scale are reset after parenting so the model sits exactly
        // on the mount.
        currentCreateItem.localPosition = Vector3.zero;
        currentCreateItem.localRotation = Quaternion.identity;
        currentCreateItem.localScale = Vector3.one;
        currentCreateItem.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 使用左侧道具时按下拾取键事件的Action响应
    /// </summary>
    private void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // A press counts only while the owner is in the 待机 or 行走 state and the maximum stock is
        // above 0. Otherwise no tip is shown.
        if (!ownerPlayerController || !ownerPlayerController.CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走)
            || UseWearItemMaxCount <= 0) return;


        useWearItemGetKeyTime = 0;
        // Recovery starts only with at least one item left and HP below MaxHP. The tip then
        // follows the flag: yellow invites a long press, red reports the item cannot be used.
        if (UseWearItemCount > 0 && ownerPlayerController.CharacterData.HP < ownerPlayerController.CharacterData.MaxHP)
        {
            allowUseRecoveryHPItem = true;
            ownerPlayerController.StartUseRecoveryHPItem();
        }
        var text = allowUseRecoveryHPItem ? "长按使用恢复HP道具" : "无法使用恢复HP道具";
        var textColor = allowUseRecoveryHPItem ? Color.yellow : Color.red;
        ShowTipsTextUI(text, textColor);
    }
    /// <summary>
    /// 使用左侧道具时松开拾取键事件的Action响应
    /// </summary>
    private void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController) return;

        // Releasing ends the recovery only if a press started one, so a refused press does not
        // call EndUseRecoveryHPItem.
        if (allowUseRecoveryHPItem)
        {
            allowUseRecoveryHPItem = false;
            ownerPlayerController.EndUseRecoveryHPItem();
        }
    }

    /// <summary>
    /// 使用回复HP道具
    /// </summary>
    private void UseRecoveryHPItem()
    {
        Debug.Log("UseRecoveryHPItem");
        // Spends one item, with the setter keeping the count at 0 or above. The flag is cleared so
        // the next key release does not call EndUseRecoveryHPItem.
        UseWearItemCount--;
        UpdateUI();
        allowUseRecoveryHPItem = false;
    }

    private void UpdateUI()
    {
        if (!wearItemUIController) return;

        var item = wearItemUIController.GetChildControl<RectTransform>("PlayerRecoveryHPItemPanel");
        if (item)
        {
            // The panel is shown only while the maximum stock is above 0, but the count text is
            // written either way.
            item.gameObject.SetActive(UseWearItemMaxCount > 0);
        }
        wearItemUIController.GetChildControl<Text>("Text_ItemCount").text = UseWearItemCount.ToString();
    }
    #endregion
    public PlayerRecoveryHPItemController()
    {
        // Each instance built through this constructor subscribes UseRecoveryHPItem to the
        // 玩家使用回复道具 event on the event center.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.玩家使用回复道具, UseRecoveryHPItem);
    }
    #region Discarded public method
    #region 已弃用的方法区域
    /// <summary>
    /// 创建UI图标展示位上的道具图标
    /// </summary>
    /// <param name="iconPanel">图标父物体</param>
    /// <param name="needMoveEffect">需要图片朝向方向前进的效果时，设置为true</param>
    public void CreateUIIcon(Transform iconPanel = null, bool needMoveEffect = true)
    {

    }

    /// <summary>
    /// 卸下玩家道具
    /// </summary>
    /// <param name="wearItemIndex">默认WearItem数组索引</param>
    /// <param name="playerWearItemController">玩家道具控制器</param>
    public void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {

    }

    /// <summary>
    /// 安装玩家道具
    /// </summary>
    /// <param name="CDTime">使用道具的冷却时长</param>
    /// <param name="effectiveUsingTime">道具能持续使用的时长</param>
    /// <param name="iconPanel">图标展示位场景父物体（传入后可不用使用CreateUIIcon方法进行设置）</param>
    public void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {

    }
    /// <summary>
    /// 停止使用道具
    /// </summary>
    public void StopUsing()
    {

    }
    /// <summary>
    /// 取消道具效果（由外界管理私有数据调用使用,不建议调用此方法，使用需了解StopUsing方法的作用）
    /// </summary>
    public void DisengageEffect()
    {

    }
    #endregion
    #endregion
}
