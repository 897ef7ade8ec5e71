/*
 * Drives a pickup in the scene that hands its child wearable parts to a player, either free or for
 * a price. On enable it pops upward under gravity and starts a bobbing tween on its icon.
 * InitialItem resolves the catalogue entry, sets the price, records the spawn once per nearby spot
 * in the current scene, and links the child parts back to the item. InteractiveGetKeyDown runs the
 * hand-over, charging money first when a price is set. Trigger callbacks settle the item on ground
 * and push overlapping items apart, and a scene-load event returns it to the pool.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemController : ObjectController, ToolExpand.IInteractiveItemController
{
    public bool NeedGetKey { get; } = true;
    public bool AllowInteractive { get; private set; } = true;

    protected Collider itemCollider;

    protected Transform sceneIcon;

    /// <summary>
    /// Set once the parts are handed over; it blocks any further interaction and hides the UI.
    /// Reset on each enable.
    /// </summary>
    public bool IsInteractiveing { get; set; }

    /// <summary>
    /// The catalogue's scene-icon path, which also serves as the pool key; when it is empty,
    /// PushPool only deactivates the object.
    /// </summary>
    public string ItemPrefabPath { get; protected set; }

    //玩家穿戴部件的集合
    public List<ToolExpand.IPlayerWearItemController> PlayerWearItemControllers { get; protected set; }

    /// <summary>
    /// Returns null once the object is destroyed, using Unity's bool check on the object, so
    /// callers can test it directly.
    /// </summary>
    public Transform AttachedTransform
    {
        get
        {
            if (!this)
            {
                return null;
            }

            return transform;
        }
    }

    /// <summary>
    /// Price in money; 0 means free. It is cleared after a successful purchase.
    /// </summary>
    public int costMoney { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        // Registers the item to go back to the pool when a scene load starts.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.场景加载开始, PushPool);
    }

    protected virtual void OnEnable()
    {
        // Enable also runs on reuse from the pool, so all per-use state is reset here.
        IsInteractiveing = false;

        rb.useGravity = true;
        // Keeps horizontal speed and launches upward at 15 so the item pops out when it appears.
        rb.velocity = new Vector3(rb.velocity.x, 15);

        if (!itemCollider)
        {
            itemCollider = GetComponent<Collider>();
        }
        if (itemCollider)
        {
            // As a trigger the item has no solid contacts; landing and separation are handled in
            // the trigger callbacks below.
            itemCollider.isTrigger = true;
        }

        if (!sceneIcon)
        {
            sceneIcon = ToolExpand.FindTransformByName(transform, "ItemSceneIcon");
        }
        if (sceneIcon)
        {
            // The old tween is killed without completing it and the icon is reset, so reused items
            // don't stack bobbing tweens. The new tween loops forever, rising 0.2–0.25 over
            // 0.5–0.75 s.
            sceneIcon.DOKill(false);
            sceneIcon.localPosition = Vector3.zero;
            sceneIcon.DOLocalMoveY(UnityEngine.Random.Range(0.2f, 0.25f), UnityEngine.Random.Range(0.5f, 0.75f)).SetLoops(-1, LoopType.Yoyo);
        }
    }

    #region IInteractiveItemController方法
    public virtual void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (IsInteractiveing)
        {
            return;
        }

        // There is nothing to give, or no player to give it to.
        if (PlayerWearItemControllers == null || !playerController)
        {
            return;
        }

        // The confirm sound plays even when the purchase then fails.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.UI音效, transform.position, "UI/Confirm", null, (AudioSource audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });

        if (costMoney > 0)
        {
            if (playerController.PlayerData == null)
            {
                return;
            }

            // Too little money: a red tip is shown and the item stays available.
            if (playerController.PlayerData.MoneyCount < costMoney)
            {
                ToolExpand.ShowTipsTextUI(playerController.TopPosition.position, "金币不足", Color.red);
                return;
            }


            // Money is taken only if the player accepts the parts; on false nothing changes and
            // the player can try again.
            if (playerController.SetPlayerWearItem(PlayerWearItemControllers))
            {
                IsInteractiveing = true;
                ShowInteractiveUI(false);

                playerController.PlayerData.MoneyCount -= costMoney;
                // The price is cleared once paid.
                costMoney = 0;

                BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.玩家金钱数目变化);

                // Pops the item upward again after the sale.
                rb.velocity = new Vector3(rb.velocity.x, 15);

                BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, "UI/BuyItemSucceed", playerController, (AudioSource audioSource) =>
                {
                    if (!audioSource)
                    {
                        return;
                    }

                    audioSource.Play();
                });
            }
        }
        else
        {
            // Free items are marked taken whatever SetPlayerWearItem returns.
            IsInteractiveing = true;
            ShowInteractiveUI(false);

            playerController.SetPlayerWearItem(PlayerWearItemControllers);
        }
    }
    #endregion

    //初始化该道具信息
    public virtual void InitialItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // Price defaults to free until catalogue data sets it.
        costMoney = 0;

        if (playerWearItemData != null)
        {
            // The passed data is replaced by the catalogue entry with the same icon path; with no
            // match it becomes null, and the item stays free with no prefab path.
            playerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find((item) =>
            {
                return item.ItemSceneIconResourcePath == playerWearItemData.ItemSceneIconResourcePath;
            });
        }
        if (playerWearItemData != null)
        {
            ItemPrefabPath = playerWearItemData.ItemSceneIconResourcePath;
            // Base cost applies only when the entry needs money.
            costMoney = playerWearItemData.IsNeedCostMoney ? playerWearItemData.BaseCostMoneyCount : 0;

            if (BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData != null)
            {
                // Adds a record unless one with the same path in the current scene lies within 10
                // units, for example an entry 6 units away blocks a duplicate.
                if (BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Find((item) =>
                {
                    return item.ItemSceneIconResourcePath == playerWearItemData.ItemSceneIconResourcePath &&
                    item.AtGameScene == BaseSingleManage<GameManage>.Instance.CurrentGameScene &&
                    Vector3.Distance(transform.position, item.PlayerWearItemTransformPosition) <= 10;
                }) == null)
                {
                    BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Add(new HadCreatedItemDataClass()
                    {
                        ItemSceneIconResourcePath = playerWearItemData.ItemSceneIconResourcePath,
                        PlayerWearItemTransformPosition = (Vector2)transform.position,
                        AtGameScene = BaseSingleManage<GameManage>.Instance.CurrentGameScene,
                        IsNeedCostMoney = playerWearItemData.IsNeedCostMoney,
                    });
                }
            }
        }

        // Each child part gets a back-reference, the item's path and its index in this list before
        // its own initialization.
        PlayerWearItemControllers = ToolExpand.GetAllComponents<ToolExpand.IPlayerWearItemController>(transform);
        if (PlayerWearItemControllers != null)
        {
            for (int i = 0; i < PlayerWearItemControllers.Count; i++)
            {
                PlayerWearItemControllers[i].AttachedItemController = this;
                PlayerWearItemControllers[i].AttachedItemPrefabsPath = ItemPrefabPath;
                PlayerWearItemControllers[i].OriginalIndexOfAttachedItem = i;

                PlayerWearItemControllers[i].InitialPlayerWearItem(playerWearItemData);
            }
        }

        // The free and the shop variant of the effect are toggled against each other; missing
        // children are skipped by the ?. check.
        ToolExpand.FindTransformByName(transform, "Effect_Stay")?.gameObject.SetActive(costMoney <= 0);
        ToolExpand.FindTransformByName(transform, "Effect_Store")?.gameObject.SetActive(costMoney > 0);

        // The price label is shown only for priced items.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ShopItemMoneyCountTextController>(transform, "Prefabs/UI/UI_MoneyCountText", costMoney > 0, CanvasUILayerEnum.中间层, null, (uic) =>
        {
            if (uic)
            {
                uic.InitMoneyCountText(this);
            }
        });
    }

    public virtual void PushPool()
    {
        if (string.IsNullOrEmpty(ItemPrefabPath))
        {
            gameObject.SetActive(false);
            return;
        }

        BaseSingleManage<PoolManage>.Instance.Push(ItemPrefabPath, gameObject);
    }

    /// <summary>
    /// Ground contact: at exactly zero vertical speed the item stops; while falling, gravity is
    /// turned off and vertical speed is zeroed; a rising item passes through.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ground") || other.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
        {
            if (rb.velocity.y == 0)
            {
                rb.velocity = new Vector3(0, 0);
            }
            else if (rb.velocity.y < 0)
            {
                rb.useGravity = false;
                rb.velocity = new Vector3(rb.velocity.x, 0);
            }
        }

        ToolExpand.SetTransformOnGroundWallCeiling(transform, other, itemCollider);

        var _interactiveItem = other.transform;
        // The item shifts itself horizontally out of another item. With the other item on its own
        // right side, the move works out to other.min.x − max.x + 0.5, so max 1 and other min 0
        // gives −0.5. Otherwise it is other.max.x − min.x + 0.5, so min 0 and other max 0.5 gives
        // +1.
        if (_interactiveItem.tag == "InteractiveItem" && _interactiveItem.GetComponent<ItemController>())
        {
            float fromNowToBounds = 0;
            float otherItemBounds = 0;
            float moveRange = 0;
            if (Vector2.Dot(transform.right, other.transform.position - transform.position) > 0)
            {
                //需要往左边移动
                fromNowToBounds = transform.position.x - itemCollider.bounds.max.x;
                otherItemBounds = other.bounds.min.x;

                if (itemCollider.bounds.max.x > otherItemBounds)
                {
                    moveRange = otherItemBounds + fromNowToBounds - transform.position.x + 0.5f;
                }
            }
            else
            {
                //需要往右边移动
                fromNowToBounds = transform.position.x - itemCollider.bounds.min.x;
                otherItemBounds = other.bounds.max.x;

                if (itemCollider.bounds.min.x < otherItemBounds)
                {
                    moveRange = otherItemBounds + fromNowToBounds - transform.position.x + 0.5f;
                }
            }

            transform.position += new Vector3(moveRange, 0);
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Ground") || other.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
        {
            if (rb.velocity.y == 0)
            {
                // Zero vertical speed while touching ground counts as resting: gravity stays off
                // and the collider is forced back to trigger.
                rb.useGravity = false;
                itemCollider.isTrigger = true;

                rb.velocity = new Vector3(0, 0);
            }
            else if (rb.velocity.y < 0)
            {
                rb.useGravity = false;
                rb.velocity = new Vector3(rb.velocity.x, 0);
            }
        }

        ToolExpand.SetTransformOnGroundWallCeiling(transform, other, itemCollider);

        var _interactiveItem = other.transform;
        // The same separation repeats every physics step while items overlap.
        if (_interactiveItem.tag == "InteractiveItem" && _interactiveItem.GetComponent<ItemController>())
        {
            float fromNowToBounds = 0;
            float otherItemBounds = 0;
            float moveRange = 0;
            if (Vector2.Dot(transform.right, other.transform.position - transform.position) > 0)
            {
                //需要往左边移动
                fromNowToBounds = transform.position.x - itemCollider.bounds.max.x;
                otherItemBounds = other.bounds.min.x;

                if (itemCollider.bounds.max.x > otherItemBounds)
                {
                    moveRange = otherItemBounds + fromNowToBounds - transform.position.x + 0.5f;
                }
            }
            else
            {
                //需要往右边移动
                fromNowToBounds = transform.position.x - itemCollider.bounds.min.x;
                otherItemBounds = other.bounds.max.x;

                if (itemCollider.bounds.min.x < otherItemBounds)
                {
                    moveRange = otherItemBounds + fromNowToBounds - transform.position.x + 0.5f;
                }
            }

            transform.position += new Vector3(moveRange, 0);
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ground") || other.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
        {
            // Leaving ground turns gravity back on so the item falls off edges.
            rb.useGravity = true;
        }

        if (other.transform.tag == "InteractiveItem")
        {
            var _itemController = other.transform.GetComponent<ItemController>();
            if (_itemController)
            {
                // When either item is vertically still, horizontal speed is cleared so the item
                // doesn't keep sliding after separating.
                if (rb.velocity.y == 0 || _itemController.rb.velocity.y == 0)
                {
                    rb.velocity = new Vector3(0, rb.velocity.y);
                }
            }
        }
    }

    /// <summary>
    /// Holding and releasing the key do nothing; all interaction happens on key down.
    /// </summary>
    public void InteractiveGetKey(PlayerController playerController = null)
    {
    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
    }

    public virtual void ShowInteractiveUI(bool isShow)
    {
        if (PlayerWearItemControllers == null || PlayerWearItemControllers.Count <= 0)
        {
            return;
        }

        // The UI shows only when it is requested, interaction is allowed, the item isn't taken
        // yet, the key is required and the object still exists.
        var isShowUI = isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false;

        // The panel is requested hidden; in the callback it is filled and then shown or hidden by
        // uic.ShowHidePanel.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ItemIntroductionPanelController>(BaseSingleManage<PlayerManage>.Instance.PlayerTransform, "Prefabs/UI/UI_ItemIntroductionPanel", false, CanvasUILayerEnum.中间层, null, (uic) =>
        {
            if (uic)
            {
                if (isShowUI)
                {
                    // Half the panel width in world units, for example a 400-pixel rect at 100
                    // pixels per unit gives 400 / 200 = 2.
                    float canvasRectWidth = uic.transform.GetComponent<RectTransform>().rect.width / (2 * BaseSingleManage<UIManage>.Instance.CanvasComponent.referencePixelsPerUnit);
                    // The canvas x is clamped into the item's x ± half-width, and the panel sits
                    // 10 units above the item.
                    float uiPositionX = Mathf.Clamp(BaseSingleManage<UIManage>.Instance.Canvas.position.x, AttachedTransform.position.x - canvasRectWidth, AttachedTransform.position.x + canvasRectWidth);
                    float uiPositionY = AttachedTransform.position.y + 10;

                    uic.transform.position = new Vector3(AttachedTransform.position.x, uiPositionY);

                    // Only the first part's introduction is shown, together with the current
                    // price.
                    uic.ShowItemIntroduction(PlayerWearItemControllers[0], new Vector3(uiPositionX, uiPositionY), costMoney);
                }

                uic.ShowHidePanel(isShowUI);
            }
        });
    }

    protected override void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        base.TimeStopStatusInfoBehavior(objectTimeScale);

        // Pauses or slows the item's sounds in step with the object's time scale.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale);
    }

    protected override void TimeRestartStatusInfoBehavior()
    {
        base.TimeRestartStatusInfoBehavior();

        // On restart it passes the objectTimeScale field as it stands after the base call.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale);
    }
}
