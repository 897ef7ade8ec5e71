/*
 * A portal that loads a game scene when the interact key is pressed. While the player stays in the
 * trigger, AllowInteractive follows the player's animation status. A key press calls Interactive,
 * which sets IsInteractiveing, hides the prompt and loads the target. With NeedTransferStation
 * set, it records the target in GameManage.NextGameScene and loads TransferStationScene; otherwise
 * it loads the target directly. Update finds the label lazily and shows the door effect and label
 * text for the configured scene. InitLoadGameSceneInteractive reconfigures the portal at runtime
 * and may disable it or drop the right edge marker of the parent camera area.
 */
using static ToolExpand;
using UnityEngine;

public class LoadGameSceneInteractiveController : MonoBehaviour, IInteractiveItemController
{
    public bool NeedTransferStation = true;
    public GameSceneEnum GameScene;
    public bool AllowInteractive { get; protected set; } = true;
    private float interactiveGetKeyTime = 1;

    public bool NeedGetKey { get { return true; } }

    public bool IsInteractiveing { get; set; }
    private float interactiveGetingKeyTime;
    private bool isInteractiveGetingKey;

    public Transform AttachedTransform
    {
        get
        {
            // !this is Unity's destroyed-object check, so a destroyed component reports null
            // instead of throwing when its transform is read.
            if (!this)
            {
                return null;
            }
            return transform;
        }
    }

    private UI_InteractiveTextController interactiveUIController;

    private TextMesh textMesh;

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (!AllowInteractive)
        {
            return;
        }

        Interactive(playerController);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            PlayerController playerController = other.transform.GetComponent<PlayerController>();
            if (!playerController)
            {
                return;
            }

            // AllowInteractive is recomputed every physics step unless isInteractiveGetingKey is
            // set. Any status other than 待机 or 行走 makes the key press do nothing.
            if (!isInteractiveGetingKey)
            {
                AllowInteractive = ToolExpand.IsInEnumParams(playerController.CurrentAnimationStatus, CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            PlayerController playerController = other.transform.GetComponent<PlayerController>();
            // Leaving the trigger goes through the key-up path, which clears
            // isInteractiveGetingKey. AllowInteractive keeps its last value.
            InteractiveGetKeyUp(playerController);
        }
    }

    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
        isInteractiveGetingKey = false;
    }

    private void Interactive(PlayerController playerController)
    {
        // An empty target returns before the busy flag is set, so the portal stays usable.
        if(GameScene == GameSceneEnum.空)
        {
            return;
        }

        if (IsInteractiveing)
        {
            return;
        }

        // This class never clears the flag, so each portal starts at most one load on its own.
        IsInteractiveing = true;

        ShowInteractiveUI(false);

        if (NeedTransferStation)
        {
            // The chosen scene is recorded on GameManage, and the load goes to
            // TransferStationScene instead of the target.
            BaseSingleManage<GameManage>.Instance.NextGameScene = GameScene;
            BaseSingleManage<GameManage>.Instance.LoadGameScene(BaseSingleManage<GameManage>.Instance.TransferStationScene, false, null);

            return;
        }

        if (GameScene != GameSceneEnum.空)
        {
            BaseSingleManage<GameManage>.Instance.LoadGameScene(ConversionGameSceneEnumName(GameScene), false, null);
        }
    }

    public void ShowInteractiveUI(bool isShow)
    {
        // The prompt shows only when asked and when the portal is allowed, not yet used and not
        // destroyed. The callback keeps the UI controller it is given.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "进入", (uic) =>
        {
            interactiveUIController = uic;
        });
    }

    private void Update()
    {
        // The lookup repeats every frame until a child named LoadGameSceneText with a TextMesh is
        // found.
        if (!textMesh)
        {
            Transform loadTextTransform = ToolExpand.FindTransformByName(transform, "LoadGameSceneText");
            if (loadTextTransform)
            {
                textMesh = loadTextTransform.GetComponent<TextMesh>();
            }
        }

        string name = string.Empty;
        string teleportDoorName = string.Empty;
        // A transfer-station portal always uses the 营地 label and the _TransferStation door,
        // whatever GameScene holds. A scene missing from the switch leaves both strings empty, so
        // no door effect is enabled and the label is not changed.
        if (NeedTransferStation)
        {
            name = "营地";
            teleportDoorName = "_TransferStation";
        }
        else
        {
            switch (GameScene)
            {
                case GameSceneEnum.森林:
                    teleportDoorName = "_Forest";
                    name = "森林";
                    break;
                case GameSceneEnum.城堡:
                    teleportDoorName = "_Castle";
                    name = "城堡";
                    break;
                case GameSceneEnum.峭壁:
                    teleportDoorName = "_Cliff";
                    name = "云端峭壁";
                    break;
                case GameSceneEnum.火山:
                    teleportDoorName = "_Volcanic";
                    name = "火山";
                    break;
                case GameSceneEnum.冰原:
                    teleportDoorName = "_IceField";
                    name = "冰川";
                    break;
                case GameSceneEnum.赛博:
                    teleportDoorName = "_Cyber";
                    name = "赛博高塔";
                    break;
                case GameSceneEnum.最终:
                    teleportDoorName = "_AFinalBoss";
                    name = "(陨石遗迹)角斗场";
                    break;
            }
        }

        if (!string.IsNullOrEmpty(teleportDoorName))
        {
            // The effect child's name is Effect_TeleportDoor plus the suffix, for example
            // Effect_TeleportDoor_Forest for 森林. It is only ever switched on here.
            ToolExpand.FindTransformByName(transform, "Effect_TeleportDoor" + teleportDoorName)?.gameObject.SetActive(true);
        }

        if (textMesh && !string.IsNullOrEmpty(name))
        {
            textMesh.text = BaseSingleManage<LanguageManage>.Instance.Translate(name);
            // The label is shown only for direct portals and hidden for transfer-station ones. Its
            // text is translated again every frame.
            textMesh.gameObject.SetActive(!NeedTransferStation);
        }
    }

    public void InitLoadGameSceneInteractive(bool NeedTransferStation, GameSceneEnum GameScene, bool isShowItem = true)
    {
        this.NeedTransferStation = NeedTransferStation;
        this.GameScene = GameScene;

        // 结局动画 skips the hide and item steps. It deactivates the parent area's RangeRight marker
        // and recomputes that area's limits, so its right edge becomes negative infinity.
        if (GameScene == GameSceneEnum.结局动画 && transform.parent)
        {
            LimitCameraRangeController limitCameraRangeController = ToolExpand.GetChildComponent<LimitCameraRangeController>(transform.parent);
            if(limitCameraRangeController && limitCameraRangeController.RangeRight)
            {
                limitCameraRangeController.RangeRight.gameObject.SetActive(false);
                limitCameraRangeController.ResetLimitCameraRangeController();
            }
            return;
        }

        // A direct portal to 空 or 结束游戏 is switched off entirely; a transfer-station portal with
        // the same values stays active.
        if (!NeedTransferStation && ToolExpand.IsInEnumParams(GameScene, GameSceneEnum.空, GameSceneEnum.结束游戏))
        {
            gameObject.SetActive(false);
            return;
        }

        ToolExpand.FindTransformByName(transform, "LoadGameSceneItem")?.gameObject.SetActive(isShowItem);
    }
}
