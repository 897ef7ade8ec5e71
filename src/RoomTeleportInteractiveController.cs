/*
 * A map-room teleporter that activates the first time a Player-tagged collider on the Player layer
 * comes within 20 units. On activation it registers its position with RandomMapManage and starts a
 * bobbing sprite tween and a growing mask. Once active, a key press opens the map panel with this
 * transform if RandomMapManage allows teleport interaction, and otherwise shows a red tip.
 * SetIsActiveTeleport activates it from outside without registering the position.
 */
using DG.Tweening;
using static ToolExpand;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomTeleportInteractiveController : MonoBehaviour, IInteractiveItemController
{
    /// <summary>
    /// Starting as true hides the prompt until activation. After that, FixedUpdate sets it false
    /// every physics step, so a press marks it busy for at most one step.
    /// </summary>
    public bool IsInteractiveing { get; set; } = true;
    public bool AllowInteractive { get; private set; } = true;

    public bool NeedGetKey { get; } = true;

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

    private Transform sceneSprites;
    private Transform sceneSpriteActiveMask;

    private bool isActiveTeleport;

    private void Start()
    {
        sceneSprites = ToolExpand.FindTransformByName(transform, "SceneSprites");
        sceneSpriteActiveMask = ToolExpand.FindTransformByName(transform, "SceneSpriteActiveMask");

        if (!sceneSprites)
        {
            return;
        }

        // When SetIsActiveTeleport ran before Start, its tweens were skipped because these
        // transforms were not found yet. Here the bob starts and the mask is set straight to scale
        // 25.
        if (isActiveTeleport)
        {
            sceneSprites.DOLocalMoveY(sceneSprites.localPosition.y + 0.5f, 2.5f).SetLoops(-1, LoopType.Yoyo);
        }

        if (sceneSpriteActiveMask)
        {
            sceneSpriteActiveMask.localScale = isActiveTeleport ? Vector3.one * 25 : Vector3.zero;
        }

        // Only the SceneSprites child named after the active scene plus Sprite is enabled; for
        // example, a scene called Forest enables ForestSprite.
        string nowSceneName = SceneManager.GetActiveScene().name;
        //处理地图材质的显示与隐藏
        Transform nowSceneSprite = ToolExpand.FindTransformByName(sceneSprites, nowSceneName + "Sprite");
        if (nowSceneSprite)
        {
            nowSceneSprite.gameObject.SetActive(true);
        }
    }

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (!isActiveTeleport)
        {
            return;
        }

        if (!BaseSingleManage<RandomMapManage>.Instance.IsAllowTeleportInteractive)
        {
            ShowTipsTextUI(transform.position + Vector3.up * 3, "暂无可用传送点", Color.red);
            return;
        }

        if (IsInteractiveing)
        {
            return;
        }

        IsInteractiveing = true;
        ShowInteractiveUI(false);
        BaseSingleManage<GameManage>.Instance.ShowMapPanel(true, true, transform);
    }

    private void FixedUpdate()
    {
        {
            //处理传送门是否激活
            if (isActiveTeleport)
            {
                IsInteractiveing = false;
                return;
            }

            // Until activation, an overlap sphere runs every physics step. The first matching
            // collider activates the teleporter and stops the loop.
            Collider[] colliders = Physics.OverlapSphere(transform.position, 20, LayerMask.GetMask("Player"));
            foreach (Collider collider in colliders)
            {
                if (collider.transform.tag == "Player")
                {
                    isActiveTeleport = true;
                    BaseSingleManage<RandomMapManage>.Instance.AddAllowTeleportPointDictionaryItem(transform.position);
                    if (sceneSprites)
                    {
                        sceneSprites.DOLocalMoveY(sceneSprites.localPosition.y + 0.5f, 2.5f).SetLoops(-1, LoopType.Yoyo);
                    }

                    if (sceneSpriteActiveMask)
                    {
                        sceneSpriteActiveMask.DOScale(25, 3.5f);
                    }
                    break;
                }
            }
        }
    }

    public void InteractiveGetKey(PlayerController playerController)
    {
    }

    public void InteractiveGetKeyUp(PlayerController playerController)
    {
    }

    public void ShowInteractiveUI(bool isShow)
    {
        // The prompt is also hidden while RandomMapManage disallows teleport interaction.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform && BaseSingleManage<RandomMapManage>.Instance.IsAllowTeleportInteractive : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "传送");
    }

    /// <summary>
    /// Gives the same visuals as proximity activation, but does not call
    /// AddAllowTeleportPointDictionaryItem.
    /// </summary>
    public void SetIsActiveTeleport()
    {
        isActiveTeleport = true;

        if (sceneSprites)
        {
            sceneSprites.DOLocalMoveY(sceneSprites.localPosition.y + 0.5f, 2.5f).SetLoops(-1, LoopType.Yoyo);
        }

        if (sceneSpriteActiveMask)
        {
            sceneSpriteActiveMask.DOScale(25, 3.5f);
        }
    }
}
