/*
 * Runs a boss encounter that the player starts by pressing the interact key or, when key input is
 * off, by touching the collider. The key-down handler locks player and boss control, saves
 * progress, turns the player toward the trigger and can step them forward, then hands off to
 * StartBossFight. StartBossFight chains callbacks: portrait panel, mask fade, camera on the boss,
 * debut animation, then a wait until the boss reports it has started. ResetInteractive then gives
 * control back and deactivates this object. The exit interactable spawned at the start and the
 * music source it receives are kept for the boss-death methods.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

public class BossFightInteractiveController : MonoBehaviour, IInteractiveItemController
{
    /// <summary>
    /// 需要获取按键交互
    /// </summary>
    public bool NeedGetKey { get { return IsNeedGetKey; } }
    /// <summary>
    /// 是否需要获取按键交互
    /// </summary>
    public bool IsNeedGetKey = true;

    /// <summary>
    /// 是否已经交互了
    /// </summary>
    public bool IsInteractiveing { get; set; }

    /// <summary>
    /// 允许交互
    /// </summary>
    public bool AllowInteractive { get; private set; } = true;

    /// <summary>
    /// 需要让附加在上面的交互显示（如果能获取到附加物体Transform则返回附加物体的Transform位置，如果为null则返回Vector3.negativeInfnity）
    /// </summary>
    public Transform AttachedTransform { get { return (this ? transform : null); } }

    /// <summary>
    /// 挑战的Boss
    /// </summary>
    public EnemyBossController BossController;

    /// <summary>
    /// 挑战BossFight要变化摄像机OrthographicSize大小
    /// </summary>
    public float CameraOrthographicSize;

    /// <summary>
    /// 进入BossFight要移动的距离（为负值或为0则不进行移动）
    /// </summary>
    public float MoveDistance;

    /// <summary>
    /// BossFight的立绘
    /// </summary>
    public Sprite BossFightPortraitSprite;

    /// <summary>
    /// 加载BossFight背景音乐的场景（为空则不进行加载）
    /// </summary>
    public GameSceneEnum LoadBackGroundMusicScene;

    /// <summary>
    /// 加载游戏场景交互物体Prefab的Path
    /// </summary>
    public string LoadGameScenePrefabPath = string.Empty;

    /// <summary>
    /// 所有的子交互物品
    /// </summary>
    private List<IInteractiveItemController> childInteractiveItemList;

    /// <summary>
    /// 交互物体的碰撞体
    /// </summary>
    private Collider interactiveItemCollider;

    /// <summary>
    /// BossFight背景音乐的AudioSource
    /// </summary>
    private AudioSource bossFightBackGroundMusicAudioSource;

    /// <summary>
    /// 加载游戏场景的交互物体脚本
    /// </summary>
    private LoadGameSceneInteractiveController loadGameSceneInteractiveController;

    /// <summary>
    /// 按键交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // The sequence can start only once: a repeat press while IsInteractiveing is true, a
        // blocked interaction, or an unset or destroyed boss all stop it here.
        if (!AllowInteractive || IsInteractiveing || !BossController) { return; }

        // The flag is set before anything else, so a call that arrives during the long callback
        // chain below hits the guard above. It also hides the prompt through ShowInteractiveUI.
        IsInteractiveing = true;
        ShowInteractiveUI(false);
        //播放交互音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.UI音效, gameObject, "UI/BossFightInteractive", (audioSource) =>
        {
            if (!audioSource) { return; }
            audioSource.Play();
        }, true);

        //初始化Boss的角色控制器
        if (!BaseSingleManage<EnemyManage>.IsExistInstance) { BossController.InitCharacterController(null); }
        //禁用角色控制
        BaseSingleManage<PlayerManage>.Instance.SetAllowAction(false);
        //禁用角色交互
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        //隐藏玩家角色身上的UI
        BaseSingleManage<PlayerManage>.Instance.ShowHideUIList(false);
        //保存游戏进度并禁用游戏进度保存
        if (BaseSingleManage<GameManage>.IsExistInstance) { BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true, false, null); BaseSingleManage<GameManage>.Instance.SetAllowExitSaveGame(false); }
        //禁用Boss的角色控制
        BossController.AllowAction = false;

        //停止移动
        playerController.rb.velocity = Vector3.zero;
        //因为要改变角色朝向，用重置角色方法以防影响进行中的动作
        playerController.ResetPlayer();
        //角色应当面对的朝向
        Vector3 shouldFaceTowardsDir = (new Vector3(transform.position.x, playerController.transform.position.y) - playerController.transform.position).normalized;
        //为角色旋转身体朝向
        BaseSingleManage<PlayerManage>.Instance.RotationBodyDirection(shouldFaceTowardsDir);

        //交互物体的碰撞体
        interactiveItemCollider = GetComponent<Collider>();
        // The trigger collider is turned off so collision events cannot start the fight again
        // while the sequence runs.
        if (interactiveItemCollider) { interactiveItemCollider.enabled = false; }

        //获取子物体携带的所有交互物体
        childInteractiveItemList = ToolExpand.GetAllComponents<IInteractiveItemController>(transform);
        // This controller is skipped in the loop, so forwarding needs more than one entry; every
        // other interactable gets the same key-down call with the same player.
        if (childInteractiveItemList != null && childInteractiveItemList.Count > 1)
        {
            foreach (IInteractiveItemController childInteractiveItem in childInteractiveItemList)
            {
                if (childInteractiveItem == this) { continue; }

                childInteractiveItem.InteractiveGetKeyDown(playerController);
            }
        }

        //移动角色进入Boss区域
        if (MoveDistance > 0)
        {
            // The step is along x only, in the facing direction. With the boss to the right the
            // direction is (1,0,0), CeilToInt gives 1, and the player moves +MoveDistance; to the
            // left it gives -1. The velocity is cleared again after the teleport.
            playerController.transform.position += Mathf.CeilToInt(shouldFaceTowardsDir.x) * Vector3.right * MoveDistance;
            playerController.rb.velocity = Vector3.zero;
        }

        //开始BossFight流程
        StartBossFight();
    }

    /// <summary>
    /// 开始BossFight流程
    /// </summary>
    private void StartBossFight()
    {
        // The debut time is the portrait display length passed to the panel below.
        float debutTime = 1.5f;
        //停用场景主背景摄像机的音频播放
        BaseSingleManage<SoundManage>.Instance.SetMainCameraAudioSourceMute(true);

        //定义UI_BossFightPortraitPanel脚本
        UI_BossFightPortraitPanelController bossFightPortraitPanel = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UI_BossFightPortraitPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_BossFightPortraitPanel", true, CanvasUILayerEnum.顶层, null, false);
        // If the portrait panel cannot be shown, the method stops here and none of the later steps
        // run, including ResetInteractive.
        if (!bossFightPortraitPanel) { return; }
        // Putting the panel last among its siblings draws it above the rest of the canvas.
        bossFightPortraitPanel.transform.SetAsLastSibling();

        //加载游戏场景交互物体
        if (!string.IsNullOrEmpty(LoadGameScenePrefabPath))
        {
            // The Vector2 cast drops z, so a trigger at (3, 4, 7) spawns the prefab at (3, 4, 0).
            Vector3 lastPosition = (Vector2)transform.position;
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(LoadGameScenePrefabPath, lastPosition, (go) =>
            {
                if (!go) { return; }

                loadGameSceneInteractiveController = ToolExpand.GetChildComponent<LoadGameSceneInteractiveController>(go.transform);
                // The spawned exit is first set up with the 空 scene.
                // BossDeathInitLoadGameSceneInteractive sets it up again later with the real
                // destination.
                if (loadGameSceneInteractiveController) { loadGameSceneInteractiveController.InitLoadGameSceneInteractive(true, GameSceneEnum.空, false); }

                go.SetActive(true);
            }, true);
        }

        //运行BossFight进场特写模块
        bossFightPortraitPanel.ShowBossFightPortraitPanel(BossFightPortraitSprite, BossController.EnemyName, debutTime, () =>
        {
            //开始黑色遮罩效果
            BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.9f, 0.9f, () =>
            {
                //停止角色移动
                if (BaseSingleManage<PlayerManage>.Instance.PlayerControl) { BaseSingleManage<PlayerManage>.Instance.PlayerControl.rb.velocity = Vector3.zero; }

                //摄像机尝试对焦Boss
                if (BossController)
                {
                    // This runs once the mask is fully shown. The camera follows the boss's
                    // BodyDirection, the debut state plays from time 0, and a countdown named
                    // BossDebut waits until BossController.IsStartBossFight is true. It then fades
                    // the mask again with ResetInteractive as its callback.
                    BaseSingleManage<CameraManage>.Instance.SetFollowTarget(BossController.BodyDirection, false);

                    //播放Boss进场动画
                    if (BossController.CharacterAnimator) { BossController.CharacterAnimator.Play("Base Layer.Debut", 0, 0); }

                    //等待Boss开始战斗
                    ToolExpand.TimeExpand.StartCountdownTiming(this, null, "BossDebut", 0, -1, null, () =>
                    {
                        //重置交互
                        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.9f, 1, ResetInteractive, true, false, "", "", 1.0f);
                    }, null, () => { return BossController.IsStartBossFight; }, null, 0, TimeEnum.deltaTime);
                }
            }, true, false, "", "", 1.0f);
        });
    }

    /// <summary>
    /// 重置交互
    /// </summary>
    private void ResetInteractive()
    {
        //重置摄像机跟随Boss
        BaseSingleManage<CameraManage>.Instance.ResetFollowTarget();
        //变化摄像机视距
        if (CameraOrthographicSize > 0) { BaseSingleManage<CameraManage>.Instance.DoOrthographicSize(CameraOrthographicSize, 0.5f); }

        //允许角色控制
        BaseSingleManage<PlayerManage>.Instance.SetAllowAction(true);
        //允许角色交互
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
        //显示玩家角色身上的UI
        BaseSingleManage<PlayerManage>.Instance.ShowHideUIList(true);
        //允许Boss的角色控制
        BossController.SetTarget(BaseSingleManage<PlayerManage>.Instance.PlayerControl);
        // The boss is given the player as its target before its actions are enabled.
        BossController.AllowAction = true;
        BossController.ShowHideUIList(true);

        //播放背景音乐
        if (LoadBackGroundMusicScene != GameSceneEnum.空 && loadGameSceneInteractiveController)
        {
            // Music needs both a scene other than 空 and a spawned exit. It plays on the exit's
            // parent object, the same object BossDeathCancelBossFightBackGroundMusic looks up
            // later.
            BaseSingleManage<SoundManage>.Instance.PlayBackGroundMusic(LoadBackGroundMusicScene, loadGameSceneInteractiveController.transform.parent.gameObject, (audioSource) =>
            {
                // The source is kept so that the boss-death method can stop it without a lookup.
                bossFightBackGroundMusicAudioSource = audioSource;
            });
        }

        //隐藏并清理自己
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Boss死亡取消BossFight背景音乐
    /// </summary>
    public void BossDeathCancelBossFightBackGroundMusic()
    {
        // If the music callback never stored a source, the method looks up the one on the exit's
        // parent object.
        if (!bossFightBackGroundMusicAudioSource && loadGameSceneInteractiveController)
        {
            bossFightBackGroundMusicAudioSource = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(loadGameSceneInteractiveController.transform.parent.gameObject);
        }

        if (bossFightBackGroundMusicAudioSource)
        {
            // The source is muted before it is stopped and then handed to SoundManage to destroy.
            bossFightBackGroundMusicAudioSource.mute = true;
            bossFightBackGroundMusicAudioSource.Stop();
            BaseSingleManage<SoundManage>.Instance.DestroyAudioSource(bossFightBackGroundMusicAudioSource);
        }
    }

    /// <summary>
    /// Boss死亡保存加载游戏场景交互的数据
    /// </summary>
    public void BossDeathSaveLoadGameSceneInteractiveDate(GameSceneEnum gameScene)
    {
        // Nothing is saved unless an exit prefab path was set and the exit instance spawned in
        // StartBossFight exists.
        if (string.IsNullOrEmpty(LoadGameScenePrefabPath) || !loadGameSceneInteractiveController) { return; }

        // The record stores the prefab path, the exit parent's position without z, and the
        // destination scene. The record is written only when a RandomMapManage instance exists.
        if (BaseSingleManage<RandomMapManage>.IsExistInstance) { BaseSingleManage<RandomMapManage>.Instance.SaveRandomMapLoadGameSceneTeleportData(new RandomMapLoadGameSceneTeleportDataClass() { LoadGameSceneInteractiveItemPrefabPath = LoadGameScenePrefabPath, PointPosition = (Vector2)loadGameSceneInteractiveController.transform.parent.position, LoadGameScene = gameScene }); }
    }

    /// <summary>
    /// Boss死亡初始化加载游戏场景交互
    /// </summary>
    public void BossDeathInitLoadGameSceneInteractive(GameSceneEnum gameScene)
    {
        // This uses the same guard as the save method. Saving runs before the exit is set up again
        // with the real scene and true.
        if (string.IsNullOrEmpty(LoadGameScenePrefabPath) || !loadGameSceneInteractiveController) { return; }

        //保存随机地图加载游戏场景传送数据
        BossDeathSaveLoadGameSceneInteractiveDate(gameScene);
        //初始化加载游戏场景交互物体
        loadGameSceneInteractiveController.InitLoadGameSceneInteractive(true, gameScene, true);
    }

    /// <summary>
    /// 长按持续交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }

    /// <summary>
    /// 松开按键交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {

    }

    /// <summary>
    /// 显示交互UI（无论参数为何值都应当保证：如果BaseSingleManage<UIManage>.IsExistInstance或BaseSingleManage<UIManage>.Instance.CanvasInteractiveNoticePerfab为空，则直接return）
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void ShowInteractiveUI(bool isShow)
    {
        // The prompt shows only when asked and when interaction is allowed, not in progress,
        // key-driven, and the object still exists. A destroyed object passes negativeInfinity as
        // its position.
        ToolExpand.ShowInteractiveUI(isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "进入Boss区域");
    }

    /// <summary>
    /// 碰撞体的碰撞事件（如果可以进行交互，则使其进行交互，而解决需要一定时间才能进行交互的BUG）
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // Touching starts the fight only when key input is off; key-driven setups rely on
        // OnCollisionStay and the key press instead.
        if (NeedGetKey) { return; }

        PlayerController playerController = collision.transform.GetComponent<PlayerController>();
        if (!playerController) { return; }

        InteractiveGetKeyDown(playerController);
    }

    /// <summary>
    /// 碰撞体的碰撞停留事件（检测到Player碰撞则刷新交互）
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
        // Each physics step this recomputes AllowInteractive while the player touches the trigger
        // and no fight is running.
        if (!NeedGetKey) { return; }

        //碰撞到玩家，获取key可重新交互
        if (collision.transform.CompareTag("Player") && !IsInteractiveing)
        {
            PlayerController playerController = collision.transform.GetComponent<PlayerController>();
            // Interaction is allowed only while the player is in the 待机 or 行走 state; any other
            // state, such as a dodge, sets it to false until the player settles again.
            if (playerController && playerController.CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走))
            {
                AllowInteractive = true;
                return;
            }

            AllowInteractive = false;
        }
    }
}
