/*
 * Acts as a singleton front for the scene's PlayerController, with almost every member forwarding
 * to PlayerControl. PlayerControl finds or creates the player on first use and keeps it across
 * scene loads. GetPlayerSaveFileData builds a save snapshot from the controller's data, while the
 * Update methods push money, crystal, strengthen and UI changes into it. PlayerDestroy removes the
 * player and drops the cached reference, so the next access builds a new one.
 */
using UnityEngine;

/// <summary>
/// 玩家管理器
/// </summary>
public class PlayerManage : BaseSingleManage<PlayerManage>
{
    /// <summary>
    /// Cached controller. Unity's overloaded null check also treats a destroyed player as missing,
    /// which sends the getter back to the lookup.
    /// </summary>
    private PlayerController _playerController;
    public PlayerController PlayerControl
    {
        get
        {
            if (_playerController == null)
            {
                // Looks for a scene object named Player first and only loads the
                // Prefabs/Player/Player resource when none exists.
                var playerObject = GameObject.Find("Player");
                if (!playerObject)
                {
                    playerObject = Object.Instantiate(BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>("Prefabs/Player/Player"));
                }
                _playerController = playerObject.GetComponent<PlayerController>();
                // The player's GameObject is kept alive across scene loads, so later scenes reuse
                // the same controller.
                Object.DontDestroyOnLoad(_playerController.gameObject);
            }
            return _playerController;
        }
    }

    /// <summary>
    /// 加载玩家数据
    /// </summary>
    /// <param name="playerData">玩家数据</param>
    public void LoadPlayerData(PlayerSaveFileDataClass playerData = null)
    {
        // A null playerData is passed on unchanged to InitCharacterController.
        PlayerControl.InitCharacterController(playerData);
    }

    /// <summary>
    /// Holds the last snapshot built by GetPlayerSaveFileData; each call replaces it with a new
    /// object.
    /// </summary>
    PlayerSaveFileDataClass playerSaveFileData;
    /// <summary>
    /// 获取玩家存档数据
    /// </summary>
    /// <param name="isResetPlayerSaveFileData">是否是重置玩家存档数据</param>
    /// <returns></returns>
    public PlayerSaveFileDataClass GetPlayerSaveFileData(bool isResetPlayerSaveFileData)
    {
        // Talent limits are copied on every call. The recovery-item counts start from the talent's
        // current maximum, so a reset save gets a full stock of recovery items.
        playerSaveFileData = new PlayerSaveFileDataClass();
        playerSaveFileData.PlayerTalentSaveFileData = new PlayerTalentSaveFileDataClass
        {
            MaxRecoveryHPItemCount = PlayerData.MaxRecoveryHPItemCount,
            MaxAdditionalAttributeCount = PlayerData.MaxAdditionalAttributeCount,
            DeathKeepMoneyCount = PlayerData.DeathKeepMoneyCount,
            StartAdditionalWeaponCount = PlayerData.StartAdditionalWeaponCount,
            StartAdditionalItemCount = PlayerData.StartAdditionalItemCount,
            TakeAdditionalWeaponCount = PlayerData.TakeAdditionalWeaponCount
        };
        playerSaveFileData.CurrentMaxRecoveryHPItemCount = playerSaveFileData.PlayerTalentSaveFileData.MaxRecoveryHPItemCount.CurrentCount;
        playerSaveFileData.CurrentRecoveryHPItemCount = playerSaveFileData.CurrentMaxRecoveryHPItemCount;

        // Money and crystals drop to 0 only on a reset while the player is alive. A reset after
        // death, or any normal save, keeps the current amounts.
        playerSaveFileData.MoneyCount = isResetPlayerSaveFileData && !PlayerControl.IsDeath ? 0 : PlayerData.MoneyCount;
        playerSaveFileData.CrystalCount = isResetPlayerSaveFileData && !PlayerControl.IsDeath ? 0 : PlayerData.CrystalCount;

        //当不是重置玩家存档数据时
        if (!isResetPlayerSaveFileData)
        {
            // Position, rotation, character data, wear items, strengthen values and additional
            // attributes are saved only for a normal save. A reset leaves them at the snapshot's
            // defaults.
            playerSaveFileData.CharacterTransformPosition = PlayerTransform.position;
            playerSaveFileData.BodyQuaternion = PlayerControl.BodyDirection.rotation;
            playerSaveFileData.CharacterData = PlayerControl.CharacterData;

            if (PlayerControl.PlayerData.PlayerWearItem != null)
            {
                if (PlayerControl.PlayerData.PlayerWearItem[0] != null)
                {
                    // Slot 0 of PlayerWearItem is read as the recovery-HP item, and its live
                    // counts replace the talent-based defaults set above.
                    var recoveryHPItemController = PlayerControl.PlayerData.PlayerWearItem[0] as PlayerRecoveryHPItemController;
                    playerSaveFileData.CurrentMaxRecoveryHPItemCount = recoveryHPItemController.UseWearItemMaxCount;
                    playerSaveFileData.CurrentRecoveryHPItemCount = (int)recoveryHPItemController.UseWearItemCount;
                }

                // Each slot from 1 upward adds one list entry, so list index k describes slot k +
                // 1, and empty slots add null.
                playerSaveFileData.PlayerWearItemDataList = new System.Collections.Generic.List<PlayerWearItemSaveFileDataClass>();
                for (int i = 1; i < PlayerControl.PlayerData.PlayerWearItem.Length; i++)
                {
                    var playerWearItemController = PlayerControl.PlayerData.PlayerWearItem[i];
                    PlayerWearItemSaveFileDataClass wearItemSaveFileData = null;
                    if (playerWearItemController != null)
                    {
                        var playerWearItemData = playerWearItemController.PlayerWearItemData;
                        var originalIndexOfAttachedItem = playerWearItemController.OriginalIndexOfAttachedItem;
                        var wearItemDataListCapacity = originalIndexOfAttachedItem + 1;
                        // Slots whose item data compare equal through Equals share one entry
                        // object, which is added to the list again for each such slot. Its arrays
                        // are indexed by OriginalIndexOfAttachedItem and sized to the highest
                        // index seen plus one.
                        wearItemSaveFileData = playerSaveFileData.PlayerWearItemDataList.Find(item => item != null && item.PlayerWearItemData.Equals(playerWearItemData));
                        if (wearItemSaveFileData == null)
                        {
                            wearItemSaveFileData = new PlayerWearItemSaveFileDataClass
                            {
                                PlayerWearItemData = playerWearItemData,
                                WearItemIndex = new int[wearItemDataListCapacity],
                                RemainingStayTime = new float[wearItemDataListCapacity],
                                RemainingCDTime = new float[wearItemDataListCapacity],
                                RemainingEffectiveUsingTime = new float[wearItemDataListCapacity]
                            };
                        }
                        else
                        {
                            // When a later slot carries a larger original index, the four arrays
                            // grow together and keep their old values. Example: slots 2 and 3 with
                            // equal data and original indices 0 and 1 first create arrays of
                            // length 1 holding WearItemIndex[0] = 2. They then grow to length 2
                            // with WearItemIndex[1] = 3.
                            if (wearItemDataListCapacity > wearItemSaveFileData.WearItemIndex.Length)
                            {
                                var tempWearItemIndex = new int[wearItemDataListCapacity];
                                var tempWearItemRemainingStayTime = new float[wearItemDataListCapacity];
                                var tempWearItemRemainingCDTime = new float[wearItemDataListCapacity];
                                var tempWearItemRemainingEffectiveUsingTime = new float[wearItemDataListCapacity];
                                wearItemSaveFileData.WearItemIndex.CopyTo(tempWearItemIndex, 0);
                                wearItemSaveFileData.RemainingStayTime.CopyTo(tempWearItemRemainingStayTime, 0);
                                wearItemSaveFileData.RemainingCDTime.CopyTo(tempWearItemRemainingCDTime, 0);
                                wearItemSaveFileData.RemainingEffectiveUsingTime.CopyTo(tempWearItemRemainingEffectiveUsingTime, 0);

                                wearItemSaveFileData.WearItemIndex = tempWearItemIndex;
                                wearItemSaveFileData.RemainingStayTime = tempWearItemRemainingStayTime;
                                wearItemSaveFileData.RemainingCDTime = tempWearItemRemainingCDTime;
                                wearItemSaveFileData.RemainingEffectiveUsingTime = tempWearItemRemainingEffectiveUsingTime;
                            }
                        }
                        // Records the item's slot and its remaining stay, cooldown and
                        // effective-use times at that item's original index.
                        wearItemSaveFileData.WearItemIndex[originalIndexOfAttachedItem] = i;
                        wearItemSaveFileData.RemainingStayTime[originalIndexOfAttachedItem] = playerWearItemController.RemainingStayTime;
                        wearItemSaveFileData.RemainingCDTime[originalIndexOfAttachedItem] = playerWearItemController.RemainingCDTime;
                        wearItemSaveFileData.RemainingEffectiveUsingTime[originalIndexOfAttachedItem] = playerWearItemController.RemainingEffectiveUsingTime;
                    }
                    playerSaveFileData.PlayerWearItemDataList.Add(wearItemSaveFileData);
                }
            }

            playerSaveFileData.HPStrengthenLevel = PlayerData.HPStrengthenLevel;
            playerSaveFileData.HPStrengthenValue = PlayerData.HPStrengthenValue;
            playerSaveFileData.PowerStrengthenLevel = PlayerData.PowerStrengthenLevel;
            playerSaveFileData.PowerStrengthenValue = PlayerData.PowerStrengthenValue;

            playerSaveFileData.PlayerAdditionalAttributeData = PlayerData.PlayerAdditionalAttribute;
        }
        return playerSaveFileData;
    }

    /// <summary>
    /// 角色动画器
    /// </summary>
    public Animator CharacterAnimator => PlayerControl.CharacterAnimator;

    /// <summary>
    /// 玩家数据类
    /// </summary>
    public PlayerDataClass PlayerData => PlayerControl.PlayerData;

    /// <summary>
    /// 玩家身体方向
    /// </summary>
    public Transform BodyDirection => PlayerControl.BodyDirection;

    /// <summary>
    /// 玩家位置
    /// </summary>
    public Transform PlayerTransform => PlayerControl.transform;

    /// <summary>
    /// 设置玩家是否允许执行动作
    /// </summary>
    /// <param name="isAllowAction">是否允许执行动作</param>
    public void SetAllowAction(bool isAllowAction)
    {
        // Blocking actions also calls ResetPlayer on the controller, while allowing them only sets
        // the flag.
        PlayerControl.AllowAction = isAllowAction;
        if (!isAllowAction)
        {
            //还原动画到空闲状态，避免影响到面板展示
            PlayerControl.ResetPlayer();
        }
    }
    /// <summary>
    /// 显示隐藏玩家身上的UI列表
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void ShowHideUIList(bool isShow)
    {
        PlayerControl.ShowHideUIList(isShow);
    }
    /// <summary>
    /// 设置玩家爬梯子的位置
    /// </summary>
    /// <param name="climbPoint">爬梯子的位置点</param>
    public void SetClimbPoint(Transform climbPoint)
    {
        PlayerControl.SetClimbPoint(climbPoint);
    }

    /// <summary>
    /// 添加UI到玩家UI列表
    /// </summary>
    /// <param name="uic"></param>
    public void AddUIInList(UIController uic)
    {
        PlayerControl.AddUIInList(uic);
    }

    /// <summary>
    /// 旋转玩家的身体
    /// </summary>
    /// <param name="right">索引向量</param>
    public void RotationBodyDirection(Vector3 right)
    {
        //计算向量的点积
        var facingDot = Vector3.Dot(Vector3.right, right);
        //与玩家朝向方向向量一致时，不进行旋转角度，正好相反则进行旋转
        BodyDirection.rotation = facingDot >= 0 ? Quaternion.identity : Quaternion.Euler(0, 180, 0);
        // Only the sign of the x alignment counts. A right vector with x = -1 gives a dot of -1
        // and a 180° turn about y, while x of 0 or more keeps the identity rotation.
        // ChangeBodyRotation(false, true) is called after BodyDirection has been set.
        PlayerControl.ChangeBodyRotation(false, true);
    }

    /// <summary>
    /// 设置玩家是否允许输入事件
    /// </summary>
    public void SetAllowInputEvent(bool allowInputEvent)
    {
        PlayerControl.AllowInputEvent = allowInputEvent;
    }
    /// <summary>
    /// 玩家销毁
    /// </summary>
    public void PlayerDestroy()
    {
        // DestroyImmediate removes the object at once, and clearing the cache lets PlayerControl
        // rebuild a player on its next use. Reading PlayerControl here creates a player first if
        // none exists.
        Object.DestroyImmediate(PlayerControl.gameObject);
        _playerController = null;
    }

    /// <summary>
    /// 更新金钱数据
    /// </summary>
    public void UpdateMoneyCountData(int moneyCountData)
    {
        // These update methods check the cached field instead of PlayerControl, so they never
        // create a player. With no player, or a dead one, the change is ignored.
        if (!_playerController || _playerController.IsDeath) return;

        PlayerControl.UpdateMoneyCountData(moneyCountData);
    }
    /// <summary>
    /// 更新钻石数据
    /// </summary>
    public void UpdateCrystalCountData(int crystalCountData)
    {
        if (!_playerController || _playerController.IsDeath) return;

        PlayerControl.UpdateCrystalCountData(crystalCountData);
    }
    /// <summary>
    /// 更新玩家强化数据
    /// </summary>
    public void UpdatePlayerStrengthenData(float addHPStrengthenValue, float addPowerStrengthenValue)
    {
        if (!_playerController || _playerController.IsDeath) return;

        PlayerControl.UpdateStrengthenData(addHPStrengthenValue, addPowerStrengthenValue);
    }
    /// <summary>
    /// 更新武器背包UI
    /// </summary>
    public void UpdateWeaponBagUI()
    {
        if (!_playerController || _playerController.IsDeath) return;

        PlayerControl.UpdateWeaponBagUI();
    }
}
