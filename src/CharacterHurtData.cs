using UnityEngine;

/// <summary>
/// Mutable bag for one hit, filled in by whoever builds the hit. Knockback and hurt animation
/// default to on, so a caller must turn them off explicitly. CameraShakeStrength and HitPosition
/// start at Vector3.negativeInfinity rather than zero, so the origin remains a real position and
/// shake value distinct from "not set". Both path strings start empty, never null.
/// </summary>
public class CharacterHurtData
{
    /// <summary>
    /// 目标
    /// </summary>
    public CharacterController BeHurter { get; set; }
    /// <summary>
    /// 伤害值
    /// </summary>
    public float HurtValue { get; set; }
    /// <summary>
    /// 打击值
    /// </summary>
    public float HurtToughnessValue { get; set; }
    /// <summary>
    /// 打击方向
    /// </summary>
    public Vector3 BeAttackDirection { get; set; } = Vector3.zero;
    /// <summary>
    /// 打击力量
    /// </summary>
    public Vector3 BeAttackForce { get; set; } = Vector3.zero;
    /// <summary>
    /// 是否受力 如果受力将会触发被击飞
    /// </summary>
    public bool IsBeAttackForce { get; set; } = true;
    /// <summary>
    /// 被攻击是否播动画 如果不播将会触发闪白
    /// </summary>
    public bool IsPlayBeHurtAnimation { get; set; } = true;
    /// <summary>
    /// 停顿动作时间
    /// </summary>
    public float StopAnimatorTime { get; set; }
    /// <summary>
    /// 是否暴击
    /// </summary>
    public bool IsCrit { get; set; }
    /// <summary>
    /// 收到摄像机震动
    /// </summary>
    public Vector3 CameraShakeStrength { get; set; } = Vector3.negativeInfinity;
    /// <summary>
    /// 眩晕时间
    /// </summary>
    public float HitDizzyTime { get; set; }
    /// <summary>
    /// 摄像机震动时间
    /// </summary>
    public float CameraShakeTime { get; set; }
    /// <summary>
    /// 受击特效
    /// </summary>
    public string HitEffectPrefabPath { get; set; } = string.Empty;
    /// <summary>
    /// 击中音效路径
    /// </summary>
    public string HitSoundPrefabPath { get; set; } = string.Empty;
    /// <summary>
    /// 受击位置
    /// </summary>
    public Vector3 HitPosition { get; set; } = Vector3.negativeInfinity;
}
