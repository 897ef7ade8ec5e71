/*
 * Plays the game's ending once the player triggers it. Start looks for an enemy-tagged boss
 * nearby. Update shows a guide panel while the boss is dead and hidden, or was never found, and
 * the player stands far enough to the left. A key press locks the player and fades in a
 * full-screen mask. Behind the mask it spawns a chain of effects, each one registering delayed
 * actions under integer keys through SetEventActionDictionary: a teleport effect, then the NPC and
 * the ending effect, then a meteor. The last of these actions runs EndGame, which saves the game
 * and shows the end panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 终结动画交互控制器
/// </summary>
public class EndgameAnimationInteractiveController : MonoBehaviour, ToolExpand.IInteractiveItemController
{
    /// <summary>
    /// 允许交互
    /// </summary>
    public bool AllowInteractive { get; private set; } = true;
    /// <summary>
    /// 交互物附加的transform
    /// </summary>
    public Transform AttachedTransform
    {
        get
        {
            // `!this` uses Unity's destroyed-object check, so callers get null instead of a dead
            // transform once this component is destroyed.
            if (!this)
                return null;
            return transform;
        }
    }
    /// <summary>
    /// 需要获取钥匙
    /// </summary>
    public bool NeedGetKey { get; private set; } = true;
    /// <summary>
    /// 正在交互
    /// </summary>
    public bool IsInteractiveing { get; set; }

    /// <summary>
    /// Set only in Start. It stays null if no enemy-tagged collider is found, and Update treats
    /// that the same as a dead boss.
    /// </summary>
    private EnemyBossController AFinalBossController;

    /// <summary>
    /// 获取交互物钥匙
    /// </summary>
    /// <param name="playerController">玩家控制器</param>
    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }
    /// <summary>
    /// 查找最终Boss
    /// </summary>
    private void Start()
    {
        if (!AFinalBossController)
        {
            // Casting to Vector2 drops z, so the 1000-unit sphere is centred on this object's x
            // and y at z = 0 and only hits the EnemyLayer.
            Collider[] boss = Physics.OverlapSphere((Vector2)transform.position, 1000f, LayerMask.GetMask("EnemyLayer"));
            if (boss != null && boss.Length > 0)
            {
                // Each match overwrites the field, so the last Enemy-tagged collider in the array
                // decides the result, whatever its lookup returns.
                foreach (Collider colider in boss)
                {
                    if (colider.transform.CompareTag("Enemy"))
                    {
                        AFinalBossController = colider.transform.GetChildComponent<EnemyBossController>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新终结引导面板的显示
    /// </summary>
    private void Update()
    {
        // Defaults to hidden, so the panel is hidden whenever the boss is alive or no player
        // exists.
        bool isShow = false;
        // Boss存在时需死亡且隐藏后才显示引导
        if (!AFinalBossController || (AFinalBossController.IsDeath && !AFinalBossController.gameObject.activeSelf))
        {
            if (BaseSingleManage<PlayerManage>.IsExistInstance && BaseSingleManage<PlayerManage>.Instance.PlayerControl)
            {
                // This object must be more than 25 units to the right of the player. For example,
                // at x = 100 a player at x = 70 gives 30 and the panel shows; a player at x = 80
                // gives 20 and it hides. InteractiveGetKeyDown turns off AllowAction and
                // AllowInputEvent, so the panel also hides once the sequence starts.
                isShow = (transform.position.x - BaseSingleManage<PlayerManage>.Instance.PlayerControl.transform.position.x > 25f && BaseSingleManage<PlayerManage>.Instance.PlayerControl.AllowAction && BaseSingleManage<PlayerManage>.Instance.PlayerControl.AllowInputEvent);
            }
        }
        // Runs every frame with the current flag, so this one call both shows and hides the panel.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UIController>(transform, "Prefabs/UI/UI_EndGameGuidePanel", isShow, CanvasUILayerEnum.顶层, null, null, false);
    }
    /// <summary>
    /// 按键按下交互效果
    /// </summary>
    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // Nothing in this class clears IsInteractiveing, so the sequence runs at most once per
        // instance unless other code resets the flag.
        if (IsInteractiveing || !AllowInteractive)
            return;
        IsInteractiveing = true;
        // Input is locked and velocity zeroed before the mask appears, so the player cannot move
        // during the cutscene.
        BaseSingleManage<PlayerManage>.Instance.SetAllowAction(false);
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
        BaseSingleManage<PlayerManage>.Instance.PlayerControl.rb.velocity = Vector3.zero;
        // 移除重伤效果，恢复色彩
        BaseSingleManage<CameraManage>.Instance.RemoveSeriouslyInjuredVolume();
        // 设置主音效播放器静音
        BaseSingleManage<SoundManage>.Instance.SetMainCameraAudioSourceMute(true);
        // 全屏显示遮罩
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 0.95f, () =>
        {
            // Everything in the sequence spawns 2.5 units to the right of this object.
            Vector3 createPosition = transform.position + (2.5f * Vector3.right);
            //射线检测位置是否为NPC站立点
            RaycastHit hit;
            // The ray starts 10 units above the spawn point with z dropped and casts 100 units
            // down on SceneObjectLayer. Only ground-tagged hits move the point down to the floor;
            // any other hit, or none, keeps this object's own height.
            if (Physics.Raycast(new Ray((Vector2)(createPosition + 10f * Vector3.up), Vector3.down), out hit, 100f, LayerMask.GetMask("SceneObjectLayer")) && hit.transform)
            {
                if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround") || hit.transform.CompareTag("GroundSlope"))
                {
                    createPosition.y = hit.point.y;
                }
            }
            // 创建环境音效
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, createPosition, "Environment/EndGameAnimation", null, (AudioSource audioSource) =>
             {
                 if (!audioSource)
                     return;
                 audioSource.Play();
                 // 创建的音效不摧毁
                 EffectController effectController = audioSource.transform.GetChildComponent<EffectController>();
                 if (effectController)
                 {
                     effectController.SetAllowExistTime(-1);
                 }
             });
            // 加载路径
            string loadResourcesPrefabsPath = "Prefabs/SceneEffect/EndGame/";
            // Each later stage is created from inside the callback of the one before, so the NPC,
            // the ending effect and the meteor appear only after their parent effect exists and
            // reaches its key.
            string effectPrefabPath = loadResourcesPrefabsPath + "Effect_TeleportEndGameAnimationNPC";
            ToolExpand.CreateEffect(effectPrefabPath, null, createPosition, Quaternion.identity, (ec_TeleportEndGameAnimationNPC) =>
            {
                EffectController effectController_TeleportEndGameAnimationNPC = ec_TeleportEndGameAnimationNPC;
                Dictionary<int, UnityAction> actionDictionary = new Dictionary<int, UnityAction>
                {
                    {
                        10, () =>
                        {
                            // effectPrefabPath is one captured variable shared by every nested
                            // lambda. Each stage sets it again just before its own CreateEffect
                            // call.
                            effectPrefabPath = loadResourcesPrefabsPath + "Effect_EndGameAnimationNPC";
                            // 创建终结动画NPC
                            ToolExpand.CreateEffect(effectPrefabPath, null, createPosition, Quaternion.identity, (ec_EndGameAnimationNPC) =>
                            {
                                // 创建镜头跟随点
                                GameObject cameraFollowPoint = new GameObject();
                                // The camera follows a new, unparented point 9 units above the NPC
                                // instead of the player, and that point stays where the NPC first
                                // appeared.
                                cameraFollowPoint.transform.position = ec_EndGameAnimationNPC.transform.position + Vector3.up * 9f;
                                BaseSingleManage<CameraManage>.Instance.SetFollowTarget(cameraFollowPoint.transform, false);
                                // 终结动画NPC不摧毁
                                ec_EndGameAnimationNPC.SetAllowExistTime(-1);
                                // 播放终结动画
                                Animator npcAnimator = ec_EndGameAnimationNPC.transform.GetChildComponent<Animator>();
                                if (npcAnimator)
                                {
                                    // Plays the state on layer 0 from normalized time 0, so the
                                    // animation always starts at its beginning.
                                    npcAnimator.Play("Base Layer.EndGameAnimation", 0, 0f);
                                }

                                effectPrefabPath = loadResourcesPrefabsPath + "Effect_EndGame";
                                // 创建终结特效
                                ToolExpand.CreateEffect(effectPrefabPath, null, createPosition, Quaternion.identity, (ec_EndGame) =>
                                {
                                    ec_EndGame.SetAllowExistTime(-1);
                                    EffectController effectController_EndGame = ec_EndGame;
                                    // Key 475 launches the meteor and key 875 ends the game, both
                                    // registered on the ending effect.
                                    Dictionary<int, UnityAction> endGameActionDictionary = new Dictionary<int, UnityAction>()
                                    {
                                        {
                                            475, () =>
                                            {
                                                Transform scepterTopPoint = ec_EndGameAnimationNPC.transform.FindTransformByName("ScepterTopPoint");
                                                // Uses the NPC's scepter tip if the NPC has one,
                                                // otherwise the shared spawn point.
                                                Vector3 meteoritePosition = scepterTopPoint ? scepterTopPoint.position : createPosition;
                                                // Turning 90° about z makes transform.right point
                                                // straight up, so the force at the next step first
                                                // sends the meteor upward.
                                                Quaternion meteoriteRotation = Quaternion.AngleAxis(90, Vector3.forward);
                                                effectPrefabPath = loadResourcesPrefabsPath + "Effect_EndGameBullet";
                                                // 创建终结陨石
                                                ToolExpand.CreateEffect(effectPrefabPath, null, meteoritePosition, meteoriteRotation, (ec_EndGameBullet) =>
                                                {
                                                    ec_EndGameBullet.AddForce(ec_EndGameBullet.transform.right * 75f);
                                                    Dictionary<int, UnityAction> meteoriteActionDictionary = new Dictionary<int, UnityAction>()
                                                    {
                                                        {
                                                            75, () =>
                                                            {
                                                                ec_EndGameBullet.rb.velocity = Vector3.zero;
                                                                // The meteor stops and jumps to 5 units left of and
                                                                // 5 units above the top-left corner of the camera
                                                                // range.
                                                                ec_EndGameBullet.transform.position = new Vector3(BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y) + new Vector3(-1f, 1f) * 5f;
                                                                // At −26.5° about z, transform.right is about (0.89,
                                                                // −0.45), so the second push drives the meteor down
                                                                // and to the right, across the view from that
                                                                // corner.
                                                                ec_EndGameBullet.transform.rotation = Quaternion.AngleAxis(-26.5f, Vector3.forward);
                                                                ec_EndGameBullet.AddForce(ec_EndGameBullet.transform.right * 75f);
                                                            }
                                                        }
                                                    };
                                                    // 终结陨石延时特效播放
                                                    ec_EndGameBullet.SetEventActionDictionary(meteoriteActionDictionary);
                                                }, false, true, null, true, true);
                                            }
                                        },
                                        {
                                            875, () =>
                                            {
                                                EndGame();
                                            }
                                        }
                                    };
                                    // 终结动画延时特效播放
                                    effectController_EndGame.SetEventActionDictionary(endGameActionDictionary);
                                }, false, true, null, true, true);
                            }, false, true, null, true, true);
                        }
                    }
                };
                // 传送效果延时终结动画NPC创建
                effectController_TeleportEndGameAnimationNPC.SetEventActionDictionary(actionDictionary);
            }, false, true, null, true, true);
        }, true, false, string.Empty, string.Empty, 10f);

    }
    /// <summary>
    /// 按键抬起交互效果
    /// </summary>
    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {

    }
    /// <summary>
    /// 默认设定的显示交互UI方法
    /// </summary>
    public void ShowInteractiveUI(bool isShow)
    {
        // 交互效果的调用
        ToolExpand.ShowInteractiveUI(isShow ? (AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform) : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "终结陨石");
    }
    /// <summary>
    /// 触碰持续期间
    /// </summary>
    /// <param name="other">碰撞者</param>
    protected virtual void OnTriggerStay(Collider other)
    {
        // Updates only while no interaction is running, so AllowInteractive keeps its last value
        // during the sequence.
        if (other.transform.tag == "Player" && !IsInteractiveing)
        {
            PlayerController playerController = other.transform.GetComponent<PlayerController>();
            // Allowed only while the player is idle or walking. A missing PlayerController also
            // counts as not allowed.
            AllowInteractive = (playerController && playerController.CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走));
        }
    }
    /// <summary>
    /// The save runs in a fixed order. The loop count is saved first, then crystal and money are
    /// read from the live player data before the full save. The file is then reloaded, those two
    /// counts are written into it, and it is saved again, so the final file carries the counts held
    /// when EndGame began.
    /// </summary>
    private void EndGame()
    {
        // 计算循环次数
        BaseSingleManage<FileManage>.Instance.SaveCurrentSaveGameDataFilePlayLoopCountData();
        // 临时存储金钱和水晶数
        int crystalCount = BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount;
        // Read before the save, so later steps cannot change the values written back below.
        int moneyCount = BaseSingleManage<PlayerManage>.Instance.PlayerData.MoneyCount;
        // 保存存档
        BaseSingleManage<FileManage>.Instance.SaveGameDataFile(false, true, null);
        // 获取存档文件内容
        GameFileDataClass gameFileData = BaseSingleManage<FileManage>.Instance.LoadGameDataFile();
        // If loading fails, the second save is skipped and the file keeps whatever the first save
        // wrote.
        if (gameFileData != null && gameFileData.PlayerSaveFileData != null)
        {
            // 赋值金钱和水晶数
            gameFileData.PlayerSaveFileData.CrystalCount = crystalCount;
            gameFileData.PlayerSaveFileData.MoneyCount = moneyCount;
            // Saved with the reloaded data object; the flag pair is the reverse of the first save.
            BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true, false, gameFileData);
        }
        // 禁用自动保存存档
        BaseSingleManage<GameManage>.Instance.SetAllowExitSaveGame(false);
        // 过渡面板显示时间1秒
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1f, 1f, null, true, false, "", "", 1f);
        // 显示游戏通关界面
        BaseSingleManage<GameManage>.Instance.ShowGameEndPanel();
    }
}
