/*
 * Moves a camera each fixed step toward a follow target raised by YDistance, keeps that goal
 * inside LimitRangePosition, adds an offset from queued shakes, and drags a background by 0.9 of
 * the camera's movement from its start position. Shake requests wait in a first-in, first-out
 * queue and are taken one at a time as the remaining duration runs out. Size changes go to each
 * Camera in the list gathered from this transform. For perspective cameras the orthographic
 * half-height becomes a field of view, and the background is rescaled by the ratio of new size to
 * current size. Effects for hurt, critical HP and healing add Volume components whose profiles are
 * taken from the pool and pushed back to it.
 */
using DG.Tweening;
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using XInputDotNetPure;

public class CameraController :  ObjectController
{
    public float YDistance = 2.5f;
    public float LerpTimeX = 0.05f, LerpTimeY = 0.075f;
    /// <summary>
    /// 注视指定对象的跟随延迟速度X（单位：秒，估计时间）
    /// </summary>
    public float SmoothDampTimeX = 0.35f, SmoothDampTimeY = 0.35f;
    /// <summary>
    /// Passed as the t fraction to Mathf.SmoothStep in FixedUpdate, not used as seconds: t = 0.125
    /// eases to 0.125² × (3 − 0.25) ≈ 0.043, so each step moves about 4.3% of the remaining gap.
    /// </summary>
    public float SmoothTimeX = 0.125f, SmoothTimeY = 0.125f;
    /// <summary>
    /// 摄像机大小值
    /// </summary>
    public float OrthographicSize = 9f;
    /// <summary>
    /// 摄像机当前大小（背景按此缩放）
    /// </summary>
    private float currentOrthographicSize;
    /// <summary>
    /// 摄像机摇晃数值
    /// </summary>
    public Vector3 ShakeStrength = Vector3.zero;
    /// <summary>
    /// 是否震动中
    /// </summary>
    public bool IsShake;
    /// <summary>
    /// 震动剩余时间
    /// </summary>
    public float ShakeDuration;
    /// <summary>
    /// 是否在镜头内
    /// </summary>
    public bool IsInCamera { get; protected set; } = true;
    /// <summary>
    /// 初始位置
    /// </summary>
    private Vector3 initialPosition = Vector3.negativeInfinity;
    /// <summary>
    /// Roll位置--扩展边界范围
    /// </summary>
    public TransformRangePosition LimitRangePosition { get; set; }
    public Transform BackGround;
    public Transform FollowTarget;
    /// <summary>
    /// When false, the smoothing fraction grows with the distance to the goal, so the camera
    /// catches up faster when far behind.
    /// </summary>
    public bool IsFixedMoingTime;
    /// <summary>
    /// 摄像机边界位置--扩展边界范围
    /// </summary>
    private TransformRangePosition cameraRangePosition = null;
    /// <summary>
    /// 摄像机边界位置
    /// </summary>
    public TransformRangePosition CameraRangePosition
    {
        // Recomputed on every access into one reused instance, so callers get edges for the
        // camera's current position. A caller that keeps the returned object sees it change on the
        // next access.
        get
        {
            if (cameraRangePosition == null)
                cameraRangePosition = new TransformRangePosition();

            // Subtracting the camera's own z puts each edge point on the z = 0 plane. For example,
            // a camera at (10, 5, −10) with half size (16, 9) gives a top of (10, 14, 0).
            cameraRangePosition.RangeTop = transform.position + new Vector3(0, CameraHalf.y, -transform.position.z);
            cameraRangePosition.RangeBottom = transform.position + new Vector3(0, -CameraHalf.y, -transform.position.z);

            cameraRangePosition.RangeLeft = transform.position + new Vector3(-CameraHalf.x, 0, -transform.position.z);
            cameraRangePosition.RangeRight = transform.position + new Vector3(CameraHalf.x, 0, -transform.position.z);

            return cameraRangePosition;
        }
    }
    /// <summary>
    /// 镜头大小（正交视图下）
    /// </summary>
    public Vector2 CameraHalf
    {
        // Half height for perspective cameras is the distance to the z = 0 plane times tan(fov/2).
        // At z = −10 with a 60° field of view this gives 10 × tan 30° ≈ 5.77, and the half width
        // is that times the aspect ratio.
        get
        {
            //视场角宽度一半
            float fieldOfViewWide = mainCamera.orthographic ? mainCamera.orthographicSize : (Mathf.Abs(transform.position.z) * Mathf.Tan(mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad));

            return new Vector2(mainCamera.orthographic ? mainCamera.orthographicSize * mainCamera.aspect : fieldOfViewWide * mainCamera.aspect, fieldOfViewWide);
        }
    }

    private Camera mainCamera;
    /// <summary>
    /// 相机中的所有相机
    /// </summary>
    private List<Camera> allCameras;
    float smoothDampVelocityX = 0f, smoothDampVelocityY = 0f;
    /// <summary>
    /// 主跟随目标
    /// </summary>
    private Transform mainFollowTarget;
    /// <summary>
    /// 是否震动中
    /// </summary>
    private bool isShaking = false;
    /// <summary>
    /// 震动时的方向
    /// </summary>
    int shakingPositionDirectionX = 0, shakingPositionDirectionY = 0;
    /// <summary>
    /// 重伤屏幕遮罩
    /// </summary>
    private Volume volume_SeriouslyInjured;
    /// <summary>
    /// 震动数据
    /// </summary>
    class ShakeDataClass
    {
        public ShakeDataClass(float ShakeDuration, Vector3 ShakeStrength)
        {
            this.ShakeDuration = ShakeDuration;
            this.ShakeStrength = ShakeStrength;
        }
        public float ShakeDuration { get; set; }
        public Vector3 ShakeStrength { get; set; } = Vector3.zero;
    }
    Queue<ShakeDataClass> shakeDataQueue = new Queue<ShakeDataClass>();

    /// <summary>
    /// mainCamera and allCameras must be set before SetOrthographicSize, which returns early while
    /// allCameras is null. currentOrthographicSize is made equal first so the background's scale
    /// ratio is 1 on this first call.
    /// </summary>
    private void Start()
    {
        mainCamera = GetComponent<Camera>();
        allCameras = ToolExpand.GetAllComponents<Camera>(transform);
        currentOrthographicSize = OrthographicSize;
        SetOrthographicSize(OrthographicSize);
        //初始化跟随目标
        if (FollowTarget)
            SetFollowTarget(FollowTarget, true);

        // Captured after the initial setup and used as the origin for background parallax.
        initialPosition = transform.position;
    }

    protected override void FixedUpdate()
    {
        // A time scale of zero or below freezes background, follow and shake alike.
        if (objectTimeScale <= 0)
            return;

        //背景位置
        if (BackGround)
        {
            // Parallax: the background follows 90% of the camera's displacement from its start. A
            // camera 10 units right of its start puts the background target 9 units right.
            Vector3 targetPosition = initialPosition + (transform.position - initialPosition) * 0.9f;

            float backGroundPositionX = Mathf.Clamp(targetPosition.x, CameraRangePosition.RangeLeft.x, CameraRangePosition.RangeRight.x);
            // Y is held within the middle half of the view. CameraRangePosition.RangeBottom.y +
            // half/2 equals camera.y − half/2, so with a half height of 9 the background stays
            // within camera.y ± 4.5.
            float backGroundPositionY = Mathf.Clamp(targetPosition.y, CameraRangePosition.RangeBottom.y + CameraHalf.y / 2, CameraRangePosition.RangeTop.y - CameraHalf.y / 2);
            BackGround.position = new Vector3(backGroundPositionX, backGroundPositionY, BackGround.position.z);
        }

        //如果设置了跟随对象则跟随对象移动
        if (!FollowTarget)
            return;

        float x = FollowTarget.position.x;
        float y = FollowTarget.position.y + YDistance;
        float smoothTimeX = SmoothTimeX, smoothTimeY = SmoothTimeY;

        //固定当前移动时间，否则根据移动的距离从而改变移动时间
        if (!IsFixedMoingTime)
        {
            // A 20-unit horizontal gap gives t = 0.125 + 0.2 = 0.325, a bigger step toward the
            // target.
            smoothTimeX = SmoothTimeX + Mathf.Abs((x - transform.position.x)) * 0.01f;
            smoothTimeY = SmoothTimeY + Mathf.Abs((y - transform.position.y)) * 0.01f;
        }
        //获取震动参数
        if (!IsShake && shakeDataQueue.Count > 0)
        {
            ShakeDataClass shakeData = shakeDataQueue.Dequeue();
            if (shakeData != null)
            {
                ShakeDuration = shakeData.ShakeDuration;
                ShakeStrength = shakeData.ShakeStrength;
            }
        }
        Vector3 shakePosition = Vector3.zero;
        if (ShakeDuration > 0)
        {
            IsShake = true;
            // The direction is picked at random once per shake (zero marks none picked). Both
            // signs then flip every step, so the offset alternates sides.
            if (shakingPositionDirectionX == 0)
            {
                shakingPositionDirectionX = ToolExpand.RandomProbability(50) ? 1 : -1;
                shakingPositionDirectionY = ToolExpand.RandomProbability(50) ? 1 : -1;
            }
            // The offset is strength times a random factor below 0.01. A strength of (50, 30, 0)
            // gives at most (0.5, 0.3) per step.
            shakePosition = new Vector3(ShakeStrength.x * shakingPositionDirectionX, ShakeStrength.y * shakingPositionDirectionY) * Random.Range(0, 0.01f);
            // Scaled by Time.timeScale, so a paused game stops the countdown.
            ShakeDuration -= Time.fixedDeltaTime * Time.timeScale;
            shakingPositionDirectionX *= -1;
            shakingPositionDirectionY *= -1;
        }
        else if (shakeDataQueue.Count > 0)
        {
            // Runs when the duration ran out while IsShake was still true. The next request is
            // loaded and plays from the following step, and a null entry ends shaking.
            ShakeDataClass shakeData = shakeDataQueue.Dequeue();
            if (shakeData != null)
            {
                ShakeDuration = shakeData.ShakeDuration;
                ShakeStrength = shakeData.ShakeStrength;
            }
            else
            {
                shakingPositionDirectionX = 0;
                shakingPositionDirectionY = 0;
                ShakeDuration = 0;
                IsShake = false;
            }
        }
        else
        {
            // Clearing the directions makes the next shake pick fresh random signs.
            shakingPositionDirectionX = 0;
            shakingPositionDirectionY = 0;
            ShakeDuration = 0;
            IsShake = false;
        }

        //限制摄像机移动范围
        if (LimitRangePosition != null)
        {
            // negativeInfinity on an edge means that edge is unlimited.
            if (!LimitRangePosition.RangeLeft.Equals(Vector3.negativeInfinity))
            {
                float limitRangeLeft = LimitRangePosition.RangeLeft.x;
                // Keeps the view's left edge at or right of the limit. With the limit at 0 and a
                // half width of 16, a goal of x = 5 becomes 16. If the limits are narrower than
                // the view, the right clamp that follows wins.
                x = x - CameraHalf.x < limitRangeLeft ? limitRangeLeft + CameraHalf.x : x;
            }
            if (!LimitRangePosition.RangeRight.Equals(Vector3.negativeInfinity))
            {
                float limitRangeRight = LimitRangePosition.RangeRight.x;
                x = x + CameraHalf.x > limitRangeRight ? limitRangeRight - CameraHalf.x : x;
            }
            if (!LimitRangePosition.RangeTop.Equals(Vector3.negativeInfinity))
            {
                float limitRangeTop = LimitRangePosition.RangeTop.y;
                y = y + CameraHalf.y > limitRangeTop ? limitRangeTop - CameraHalf.y : y;
            }
            if (!LimitRangePosition.RangeBottom.Equals(Vector3.negativeInfinity))
            {
                float limitRangeBottom = LimitRangePosition.RangeBottom.y;
                y = y - CameraHalf.y < limitRangeBottom ? limitRangeBottom + CameraHalf.y : y;
            }
        }

        // Only x and y are eased; z is kept, which CameraHalf's perspective maths depends on.
        float positionX = Mathf.SmoothStep(transform.position.x, x, smoothTimeX);
        float positionY = Mathf.SmoothStep(transform.position.y, y, smoothTimeY);
        //设置摄像机位置
        Vector3 nextPosition = new Vector3(positionX, positionY, transform.position.z) + shakePosition;
        transform.position = nextPosition;

        //手柄震动
        if (BaseSingleManage<SettingManage>.Instance.IsJoystickVibration)
            GamePad.SetVibration(PlayerIndex.One, Mathf.Abs(shakePosition.x), Mathf.Abs(shakePosition.y));
    }

    /// <summary>
    /// 震动摄像机
    /// </summary>
    public void Shake(float ShakeDuration, Vector3 ShakeStrength)
    {
        // Requests play in arrival order after any shake already running or queued.
        if (shakeDataQueue == null)
            shakeDataQueue = new Queue<ShakeDataClass>();
        shakeDataQueue.Enqueue(new ShakeDataClass(ShakeDuration, ShakeStrength));
    }

    /// <summary>
    /// 重置相机口岸
    /// </summary>
    public void DoOrthographicSize(float orthographicSize, float Duration)
    {
        // Each camera tweens separately. The per-iteration local camera is captured so each
        // completion callback writes the exact final value to its own camera.
        for (int i = 0; i < allCameras.Count; i++)
        {
            Camera camera = allCameras[i];
            if (allCameras[i].orthographic)
            {
                allCameras[i].DOOrthoSize(orthographicSize, Duration).OnComplete(delegate ()
                {
                    camera.orthographicSize = orthographicSize;
                });
            }
            else
            {
                // Inverse of CameraHalf's perspective formula, so the view shows the same half
                // height. Size 9 at z = −10 gives 2 × atan(0.9) ≈ 83.97°.
                float fieldOfView = 2.0f * Mathf.Atan(orthographicSize / Mathf.Abs(transform.position.z)) * Mathf.Rad2Deg;
                allCameras[i].DOFieldOfView(fieldOfView, Duration).OnComplete(delegate ()
                {
                    camera.fieldOfView = fieldOfView;
                });
            }
        }

        //设置背景大小
        if (BackGround)
            BackGround.localScale *= orthographicSize / currentOrthographicSize;
        // OrthographicSize is left untouched here, so the reset methods return to the last value
        // set through SetOrthographicSize.
        currentOrthographicSize = orthographicSize;
    }

    /// <summary>
    /// 设置摄像机大小 
    /// </summary>
    public void DoResetOrthographicSize(float Duration)
    {
        // Tweens back to OrthographicSize, which only SetOrthographicSize and the inspector
        // change.
        DoOrthographicSize(OrthographicSize, Duration);
    }
    /// <summary>
    /// 设置摄像机大小
    /// </summary>
    public void SetOrthographicSize(float orthographicSize)
    {
        // Before Start has run, the call does nothing, including the background rescale.
        if (allCameras == null)
            return;

        //设置背景大小
        if (BackGround)
            BackGround.localScale *= orthographicSize / currentOrthographicSize;

        // Unlike DoOrthographicSize, this also makes the new size the one that resets return to.
        OrthographicSize = currentOrthographicSize = orthographicSize;
        for (int i = 0; i < allCameras.Count; i++)
        {
            if (allCameras[i].orthographic)
            {
                allCameras[i].orthographicSize = orthographicSize;
            }
            else
            {
                float fieldOfView = 2.0f * Mathf.Atan(orthographicSize / Mathf.Abs(transform.position.z)) * Mathf.Rad2Deg;
                allCameras[i].fieldOfView = fieldOfView;
            }
        }
    }
    /// <summary>
    /// 重置摄像机大小
    /// </summary>
    public void ResetOrthographicSize()
    {
        SetOrthographicSize(OrthographicSize);
    }

    /// <summary>
    /// 设置跟随目标
    /// </summary>
    public void SetFollowTarget(Transform followTarget, bool isMain = false)
    {
        FollowTarget = followTarget;
        // The main target is only replaced by a non-null target passed with isMain.
        if (isMain && followTarget)
            mainFollowTarget = followTarget;
    }
    /// <summary>
    /// 重置跟随目标
    /// </summary>
    public void ResetFollowTarget()
    {
        // Restores the last main target, which is null if none was ever set.
        FollowTarget = mainFollowTarget;
    }

    /// <summary>
    /// 角色受伤摄像机特效处理
    /// </summary>
    public void PlayerBeHurtCameraEffect(float HPPercentage)
    {
        // The critical-HP check runs first so it can start its own effect alongside the hurt
        // flash.
        PlayerSeriouslyInjuredCameraEffect(HPPercentage);

        string volumeProfilePath_BeHurt = "NotInstantiate/Volumes/Volume_BeHurt";
        BaseSingleManage<PoolManage>.Instance.Get<VolumeProfile>(volumeProfilePath_BeHurt, Vector3.negativeInfinity, delegate (VolumeProfile volumeProfile)
        {
            if (!volumeProfile)
                return;

            // A new Volume per hit, so overlapping hits stack their own flashes.
            Volume volume_BeHurt = gameObject.AddComponent<Volume>();
            //特效附带的volume设置
            volumeProfile.TryGet(out Vignette vignette);
            if (vignette)
            {
                // Lower HP gives a stronger vignette. At 40% HP both values are 0.25 + 0.125 × 0.6
                // = 0.325.
                vignette.intensity.value = 0.25f + 0.125f * (1 - HPPercentage);
                vignette.smoothness.value = 0.25f + 0.125f * (1 - HPPercentage);
            }

            volume_BeHurt.profile = volumeProfile;
            volume_BeHurt.priority = 1;
            volume_BeHurt.weight = 1;
            // The tick lowers weight by 0.05 per fixed step, so weight reaches the weight <= 0
            // condition after 20 steps from 1. The other delegate returns the profile to the pool
            // and destroys the Volume.
            TimeExpand.StartCountdownTiming(volume_BeHurt, null, "ReduceVolumeWeight", Time.fixedDeltaTime, -1,
                delegate ()
                {
                    volume_BeHurt.weight -= 0.05f;
                },
                delegate ()
                {
                    BaseSingleManage<PoolManage>.Instance.Push(volumeProfilePath_BeHurt, volumeProfile);
                    Destroy(volume_BeHurt);
                }, null, () => volume_BeHurt.weight <= 0, null, 0f, TimeEnum.fixedDeltaTime);
        }, true);
    }
    /// <summary>
    /// 角色重伤摄像机特效处理
    /// </summary>
    public void PlayerSeriouslyInjuredCameraEffect(float HPPercentage)
    {
        // The Volume is added synchronously before the pool callback, so calls made while the
        // profile loads see it and do not add another.
        if (HPPercentage <= 0.25f && !volume_SeriouslyInjured)
        {
            volume_SeriouslyInjured = gameObject.AddComponent<Volume>();

            string volumeProfilePath_SeriouslyInjured = "NotInstantiate/Volumes/Volume_SeriouslyInjured";
            BaseSingleManage<PoolManage>.Instance.Get<VolumeProfile>(volumeProfilePath_SeriouslyInjured, Vector3.negativeInfinity, delegate (VolumeProfile volumeProfile)
            {
                if (!volumeProfile)
                    return;

                volume_SeriouslyInjured.profile = volumeProfile;
                volume_SeriouslyInjured.priority = 1;
                volume_SeriouslyInjured.weight = 1;
                //特效附带的volume设置
                volumeProfile.TryGet(out Vignette vignette);
                if (vignette)
                {
                    // Intensity swings between 0.25 and 0.35 in 0.0025 steps, about 40 fixed steps
                    // each way. valueSign flips at each bound.
                    float valueSign = 1;
                    float valueChange = 0.0025f;
                    vignette.intensity.value = 0.25f;
                    // Stopping any pulse under the same key first keeps only one pulse per volume.
                    TimeExpand.StopCountdownTiming(volume_SeriouslyInjured, "VignetteValueChange");
                    TimeExpand.StartCountdownTiming(volume_SeriouslyInjured, null, "VignetteValueChange", Time.fixedDeltaTime, -1,
                        delegate ()
                        {
                            vignette.intensity.value += valueChange * valueSign;
                            if (vignette.intensity.value >= 0.35f)
                            {
                                valueSign = -1;
                                vignette.intensity.value = 0.35f - valueChange;
                            }
                            else if (vignette.intensity.value <= 0.25f)
                            {
                                valueSign = 1;
                                vignette.intensity.value = 0.25f + valueChange;
                            }
                        },
                        null, null, () => false, null, 0f, TimeEnum.fixedDeltaTime);
                }
            }, true);
        }
    }
    /// <summary>
    /// 角色HP恢复摄像机特效处理
    /// </summary>
    public void PlayerRecoveryHPCameraEffect(float HPPercentage)
    {
        // Healing above 25% clears the critical effect. Exactly 25% still counts as critical,
        // matching the <= 0.25 check that creates it.
        if (HPPercentage > 0.25f)
            //清除重伤特效
            RemoveSeriouslyInjuredVolume();

        string volumeProfilePath_RecoveryHP = "NotInstantiate/Volumes/Volume_RecoveryHP";
        BaseSingleManage<PoolManage>.Instance.Get<VolumeProfile>(volumeProfilePath_RecoveryHP, Vector3.negativeInfinity, delegate (VolumeProfile volumeProfile)
        {
            if (!volumeProfile)
                return;

            Volume volume_RecoveryHP = gameObject.AddComponent<Volume>();

            volume_RecoveryHP.profile = volumeProfile;
            volume_RecoveryHP.priority = 1;
            // Weight starts at 0, rises 0.05 per fixed step to 1, then reverses and falls back,
            // fading the heal tint in and out.
            volume_RecoveryHP.weight = 0;

            float valueChange = 1;
            TimeExpand.StartCountdownTiming(volume_RecoveryHP, null, "ReduceVolumeWeight", Time.fixedDeltaTime, -1,
                delegate ()
                {
                    volume_RecoveryHP.weight += 0.05f * valueChange;
                    if (volume_RecoveryHP.weight >= 1)
                        valueChange = -valueChange;
                },
                delegate ()
                {
                    BaseSingleManage<PoolManage>.Instance.Push(volumeProfilePath_RecoveryHP, volumeProfile);
                    Destroy(volume_RecoveryHP);
                }, null, () => volume_RecoveryHP.weight <= 0, null, 0f, TimeEnum.fixedDeltaTime);
        }, true);
    }
    /// <summary>
    /// 清除重伤屏幕遮罩
    /// </summary>
    public void RemoveSeriouslyInjuredVolume()
    {
        // Returns the profile to the pool and stops the pulse before destroying the component, so
        // the pulse timer does not keep working on it.
        if (volume_SeriouslyInjured)
        {
            if (volume_SeriouslyInjured.profile)
                BaseSingleManage<PoolManage>.Instance.Push("NotInstantiate/Volumes/Volume_SeriouslyInjured", volume_SeriouslyInjured.profile);

            TimeExpand.StopCountdownTiming(volume_SeriouslyInjured, "VignetteValueChange");
            Destroy(volume_SeriouslyInjured);
        }
    }
    /// <summary>
    /// 添加Volume组件
    /// </summary>
    public void AddCameraVolume(string volumeProfilePath, UnityAction<Volume, VolumeProfile> callBack)
    {
        // Both a path and a callback are required, since the Volume is only useful to a caller
        // that configures it.
        if (string.IsNullOrEmpty(volumeProfilePath) || callBack == null)
            return;

        BaseSingleManage<PoolManage>.Instance.Get<VolumeProfile>(volumeProfilePath, Vector3.negativeInfinity, delegate (VolumeProfile volumeProfile)
        {
            if (!volumeProfile)
                return;

            Volume volume = gameObject.AddComponent<Volume>();

            volume.profile = volumeProfile;

            callBack?.Invoke(volume, volumeProfile);
        }, true);
    }

    protected override void OnDestroy()
    {
        // Clears the critical effect first so its pooled profile and pulse timer are released
        // before the base teardown.
        RemoveSeriouslyInjuredVolume();
        base.OnDestroy();
    }
}
