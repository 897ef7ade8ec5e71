/*
 * Base behaviour for a weapon the player holds, plugged into the wear-item interface.
 * InstallPlayerWearItem sets the owner (which recomputes the ammo limit), shows the weapon by
 * taking its prefab from the pool and parenting it to a hand anchor, builds the UI icon
 * asynchronously, sends any picked-up ground item back to the pool, and starts a repeating
 * "UpdateBehaviorExpand" timer that calls UpdateBehavior. A key press goes through
 * UseWearItemGetKeyDownAction to Attack, which either plays the attack animation or buffers the
 * press on the owner's weaponKeyDownStack. UpdateUseWearItemCount spends ammo and starts a refill
 * timer, and UpdateUIIconUseCount redraws the count after each change. UninstallPlayerWearItem
 * undoes the install: it pools the weapon, hides the icon, may eject a ground item and stops the
 * behaviour timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;
using static ToolExpand;
/// <summary>
/// 玩家使用的武器控制类
/// </summary>
public class PlayerWeaponController:MonoBehaviour, IPlayerWearItemController
{
    /// <summary>是否允许使用</summary>
    public bool AllowUse { get; } = true;
    /// <summary>穿戴物品类型</summary>
    public ItemTypeEnum PlayerWearItemType { get=> ItemTypeEnum.武器; }
    /// <summary>玩家穿戴物品数据</summary>
    public PlayerWearItemDataClass PlayerWearItemData { get; protected set; }
    /// <summary>资源预制体路径</summary>
    public string LoadResourcesPrefabsPath { get; protected set; } = "Prefabs/Item/WeaponItem/";
    /// <summary>音效预制体路径路径</summary>
    public string SoundResourcesPrefabsPath { get; protected set; } = "Player/WearWeapon/";
    /// <summary>使用穿戴物品时的键按下时长</summary>
    public float UseWearItemGetKeyTime { get; protected set; } = 0f;
    /// <summary>使用穿戴物品时的CD时长</summary>
    public float UseWearItemCDTime { get; }
    /// <summary>使用穿戴物品时的有效使用时长</summary>
    public float EffectiveUsingTime { get; }
    /// <summary>图标面板</summary>
    public Transform IconPanel { get; set; }
    /// <summary>物品控制器，若为NULL说明不是玩家丢弃的物品</summary>
    public ItemController AttachedItemController { get; set; }
    /// <summary>绑定的原物品预制体路径</summary>
    public string AttachedItemPrefabsPath { get; set; }
    /// <summary>绑定的原物品索引</summary>
    public int OriginalIndexOfAttachedItem { get; set; }
    /// <summary>武器剑鞘</summary>
    public Transform WeaponSheath;
    /// <summary>武器攻击点移动力</summary>
    protected float weaponAttackForceX;
    /// <summary>
    /// SetWeaponAttackForceX and SetWeaponAttackForceY write these values, and
    /// CancelWeaponAttackForce zeroes both when the colliders close. This class only writes them.
    /// </summary>
    protected float weaponAttackForceY;
    /// <summary>武器刚体</summary>
    protected Rigidbody rb;
    /// <summary>武器碰撞组</summary>
    protected Collider[] weaponColliders;
    /// <summary>武器拿起后需要设置的父对象</summary>
    protected Transform weaponTake;
    /// <summary>武器攻击剑鞘拿起后需要设置的父对象</summary>
    protected Transform weaponTake_Sheath;
    /// <summary>打击时播放动作暂停时长</summary>
    protected float stopAnimatorTime;
    /// <summary>被击晕概率</summary>
    protected float hitDizzyProbability;
    /// <summary>当前创建的武器对象</summary>
    protected Transform currentCreateWeapon;
    /// <summary>当前创建的剑鞘对象</summary>
    protected Transform currentCreateWeaponSheath;
    /// <summary>当前创建的效果</summary>
    protected EffectController currentWeaponEffect;
    //UI相关
    protected UIController UIIconController;
    /// <summary>需要重新绑定动画</summary>
    protected bool needRebindAnimator;
    /// <summary>重新绑定动画时的朝向</summary>
    protected float rebindAnimatorDirection;
    /// <summary>最大攻击连续下标——根据这个下标决定按键按下是否有效</summary>
    protected int maxAttackIndex;
    /// <summary>
    /// RemainingStayTime, RemainingCDTime, UseWearItemCDTime, EffectiveUsingTime and IsStopUse are
    /// getter-only and have no initializer, so this class's code reads them as 0 or false.
    /// </summary>
    public float RemainingStayTime
    {
        get;
    }
    public float RemainingCDTime { get; }
    public float RemainingEffectiveUsingTime { get; set; }
    /// <summary>激活后的持续道具功能是否可用</summary>
    public bool IsActivatingUsing { get; set; }
    /// <summary>
    /// The setters are protected, so only a subclass can assign these delegates. The virtual
    /// UseWearItemGetKey...Action and IKAnimationAction methods below have matching signatures.
    /// </summary>
    public UnityAction<IPlayerWearItemController> UseWearItemGetKeyDown { get; protected set; }
    public UnityAction<IPlayerWearItemController> UseWearItemGetKey { get; protected set; }
    public UnityAction<IPlayerWearItemController> UseWearItemGetKeyUp { get; protected set; }
    public UnityAction<int, IPlayerWearItemController> IKAnimation { get; protected set; }
    public bool IsStopUse { get; }
    /// <summary>使用穿戴物品最大次数</summary>
    public int UseWearItemMaxCount { get; protected set; } = default;
    /// <summary>初始使用穿戴物品最大次数</summary>
    public int InitialUseWearItemMaxCount { get; protected set; } = -1;
    /// <summary>已使用穿戴物品的次数，默认为最大值</summary>
    public float UseWearItemCount { get; protected set; } = -1f;
    /// <summary>已使用穿戴物品的次数额外增加值，统一设置为1就行了，特殊情况再重写</summary>
    public float UseWearItemAdditionalCount { get; protected set; } = 1f;
    /// <summary>武器拿起类型</summary>
    [HideInInspector]
    public WeaponTakeTypeEnum WeaponTakeTypeAttribute { get; protected set; }
    /// <summary>武器攻击点属性</summary>
    [HideInInspector]
    public WeaponAttackHandEnum WeaponAttackHandAttribute { get; protected set; }
    /// <summary>武器攻击范围X属性</summary>
    [HideInInspector]
    public float AttackRangeX { get; protected set; }
    /// <summary>武器攻击范围Y属性</summary>
    [HideInInspector]
    public float AttackRangeY { get; protected set; } = 2f;
    /// <summary>
    /// When this is 远程, two ranged-only bonuses apply. SetOwner raises the maximum use count, and
    /// UpdateUseWearItemCount shortens the refill interval.
    /// </summary>
    [HideInInspector]
    public WeaponTypeEnum WeaponType { get; protected set; }
    [HideInInspector]
    public float WeaponAttackSpeedMultiple { get; set; } = 1f;
    /// <summary>
    /// Serves as the pool key for both fetching the weapon in ShowHideWearItem and pushing it back
    /// in UninstallPlayerWearItem, so both calls must use the same value. While it is empty and no
    /// weapon exists, ShowHideWearItem does nothing.
    /// </summary>
    protected string weaponPrefabPath = string.Empty;
    /// <summary>
    /// Renames the pooled weapon instance when it is not empty. An empty value keeps the name the
    /// pool gives it.
    /// </summary>
    protected string weaponPrefabCreateName = string.Empty;
    /// <summary>
    /// A null or empty path makes CreateUIIcon return early. IconPanel is then never assigned, so
    /// uninstall has nothing to hide.
    /// </summary>
    protected string UIIconResourcePath = "Prefabs/UI/UI_PlayerWearItemWeaponIcon";
    /// <summary>
    /// Base refill interval in seconds for the ammo timer. The ranged bonus subtracts a fraction of
    /// it: with 1 and a fraction of 0.2, the timer runs every 0.8 seconds.
    /// </summary>
    protected float bulletCDTime = 1f;
    /// <summary>
    /// Holds the interval the refill timer was last started with. When the newly computed interval
    /// differs, the running timer is stopped first so that it restarts at the new rate.
    /// </summary>
    private float lastBulletCDTime= 1f;
    protected float defaultHitDizzyTime = 3f;
    /// <summary>玩家控制器，用于获取玩家的数据</summary>
    [HideInInspector]
    public PlayerController ownerPlayerController
    {
        // Null until SetOwner runs. Most methods return early on null, but StopAnimator,
        // ResetAnimator, IKAnimationAction and SearchNearEnemy expect it to be set already.
        get;
        set;
    }
    /// <summary>
    /// 自动朝向敌方
    /// </summary>
    protected virtual void AutoFaceToEnemy()
    {
        if (!ownerPlayerController)
        {
            return;
        }
        // Turns only when horizontal input is exactly zero, so a player who is steering keeps the
        // chosen facing.
        if (ownerPlayerController.HorizontalInput == 0f)
        {
            // The search box is centred on the body-direction point, not on the player's root
            // transform.
            Transform target = SearchNearEnemy(ownerPlayerController.BodyDirection.position);
            if (target)
            {
                // Both positions are cast to Vector2, so the facing is decided on the XY plane
                // only and depth differences are ignored.
                ownerPlayerController.FaceToTarget((Vector2)target.position - (Vector2)ownerPlayerController.transform.position);
            }
        }
    }
    /// <summary>
    /// 搜寻最近的敌人
    /// </summary>
    /// <param name="startPosition">起始位置</param>
    /// <returns></returns>
    protected virtual Transform SearchNearEnemy(Vector3 startPosition)
    {
        // OverlapBox takes half extents, so the box is 10 units wide, 2 × AttackRangeY tall (4
        // with the default of 2) and 20 deep. Only colliders on EnemyLayer are returned.
        Collider[] enemyColliders = Physics.OverlapBox(startPosition, new Vector3(5f, AttackRangeY, 10f), Quaternion.identity, LayerMask.GetMask("EnemyLayer"));
        List<Transform> enemyTransformList = new List<Transform>();
        for (int a = 0; a < enemyColliders.Length; a++)
        {
            // A collider counts only if it has the "Enemy" tag and also carries a living
            // EnemyController. Dead enemies are never chosen.
            if (enemyColliders[a].transform.tag == "Enemy")
            {
                EnemyController ec = enemyColliders[a].GetComponent<EnemyController>();
                if (ec && !ec.IsDeath)
                {
                    enemyTransformList.Add(enemyColliders[a].transform);
                }
            }
        }
        // If no enemy qualifies, the method returns null and AutoFaceToEnemy leaves the facing as
        // it is.
        if (enemyTransformList.Count > 0)
        {
            Transform nearestEnemy = enemyTransformList[0].transform;
            // Distance is measured from the owner's root transform in XY only. For example, with
            // the owner at the origin, an enemy at (3,0,5) is 3 away and one at (-2,1,0) is about
            // 2.24 away, so the second wins despite the first's depth offset.
            float distance = Vector3.Distance((Vector2)enemyTransformList[0].transform.position, (Vector2)ownerPlayerController.transform.position);
            for (int a = 1; a < enemyTransformList.Count; a++)
            {
                float newDistance = Vector3.Distance((Vector2)enemyTransformList[a].transform.position, (Vector2)ownerPlayerController.transform.position);
                // The comparison is strict, so on a tie the enemy found first in the overlap
                // results is kept.
                if (newDistance < distance)
                {
                    distance = newDistance;
                    nearestEnemy = enemyTransformList[a].transform;
                }
            }
            return nearestEnemy;
        }
        return null;
    }
    /// <summary>
    /// 使用穿戴物品键按下动作
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected virtual void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // A press starts Attack only in the listed states: idle, walking, jumping, dodging and
        // attacking. Including the attacking state lets a press during an attack reach Attack's
        // buffering branch. Presses in any other state are dropped.
        if ((ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(ownerPlayerController.CurrentAnimationStatus, new CharacterAnimationStatusEnum[] { CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走, CharacterAnimationStatusEnum.跳跃, CharacterAnimationStatusEnum.闪避, CharacterAnimationStatusEnum.攻击})))
        {
            Attack();
        }
    }
    /// <summary>
    /// 使用穿戴物品键按着动作
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected virtual void UseWearItemGetKeyAction(IPlayerWearItemController playerWearItemController = null)
    {

    }
    /// <summary>
    /// 使用穿戴物品键放开动作
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected virtual void UseWearItemGetKeyUpAction(IPlayerWearItemController playerWearItemController = null)
    {

    }
    /// <summary>
    /// 更新使用行为，注意，写不是扩展类的不要在这给任何继承对象中写其他行为
    /// </summary>
    /// <param name="playerWearItemController">调用的播放器穿戴物品控制器类</param>
    public virtual void UpdateBehavior(IPlayerWearItemController playerWearItemController = null)
    {

    }
    /// <summary>
    /// Ignores its argument and returns this, so PlayerWearItemData is not set here. Subclasses
    /// override this to take in the data.
    /// </summary>
    public virtual IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = default)
    {
        return this;
    }
    /// <summary>
    /// 创建图标UI
    /// </summary>
    /// <param name="iconPanel">图标面板</param>
    public virtual void CreateUIIcon(Transform iconPanel = default)
    {
        if(string.IsNullOrEmpty(UIIconResourcePath))
        {
            return;
        }
        // The icon is loaded asynchronously, and everything below runs in the callback. IconPanel
        // is therefore assigned only once the icon exists, and a failed load leaves both it and
        // UIIconController unset.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UIController>(this, UIIconResourcePath, true, CanvasUILayerEnum.中间层,ownerPlayerController, (UIController uic) =>
        {
            if (!uic)
            {
                return;
            }
            UIIconController = uic;
            // The icon is reparented first and its local position is then zeroed, which centres it
            // in the panel.
            UIIconController.transform.SetParent(iconPanel);
            UIIconController.transform.localPosition = Vector3.zero;
            // Runs before IconPanel is assigned. InitialUIIcon only reads UIIconController, so
            // this order is enough.
            InitialUIIcon();
            IconPanel = iconPanel;
            // With no panel, the icon was already reparented to the scene root by the SetParent
            // call above, and the cooldown-end effect is skipped.
            if (!IconPanel) return;
            IconPanel.gameObject.SetActive(true);
            // Plays the cooldown-end effect once when the icon appears. The placeholder position
            // is replaced by parenting the effect to the panel at local zero.
            CreateEffect("Prefabs/CommonEffect/Effect_UIItemCoolDownEnd", null, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
            {
                effectController.transform.SetParent(IconPanel);
                effectController.transform.localPosition = Vector3.zero;
            },isAsync:false);
        });
    }
    /// <summary>
    /// 初始化UI图标
    /// </summary>
    public virtual void InitialUIIcon()
    {
        if (!UIIconController)
        {
            return;
        }
        // Each child control is looked up by a fixed name, and any of them may be missing. Every
        // later use is guarded separately.
        Image itemIcon_Image = UIIconController.GetChildControl<Image>("ItemIcon_Image");
        RectTransform cDTimeMask = UIIconController.GetChildControl<RectTransform>("CDTimeMask");
        Image cDTime_Image = UIIconController.GetChildControl<Image>("CDTime_Image");
        Text cDTime_Text = UIIconController.GetChildControl<Text>("CDTime_Text");
        RectTransform unableUseMask = UIIconController.GetChildControl<RectTransform>("UnableUseMask");
        RectTransform effectiveUsingMask = UIIconController.GetChildControl<RectTransform>("EffectiveUsingMask");
        Text effectiveUsingTime_Text = UIIconController.GetChildControl<Text>("EffectiveUsingTime_Text");
        RectTransform useCountPanel = UIIconController.GetChildControl<RectTransform>("UseCountPanel");
        if (itemIcon_Image)
        {
            // The sprite is cleared before the asynchronous load, so the previous icon does not
            // stay visible while the new one arrives.
            itemIcon_Image.sprite = default;
            if (PlayerWearItemData!=null)
            {
                string itemIconPath = PlayerWearItemData.ItemUIIconResourcePath;
                if (!string.IsNullOrEmpty(itemIconPath))
                {
                    BaseSingleManage<PoolManage>.Instance.Get<Sprite>(itemIconPath, Vector3.negativeInfinity, (Sprite sprite) =>
                    {
                        // Fits the sprite inside its parent's rect while keeping the aspect ratio.
                        // For example, in a 100×100 parent, a 200×100 sprite has a ratio of 2 and
                        // becomes 100×50, while a 50×100 sprite has a ratio of 0.5 and becomes
                        // 50×100.
                        float needWidth = (itemIcon_Image.transform.parent.transform as RectTransform).rect.width;
                        float needHeight = (itemIcon_Image.transform.parent.transform as RectTransform).rect.height;
                        if (sprite.rect.width > sprite.rect.height)
                        {
                            needHeight = needWidth / (sprite.rect.width / sprite.rect.height);
                        }
                        else
                        {
                            needWidth = needHeight * (sprite.rect.width / sprite.rect.height);
                        }
                        itemIcon_Image.sprite = sprite;
                        itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, needWidth);
                        itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, needHeight);
                        itemIcon_Image.rectTransform.anchoredPosition = Vector2.zero;
                        itemIcon_Image.gameObject.SetActive(true);
                    }, isAddPoolList: true);
                }
            }
        }
        // The count panel is hidden here. UpdateUIIconUseCount then decides whether to show it
        // again.
        if (useCountPanel)
        {
            useCountPanel.gameObject.SetActive(false);
            UpdateUIIconUseCount();
        }
        if (cDTimeMask)
        {
            cDTimeMask.gameObject.SetActive(false);
        }
        if (cDTime_Image)
        {
            // The cooldown visuals are reset to empty and "0.0", because a freshly created icon
            // starts with no cooldown showing.
            cDTime_Image.fillAmount = 0f;
        }
        if (cDTime_Text)
        {
            cDTime_Text.text = "0.0";
        }
        if (effectiveUsingMask)
        {
            effectiveUsingMask.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 卸载此玩家穿戴物品
    /// </summary>
    /// <param name="wearItemIndex">使用物品的栏位索引，P端则用不上</param>
    ///<param name="playerWearItemController">调用的播放器穿戴物品控制器类</param>
    public virtual void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController =null)
    {
        if (currentCreateWeapon)
        {
            BaseSingleManage<PoolManage>.Instance.Push(weaponPrefabPath, currentCreateWeapon);
        }
        if (IconPanel)
        {
            if (UIIconController)
            {
                UIIconController.ShowHidePanel(false);
            }
            IconPanel.gameObject.SetActive(false);
        }
        // A ground item is ejected only when OriginalIndexOfAttachedItem is 0 and a prefab path is
        // set. It spawns at the PlayerManage body-direction point.
        if (OriginalIndexOfAttachedItem == 0 && !string.IsNullOrEmpty(AttachedItemPrefabsPath))
        {
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(AttachedItemPrefabsPath, BaseSingleManage<PlayerManage>.Instance.BodyDirection.position, (GameObject go) =>
            {
                ItemController ic = go.GetComponent<ItemController>();
                if (ic)
                {
                    // The dropped item is initialised with the current PlayerWearItemData, so it
                    // carries the state of the weapon being removed.
                    ic.InitialItem(PlayerWearItemData);
                }
                go.SetActive(true);
                Rigidbody itemRigidbody = go.GetComponent<Rigidbody>();
                // Even slot indices send the item to +X and odd ones to -X, always at 2.5 units
                // sideways and 15 upward. For example, slot 3 gives a velocity of (-2.5, 15, 0).
                if (itemRigidbody)
                {
                    //具有弹射效果
                    itemRigidbody.velocity = new Vector3((wearItemIndex % 2 == 0 ? 1 : -1) * 2.5f, 15f);
                }
            }, isAddPoolList: true);
        }
        // Stops the repeating UpdateBehavior timer that the install started. The timer name must
        // match the one used in InstallPlayerWearItem.
        TimeExpand.StopCountdownTiming(this, "UpdateBehaviorExpand");
    }
    /// <summary>
    /// 安装玩家穿戴物品
    /// </summary>
    /// <param name="ownerController">播放玩家的控制器自身</param>
    /// <param name="isShow">是否显式</param>
    /// <param name="CDTime">CD时间</param>
    /// <param name="effectiveUsingTime">有效使用时间</param>
    /// <param name="iconPanel">图标面板</param>
    public virtual void InstallPlayerWearItem(PlayerController ownerController,bool isShow,float CDTime=0f,float effectiveUsingTime=0f,Transform iconPanel = default)
    {
        // SetOwner must run first. ShowHideWeapon needs the owner's animator, and the icon setup
        // calls UpdateUIIconUseCount, which reads the maximum use count that SetOwner recomputes.
        SetOwner(ownerController);
        ShowHideWearItem(isShow);
        CreateUIIcon(iconPanel);
        if (AttachedItemController)
        {
            // The ground item being picked up goes back to the pool, and its reference is cleared.
            AttachedItemController.PushPool();
            AttachedItemController = default;
        }
        // Calls UpdateBehavior on a timer with a 0 interval and -1 as the repeat count.
        // UninstallPlayerWearItem stops it by name.
        TimeExpand.StartCountdownTiming(this, ownerController, "UpdateBehaviorExpand", 0f, -1, () => {
            UpdateBehavior(this);
        });
        if (PlayerWearItemData != null)
        {
            // Replaces the data with the catalogue entry that has the same scene icon path and
            // marks that entry as not costing money.
            PlayerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find(item => item.ItemSceneIconResourcePath == PlayerWearItemData.ItemSceneIconResourcePath);
            PlayerWearItemData.IsNeedCostMoney = false;
            if (BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData != null && BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Count > 0)
            {
                // Removes the first record of a created item that has the same scene icon path, is
                // in the current scene and lies within 10 units of this weapon.
                HadCreatedItemDataClass hadCreatedItemData = BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Find((HadCreatedItemDataClass item) => (item.ItemSceneIconResourcePath == PlayerWearItemData.ItemSceneIconResourcePath) && (item.AtGameScene == BaseSingleManage<GameManage>.Instance.CurrentGameScene) && (Vector3.Distance(transform.position, item.PlayerWearItemTransformPosition) <= 10f));
                if (hadCreatedItemData != null)
                {
                    BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Remove(hadCreatedItemData);
                }
            }
        }
    }
    /// <summary>
    /// 获取攻击动画名称
    /// </summary>
    /// <returns></returns>
    protected virtual string GetAttackAnimation()
    {
        // The base version returns empty, so Attack does nothing until a subclass supplies an
        // animation state name.
        return string.Empty;
    }
    /// <summary>
    /// 攻击
    /// </summary>
    public virtual void Attack()
    {
        if (!ownerPlayerController || !ownerPlayerController.CharacterAnimator)
        {
            return;
        }
        string animation = GetAttackAnimation();
        if (string.IsNullOrEmpty(animation))
        {
            return;
        }
        // When the owner is neither attacking nor in a non-interruptible item use, the attack
        // starts immediately. Otherwise the press is buffered.
        if (!ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(ownerPlayerController.CurrentAnimationStatus, new CharacterAnimationStatusEnum[] { CharacterAnimationStatusEnum.攻击, CharacterAnimationStatusEnum.不可打断使用道具 }))
        {
            // Rebinding happens only if a subclass has set needRebindAnimator and the facing has
            // changed since the last rebind. Animator.Rebind resets the parameters, so AttackIndex
            // and Running are read first and restored afterwards, and the weapon is hidden
            // beforehand.
            if (needRebindAnimator && rebindAnimatorDirection != ownerPlayerController.BodyDirection.right.x)
            {
                ShowHideWearItem(false);
                //主要是为了解决拳击武器起始动作方向与面朝方向不一致问题
                int currentAttackIndex = ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex");
                float currentRunning = ownerPlayerController.CharacterAnimator.GetInteger("Running");
                ownerPlayerController.CharacterAnimator.Rebind();
                // Rounds the facing x to a whole number, giving 1 when facing right and -1 when
                // facing left.
                ownerPlayerController.CharacterAnimator.SetFloat("Direction",Mathf.RoundToInt(ownerPlayerController.BodyDirection.right.x));
                ownerPlayerController.CharacterAnimator.SetFloat("Running",currentRunning);
                ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", currentAttackIndex);
                rebindAnimatorDirection = ownerPlayerController.BodyDirection.right.x;
            }
            // Plays on layer 0 from normalised time 0, so the attack restarts from its first frame
            // even if the same state is already playing.
            ownerPlayerController.CharacterAnimator.Play(animation, 0, 0f);
        }
        else
        {
            // Buffering rules: with maxAttackIndex at -1 there is no limit. Otherwise at most
            // maxAttackIndex - 1 presses are queued; for example, 3 allows two pushes, when Count
            // is 0 and then 1. A value of 0 or 1 buffers nothing.
            if (maxAttackIndex == -1 || maxAttackIndex - 1 > 0)
            {
                Stack<IPlayerWearItemController> currentWeaponStack = ownerPlayerController.weaponKeyDownStack;
                if (currentWeaponStack != null && (maxAttackIndex == -1 || currentWeaponStack.Count < maxAttackIndex - 1))
                {
                    //超过最大输入次数则不再输入
                    currentWeaponStack.Push(this);
                }
            }
        }
    }
    /// <summary>
    /// 停止使用武器
    /// </summary>
    public virtual void StopUsing()
    {

    }
    /// <summary>
    /// IK设置动作
    /// </summary>
    /// <param name="layerIndex">层级编号，0主动画1手臂</param>
    /// <param name="playerWearItemController"></param>
    protected virtual void IKAnimationAction(int layerIndex, IPlayerWearItemController playerWearItemController = null)
    {
        RaycastHit hit;
        // The box has zero width along the cast direction and is swept along the facing for
        // AttackRangeX. The first hit must carry the "Enemy" tag, or the chest is left alone.
        if (Physics.BoxCast(ownerPlayerController.BodyDirection.position, new Vector3(0f, AttackRangeY, 10f), ownerPlayerController.BodyDirection.right, out hit, Quaternion.identity, AttackRangeX, LayerMask.GetMask("EnemyLayer")) && hit.transform.tag == "Enemy")
        {
            // The angle toward the centre of the hit bounds is clamped to between -30 and 30
            // degrees.
            float clampAngle = ToolExpand.ClampAngle((Vector2)hit.collider.bounds.center - (Vector2)ownerPlayerController.BodyDirection.position, ownerPlayerController.BodyDirection.right, ownerPlayerController.BodyDirection.forward, -30f, 30f);
            HumanBodyBones chestBone = HumanBodyBones.Chest;
            Transform chestTransform = ownerPlayerController.CharacterAnimator.GetBoneTransform(chestBone);
            // The angle's sign follows the facing. When facing left (right.x = -1), a clamped 20°
            // becomes a -20° turn about the forward axis, added on top of the chest bone's current
            // local rotation.
            ownerPlayerController.CharacterAnimator.SetBoneLocalRotation(chestBone, chestTransform.localRotation * Quaternion.AngleAxis(ownerPlayerController.BodyDirection.right.x * clampAngle, ownerPlayerController.BodyDirection.forward));
        }

    }
    /// <summary>
    /// 更新UI图标CD时间
    /// </summary>
    protected virtual void UpdateUIIconCDTime()
    {
    }
    /// <summary>
    /// 进入UI图标不可使用状态
    /// </summary>
    protected virtual void EnterUIIconUnableUse()
    {

    }
    /// <summary>
    /// 移除UI图标不可使用状态
    /// </summary>
    protected virtual void RemoveUIIconUnableUse()
    {

    }
    /// <summary>
    /// 更新UI图标的有效使用状态
    /// </summary>
    protected virtual void UpdateUIIconEffectiveUsing()
    {

    }
    /// <summary>
    /// 更新UI图标的使用次数状态——这是对于武器角色主角的
    /// </summary>
    protected virtual void UpdateUIIconUseCount()
    {
        // Returns early when there is no icon, or when the maximum is a real limit of 0 or less. A
        // maximum of -1 means a single gauge.
        if (!UIIconController || UseWearItemMaxCount !=-1 && UseWearItemMaxCount <= 0)
        {
            return;
        }
        RectTransform useCountPanel = UIIconController.GetChildControl<RectTransform>("UseCountPanel");
        if (!useCountPanel)
        {
            return;
        }
        int needChildCount = 0;
        float fillAmount = 0f;
        // With -1, UseWearItemCount is used directly as a 0–1 fill on one child. With a positive
        // maximum, the fill is count ÷ max and there is one child per use.
        if (UseWearItemMaxCount == -1)
        {
            fillAmount = UseWearItemCount;
            needChildCount = 1;
        }
        else if (UseWearItemMaxCount > 0)
        {
            fillAmount = UseWearItemCount / UseWearItemMaxCount;
            needChildCount = UseWearItemMaxCount;
        }
        // Default colour thresholds are 0.6 and 0.3. For example, max 5 with count 2 gives 0.4,
        // which is yellow. The two special cases use strict comparisons: max 2 with count 1 gives
        // 0.5, which is red, and max 3 with count 2 gives about 0.67, which is yellow.
        Color nextColor = fillAmount >= 0.6f ? Color.green : fillAmount >= 0.3f ? Color.yellow : Color.red;
        if (UseWearItemMaxCount == 2)
        {
            nextColor= fillAmount > 0.5f ? Color.green : Color.red;
        }
        if (UseWearItemMaxCount == 3)
        {
            nextColor = fillAmount > 0.7f ? Color.green : fillAmount > 0.4f ? Color.yellow : Color.red;
        }
        //先计算是需要追加还是减少
        if (useCountPanel.childCount != needChildCount)
        {
            // When the child count is wrong, every child goes back to the pool and needChildCount
            // fresh ones are requested. This rebuild happens only when the count changes, not on
            // every update.
            for (int a = useCountPanel.childCount - 1; a >= 0; a--)
            {
                BaseSingleManage<PoolManage>.Instance.Push("Prefabs/UI/UI_PlayerWearItemUseCountItem",useCountPanel.GetChild(a).gameObject);
            }
            for (int a = 0; a < needChildCount; a++)
            {
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_PlayerWearItemUseCountItem", Vector3.negativeInfinity, (GameObject go) =>
                {
                    if (!go)
                    {
                        return;
                    }
                    go.transform.SetParent(useCountPanel);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    RectTransform rt = go.GetComponent<RectTransform>();
                    if (rt)
                    {
                        // Each child gets an equal share of the panel's height. For example, a
                        // panel 90 units tall with max 3 gives 30 per child.
                        float newHeight = useCountPanel.rect.height / needChildCount;
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
                    }
                    go.SetActive(true);
                }, isAddPoolList: false);
            }
        }
        //进行数量初始化
        if (UseWearItemMaxCount == -1)
        {
            Transform oneTransform = useCountPanel.childCount > 0 ? useCountPanel.GetChild(0) : null;
            if (oneTransform)
            {
                Image childImage = oneTransform.GetComponent<Image>();
                if (childImage)
                {
                    // In the single-gauge case, the one child is switched to a vertical fill that
                    // rises from the bottom.
                    childImage.type = Image.Type.Filled;
                    childImage.fillMethod = Image.FillMethod.Vertical;
                    childImage.fillOrigin = (int)Image.OriginVertical.Bottom;
                    childImage.fillAmount = fillAmount;
                    childImage.color = nextColor;
                }
                oneTransform.gameObject.SetActive(true);
            }
        }
        else if (UseWearItemMaxCount > 0)
        {
            for (int a = 0; a < useCountPanel.childCount; a++)
            {
                Transform childTransform = useCountPanel.GetChild(a);
                // A child is hidden when its index is not below the count, so a fractional count
                // shows partial uses as whole ones. For example, a count of 2.5 shows children 0,
                // 1 and 2.
                if (a >= UseWearItemCount)
                {
                    childTransform.gameObject.SetActive(false);
                    continue;
                }
                Image childImage = childTransform.GetComponent<Image>();
                if (childImage)
                {
                    childImage.type = Image.Type.Simple;
                    childImage.color = nextColor;
                }
                childTransform.gameObject.SetActive(true);
            }
        }
        // The panel is shown once its children have been set up.
        useCountPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// 显示隐藏此穿戴物品
    /// </summary>
    /// <param name="isShow"></param>
    public virtual void ShowHideWearItem(bool isShow)
    {
        // The weapon is created lazily on first use by taking it from the pool. The sheath is
        // instantiated once from the WeaponSheath template and is not pooled.
        if (!currentCreateWeapon)
        {
            if (string.IsNullOrEmpty(weaponPrefabPath))
            {
                return;
            }
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(weaponPrefabPath, Vector3.negativeInfinity, (GameObject go) =>
            {
                if (!go)
                {
                    return;
                }
                if (WeaponSheath && !currentCreateWeaponSheath)
                {
                    // A sheath is created only if a template is assigned and no copy exists yet,
                    // so repeated calls never duplicate it.
                    currentCreateWeaponSheath = Instantiate(WeaponSheath);
                }
                if (!string.IsNullOrEmpty(weaponPrefabCreateName))
                {
                    go.transform.name = weaponPrefabCreateName;
                }
                currentCreateWeapon = go.transform;
                ShowHideWeapon(isShow);
            },isAddPoolList:true);
        }
        else
        {
            ShowHideWeapon(isShow);
        }
    }
    /// <summary>
    /// Places the weapon and sheath on the owner's hand anchors and sets whether they are visible.
    /// </summary>
    private void ShowHideWeapon(bool isShow)
    {
        if (!ownerPlayerController || !ownerPlayerController.CharacterAnimator)
        {
            return;
        }
        Transform weaponHand=null;
        Transform weaponSheathHand=null;
        //默认手部武器和武器架挂载点
        Transform leftHand = ToolExpand.FindTransformByTag(ownerPlayerController.CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand");
        Transform rightHand = ToolExpand.FindTransformByTag(ownerPlayerController.CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand");
        for (int a = 0; a < leftHand.childCount; a++)
        {
            leftHand.GetChild(a).gameObject.SetActive(false);
        }
        for (int a = 0; a < rightHand.childCount; a++)
        {
            rightHand.GetChild(a).gameObject.SetActive(false);
        }
        if (!ownerPlayerController)
        {
            return;
        }
        switch (WeaponAttackHandAttribute)
        {
            case WeaponAttackHandEnum.左手:
                // The hand choice mirrors with the facing. A left-hand weapon goes to the left
                // anchor when facing right and to the right anchor when facing left, and the
                // sheath takes the other hand.
                weaponHand = ownerPlayerController.BodyDirection.right.x > 0f ? leftHand : rightHand;
                weaponSheathHand= ownerPlayerController.BodyDirection.right.x > 0f ? rightHand : leftHand;
                break;
            case WeaponAttackHandEnum.右手:
                weaponHand = ownerPlayerController.BodyDirection.right.x > 0f ? rightHand : leftHand;
                weaponSheathHand = ownerPlayerController.BodyDirection.right.x > 0f ? leftHand : rightHand;
                break;
        }
        if (weaponHand)
        {
            //设置武器到指定手部
            currentCreateWeapon.SetParent(weaponHand);
        }
        // The local transform is reset even if no hand was chosen, so the weapon always lines up
        // with whatever its parent is.
        currentCreateWeapon.localPosition= Vector3.zero;
        currentCreateWeapon.localRotation = Quaternion.identity;
        currentCreateWeapon.localScale = Vector3.one;
        currentCreateWeapon.gameObject.SetActive(isShow);
        // The sheath is reparented only when a sheath hand was chosen, but its visibility always
        // follows isShow.
        if (currentCreateWeaponSheath)
        {
            if (weaponSheathHand)
            {
                //设置武器架到指定手部
                currentCreateWeaponSheath.SetParent(weaponSheathHand);
                currentCreateWeaponSheath.localPosition = Vector3.zero;
                currentCreateWeaponSheath.localRotation = Quaternion.identity;
                currentCreateWeaponSheath.localScale = Vector3.one;
            }
            currentCreateWeaponSheath.gameObject.SetActive(isShow);
        }
    }
    /// <summary>
    /// 脱离特效
    /// </summary>
    public virtual void DisengageEffect()
    {
        if (currentWeaponEffect)
        {
            // SetParent(null) keeps the effect's world position, so it stays where it is instead
            // of following the weapon. Clearing the reference means a second call does nothing.
            currentWeaponEffect.transform.SetParent(null);
            currentWeaponEffect=null;
        }
    }
    /// <summary>
    /// 开关武器碰撞组
    /// </summary>
    /// <param name="isOpen">开关</param>
    public virtual void OpenClosedCollider(bool isOpen)
    {
        // weaponColliders must be assigned, by a subclass, before this is called. Closing the
        // colliders also zeroes both attack forces.
        for (int a = 0; a < weaponColliders.Length; a++)
        {
            weaponColliders[a].enabled = isOpen;
        }
        if (!isOpen)
        {
            CancelWeaponAttackForce();
        }
    }
    /// <summary>
    /// 设置武器控制器的的用户者
    /// </summary>
    /// <param name="ownerController">玩家控制器</param>
    public virtual void SetOwner(PlayerController ownerController)
    {
        ownerPlayerController = ownerController;
        // The current maximum is saved before it is overwritten, so that "was full" can be judged
        // against the previous maximum.
        int currentOriginalMaxCount = UseWearItemMaxCount;
        UseWearItemMaxCount = InitialUseWearItemMaxCount;
        // An initial maximum of -1 or less means the count is not limited, so no bonus or count
        // reset is applied.
        if (InitialUseWearItemMaxCount <= -1)
        {
            return;
        }
        //计算额外的最大弹药量
        if (WeaponType == WeaponTypeEnum.远程 && ownerPlayerController && ownerPlayerController.IsExistPlayerAdditionalAttribute
            && ownerPlayerController.PlayerData.PlayerAdditionalAttribute.IsAdditionalWeaponUseWearItemMaxCount.IsAttributeItemCheck
            && InitialUseWearItemMaxCount > 0)
        {
            // The ranged bonus is computed as Initial + RoundToInt(Initial × fraction). For
            // example, 6 with 0.5 gives 9. Note that 5 with 0.5 gives 7, because Mathf.RoundToInt
            // rounds 2.5 to the even 2.
            UseWearItemMaxCount = InitialUseWearItemMaxCount + Mathf.RoundToInt(InitialUseWearItemMaxCount * ownerPlayerController.PlayerData.PlayerAdditionalAttribute.AdditionalWeaponUseWearItemMaxCountValue_Fixed);
        }
        //未设置过数量,初始化时
        if(UseWearItemCount<=-1f || UseWearItemCount== currentOriginalMaxCount || UseWearItemCount> UseWearItemMaxCount)
        {
            // The count is reset to the maximum when it was never set (-1), was full under the old
            // maximum, or is above the new maximum. For example, going from max 6 to 9 lifts a
            // count of 6 to 9 but leaves a count of 4 at 4.
            UseWearItemCount = UseWearItemMaxCount;
        }
    }
    /// <summary>
    /// 暂停动画一段时间（让动画有种停顿感）
    /// </summary>
    protected virtual void StopAnimator()
    {
        // Creates a hit-stop: the animator's speed is set to 0 for stopAnimatorTime, and a
        // one-shot timer then restores it to 1.
        if (ownerPlayerController.CharacterAnimator)
        {
            if (stopAnimatorTime <= 0f)
            {
                return;
            }
            // If the animator is already frozen, nothing happens. This stops overlapping hits from
            // restarting the pause. A stopAnimatorTime of 0 or less skips the pause entirely.
            if (ownerPlayerController.CharacterAnimator.speed != 0f)
            {
                ownerPlayerController.CharacterAnimator.speed = 0f;
                TimeExpand.StartCountdownTiming(this, ownerPlayerController, "ResetAnimator", stopAnimatorTime, 0, () =>
                {
                    if (ownerPlayerController.CharacterAnimator)
                    {
                        ownerPlayerController.CharacterAnimator.speed = 1f;
                    }
                });
            }
        }
    }
    /// <summary>
    /// 重置动画
    /// </summary>
    protected virtual void ResetAnimator()
    {
        if (ownerPlayerController.CharacterAnimator)
        {
            // Sets the speed back to 1 regardless of its previous value.
            ownerPlayerController.CharacterAnimator.speed = 1f;
        }
    }
    /// <summary>
    /// 动画开始攻击
    /// </summary>
    /// <param name="actionStateName">动画组件的状态名称</param>
    /// <param name="layer">层级，默认第一层是身体</param>
    /// <param name="normalizedTime">从0到1就是整体动画跨过的长度，0为开始播放，1为播放结束</param>
    protected virtual void PlayAttackAction(string actionStateName,int layer=0,float normalizedTime=0f)
    {
        //动画绑定
        if (ownerPlayerController && ownerPlayerController.CharacterAnimator)
        {
            // Plays the given state on the given layer. It is skipped when the owner or the
            // animator is missing.
            ownerPlayerController.CharacterAnimator.Play(actionStateName, layer, normalizedTime);
        }
    }

    /// <summary>
    /// 创建武器效果
    /// </summary>
    /// <param name="attackIndex">攻击强度，策划配置后才知道对应的含义，为了多动作而特设计</param>
    /// <param name="effectIndex">效果位置，策划配置后才知道对应的含义</param>
    /// <param name="playerWearItemController"></param>
    public virtual void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        
    }
    /// <summary>
    /// 创建武器声音
    /// </summary>
    /// <param name="attackIndex">攻击强度，策划配置后才知道对应的含义，为了多动作而特设计</param>
    /// <param name="soundIndex">效果位置，策划配置后才知道对应的含义</param>
    /// <param name="playerWearItemController"></param>
    public virtual void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {

    }
    /// <summary>
    /// 创建武器攻击音效
    /// </summary>
    /// <param name="soundPrefabPath">音频资源路径</param>
    /// <param name="allowPlayFrame">允许播放的时间帧</param>
    public virtual void CreateWeaponAttackSound(string soundPrefabPath, int allowPlayFrame)
    {
        if (!string.IsNullOrEmpty(soundPrefabPath) && ownerPlayerController)
        {
            // The sound object is loaded asynchronously, and all the wiring below happens in the
            // callback before Play is called.
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position, soundPrefabPath, ownerPlayerController, (AudioSource audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }
                EffectController ec = audioSource.transform.GetChildComponent<EffectController>();
                if (ec)
                {
                    bool isAllowPlay = false;
                    // When the effect reaches allowPlayFrame, a flag is set that lets the sound
                    // keep playing even after the attack state ends.
                    ec.SetEventActionDictionary(new Dictionary<int, UnityAction>() { { allowPlayFrame, () => 
                    {
                        isAllowPlay = true;
                    }}});
                    ec.SetUpdateCallBack(() => {
                        // On every update, the sound goes back to the pool once it stops playing.
                        // It also goes back earlier if the owner leaves the attack state before
                        // allowPlayFrame, which cuts off the sound of an interrupted swing.
                        if (!audioSource.isPlaying || (!isAllowPlay && !ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus, new CharacterAnimationStatusEnum[] { CharacterAnimationStatusEnum.攻击 })))
                        {
                            ec.PushPool();
                        }
                    });
                }
                audioSource.Play();
            });
        }
    }
    /// <summary>
    /// 设置武器攻击点正向移动力(动作表需要配置攻击效果)
    /// </summary>
    /// <param name="attackForceX">给予攻击点X轴的持续正向移动力</param>
    public virtual void SetWeaponAttackForceX(float attackForceX)
    {
        weaponAttackForceX = attackForceX;
    }
    /// <summary>
    /// 设置武器攻击点移动力(动作表需要配置攻击效果)
    /// </summary>
    /// <param name="attackForceY">给予攻击点Y轴的持续移动力</param>
    public virtual void SetWeaponAttackForceY(float attackForceY)
    {
        weaponAttackForceY = attackForceY;
    }
    /// <summary>
    /// 取消攻击点攻击力加成效果
    /// </summary>
    protected virtual void CancelWeaponAttackForce()
    {
        // Sets both attack forces to zero through the virtual setters, so any subclass override of
        // those setters also sees the reset.
        SetWeaponAttackForceX(0f);
        SetWeaponAttackForceY(0f);
    }

    /// <summary>
    /// 更新使用物品数量，继承后自行增加装备特效
    /// </summary>
    protected virtual void UpdateUseWearItemCount()
    {
        // Each use spends UseWearItemAdditionalCount, or nothing while the owner has the
        // infinite-ammo status. The count never drops below 0.
        float useCount = UseWearItemAdditionalCount;
        if (ownerPlayerController && ownerPlayerController.IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.无限弹药 }))
        {
            useCount = 0;
        }
        UseWearItemCount = Mathf.Max(UseWearItemCount - useCount, 0);
        UpdateUIIconUseCount();
        float bulletCDTime_Fixed = bulletCDTime;
        if (WeaponType == WeaponTypeEnum.远程 && ownerPlayerController && ownerPlayerController.IsExistPlayerAdditionalAttribute && ownerPlayerController.PlayerData.PlayerAdditionalAttribute.IsAdditionalFarRangeWeaponBulletCDTime.IsAttributeItemCheck)
        {
            // The ranged bonus shortens the interval by a fraction of itself. For example, 1
            // second with 0.25 gives 0.75 seconds.
            bulletCDTime_Fixed -= (bulletCDTime_Fixed * ownerPlayerController.PlayerData.PlayerAdditionalAttribute.AdditionalFarRangeWeaponBulletCDTimeValue_Fixed);
        }
        if (lastBulletCDTime != bulletCDTime_Fixed)
        {
            TimeExpand.StopCountdownTiming(this, "AddUseWearItemCount");
            lastBulletCDTime = bulletCDTime_Fixed;
        }
        // Starts a repeating refill timer with the computed interval under the name
        // "AddUseWearItemCount".
        TimeExpand.StartCountdownTiming(this, ownerPlayerController, "AddUseWearItemCount", bulletCDTime_Fixed, -1, () =>
        {
            // Each tick adds UseWearItemAdditionalCount, capped at the maximum (or at 1 when the
            // count is unlimited). For example, with max 3, a count of 1 and a 1-second interval,
            // the count reaches 2 after 1 second and 3 after 2 seconds.
            UseWearItemCount = Mathf.Min(UseWearItemCount + UseWearItemAdditionalCount, UseWearItemMaxCount <= -1 ? 1 : UseWearItemMaxCount);
            UpdateUIIconUseCount();
        }, addEndExecutionConditions: () =>
        {
            // The timer ends once the count reaches the cap, so a full weapon no longer ticks.
            return UseWearItemCount >= (UseWearItemMaxCount <= -1 ? 1 : UseWearItemMaxCount);
        });
    }
}
/// <summary>
/// 武器拿起类型属性
/// </summary>
public enum WeaponTakeTypeEnum
{
    /// <summary>
    /// Only one take type exists, and this class stores it without reading it.
    /// </summary>
    左手或右手,
}
/// <summary>
/// 武器攻击点属性
/// </summary>
public enum WeaponAttackHandEnum
{
    /// <summary>
    /// ShowHideWeapon uses this together with the facing to choose which hand anchor holds the
    /// weapon; the sheath takes the other hand.
    /// </summary>
    左手,
    右手
}
/// <summary>
/// 武器类型
/// </summary>
public enum WeaponTypeEnum
{
    /// <summary>
    /// Only 远程 changes behaviour in this class, through the extra maximum count and the faster
    /// refill. 近战 has no special handling here.
    /// </summary>
    近战,
    远程
}
