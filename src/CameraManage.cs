/*
 * Wraps the CameraController found on Camera.main in a singleton manager, forwarding shake,
 * sizing, follow-target and volume calls to it. On construction it subscribes to the
 * character-hurt and HP-gain events, turning the player's HP fraction into the controller's screen
 * effects.
 */
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class CameraManage : BaseSingleManage<CameraManage>
{
    private CameraController _cameraController;
    /// <summary>
    /// Looked up lazily and cached. For a Unity object, a destroyed component compares equal to
    /// null, so the lookup runs again after the camera is replaced.
    /// </summary>
    private CameraController cameraController
    {
        get
        {
            if (_cameraController == null)
            {
                _cameraController = Camera.main.GetComponent<CameraController>();
            }
            return _cameraController;
        }
    }

    /// <summary>
    /// 摄像机位置
    /// </summary>
    public Transform CameraTransform => cameraController.transform;
    /// <summary>
    /// 摄像机跟随目标
    /// </summary>
    public Transform CameraFollowTarget => cameraController.FollowTarget;
    /// <summary>
    /// 摄像机UI特效目标
    /// </summary>
    public Camera UIEffectCamera
    {
        get
        {
            // Searched by name on every access rather than cached; it returns null when no child
            // with that name exists.
            Transform uiEffectTransform = ToolExpand.FindTransformByName(cameraController.transform, "UICamera");
            if (uiEffectTransform)
                return uiEffectTransform.GetComponent<Camera>();

            return null;
        }
    }
    /// <summary>
    /// 是否用震动中
    /// </summary>
    public bool IsShake => cameraController.IsShake;
    /// <summary>
    /// 是否在镜头内
    /// </summary>
    public bool IsInCamera => cameraController.IsInCamera;
    /// <summary>
    /// 设置镜头是否固定当前跟随时间
    /// </summary>
    public bool IsFixedLerp { get => cameraController.IsFixedMoingTime; set => cameraController.IsFixedMoingTime = value; }
    /// <summary>
    /// 不受游戏暂停而暂停效果开关
    /// </summary>
    public bool isExcludeTime { get => cameraController.isExcludeTime; set => cameraController.isExcludeTime = value; }
    /// <summary>
    /// 摄像机边界位置
    /// </summary>
    public TransformRangePosition LimitRangePosition { get => cameraController.LimitRangePosition; set => cameraController.LimitRangePosition = value; }
    /// <summary>
    /// 摄像机边界位置
    /// </summary>
    public TransformRangePosition CameraRangePosition => cameraController.CameraRangePosition;
    /// <summary>
    /// 摄像机大小
    /// </summary>
    public Vector2 CameraHalf => cameraController.CameraHalf;

    /// <summary>
    /// Subscribes once per instance. The handlers reach the controller lazily, so a main camera is
    /// only needed when an event fires.
    /// </summary>
    public CameraManage()
    {
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, PlayerBeHurtCameraEffect);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色HP增加, PlayerRecoveryHPCameraEffect);
    }

    /// <summary>
    /// 震动摄像机
    /// </summary>
    public void Shake(float ShakeDuration, Vector3 ShakeStrength)
    {
        cameraController.Shake(ShakeDuration, ShakeStrength);
    }
    /// <summary>
    /// 设置摄像机大小 
    /// </summary>
    public void DoOrthographicSize(float orthographicSize, float Duration)
    {
        cameraController.DoOrthographicSize(orthographicSize, Duration);
    }
    /// <summary>
    /// 还原摄像机大小
    /// </summary>
    public void DoResetOrthographicSize(float Duration)
    {
        cameraController.DoResetOrthographicSize(Duration);
    }
    /// <summary>
    /// 设置摄像机大小
    /// </summary>
    public void SetOrthographicSize(float orthographicSize)
    {
        cameraController.SetOrthographicSize(orthographicSize);
    }
    /// <summary>
    /// 还原摄像机大小
    /// </summary>
    public void ResetOrthographicSize()
    {
        cameraController.ResetOrthographicSize();
    }
    /// <summary>
    /// 设置跟随目标
    /// </summary>
    public void SetFollowTarget(Transform followTarget, bool isMain = false)
    {
        // Temporary targets use the fixed smoothing fraction. The main target gets the
        // distance-scaled one that catches up faster from far away.
        cameraController.IsFixedMoingTime = !isMain;
        cameraController.SetFollowTarget(followTarget, isMain);
    }
    /// <summary>
    /// 重置跟随目标
    /// </summary>
    public void ResetFollowTarget()
    {
        // Going back to the main target restores distance-scaled smoothing.
        cameraController.IsFixedMoingTime = false;
        cameraController.ResetFollowTarget();
    }

    /// <summary>
    /// 角色受伤摄像机特效处理
    /// </summary>
    void PlayerBeHurtCameraEffect(CharacterController characterController)
    {
        // Only player characters with data drive screen effects; other characters' hurt events are
        // ignored.
        if (!characterController || characterController is not PlayerController || characterController.CharacterData == null)
            return;

        // The HP fraction decides the effect: 0.25 or below starts the pulsing critical vignette,
        // and lower values strengthen the hurt vignette.
        float percentage = characterController.CharacterData.HP / characterController.CharacterData.MaxHP;
        cameraController.PlayerBeHurtCameraEffect(percentage);
    }
    /// <summary>
    /// 角色重伤摄像机特效处理
    /// </summary>
    public void PlayerSeriouslyInjuredCameraEffect(CharacterController characterController)
    {
        // Not subscribed to any event here; callers use it directly to start the critical effect
        // without a hurt flash.
        if (!characterController || characterController is not PlayerController || characterController.CharacterData == null)
            return;

        float percentage = characterController.CharacterData.HP / characterController.CharacterData.MaxHP;
        cameraController.PlayerSeriouslyInjuredCameraEffect(percentage);
    }
    /// <summary>
    /// 角色HP恢复摄像机特效处理
    /// </summary>
    void PlayerRecoveryHPCameraEffect(CharacterController characterController)
    {
        if (!characterController || characterController is not PlayerController || characterController.CharacterData == null)
            return;

        // Above 0.25 the controller also clears the critical effect before playing the heal tint.
        float percentage = characterController.CharacterData.HP / characterController.CharacterData.MaxHP;
        cameraController.PlayerRecoveryHPCameraEffect(percentage);
    }

    public void RemoveSeriouslyInjuredVolume()
    {
        cameraController.RemoveSeriouslyInjuredVolume();
    }

    public void AddCameraVolume(string volumeProfilePath, UnityAction<Volume, VolumeProfile> callBack)
    {
        // The callback receives a Volume with only its profile set, so priority and weight are
        // left for the caller to set.
        cameraController.AddCameraVolume(volumeProfilePath, callBack);
    }
}
