/*
 * Swings a hammer around RotateAroundPoint on the z axis. While active, each physics step turns it
 * by MovingSpeed times objectTimeScale degrees, negated when IsClockwise is set, so a clockwise
 * speed of 2 turns it -2 degrees per step. The base method keeps the hammer's sound playing.
 */
using UnityEngine;

/// <summary>
/// 移动物体陷阱：回转锤
/// </summary>
public class MovingObjectTrap_RotaryHammerController : SceneTrapController
{
    [Tooltip("顺时针旋转")]
    public bool IsClockwise = true;
    [Tooltip("旋转中心点")]
    public Transform RotateAroundPoint;
    [Tooltip("旋转速度")]
    public float MovingSpeed;

    float movingSpeed;

    protected override void FixedUpdate()
    {
        if (!isActive) return;

        InitialSceneTrap();
    }

    #region 陷阱初始化/行为执行/复位
    protected override void InitialSceneTrap()
    {
        movingSpeed = MovingSpeed;
        if (!RotateAroundPoint) return;

        transform.RotateAround(RotateAroundPoint.position, Vector3.forward, ((IsClockwise ? -1 : 1) * movingSpeed) * objectTimeScale);
        base.InitialSceneTrap();
    }

    protected override void ResetSceneTrap()
    {
        base.ResetSceneTrap();

        movingSpeed = 0f;
    }
    #endregion
}
