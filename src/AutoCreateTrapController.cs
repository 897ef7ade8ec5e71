/*
 * Spawns a trap effect from TrapResourcePrefabPath at this object's position and rotation, and
 * hands that effect the trap's hurt value and attack force. InitialSceneTrap checks the settings,
 * clamps the first delay and starts TriggerSceneTrap when IsAutoLooping is set. TriggerSceneTrap
 * runs a countdown named "TriggerSceneTrap", and its first callback spawns the effect. Its second
 * callback starts another countdown of the same interval that invokes TriggerEndCallBack.
 */
using static ToolExpand;
using UnityEngine;

public class AutoCreateTrapController : SceneTrapController
{
    public string TrapResourcePrefabPath = string.Empty;

    public float CreateIntervalTime;

    public bool IsAutoLooping = true;

    public float DefaultCreateTime;

    protected override void InitialSceneTrap()
    {
        base.InitialSceneTrap();
        // An empty prefab path or a negative interval leaves the trap inert: nothing is clamped
        // and nothing is triggered automatically.
        if (string.IsNullOrEmpty(TrapResourcePrefabPath) || CreateIntervalTime < 0)
        {
            return;
        }

        // Example: with an interval of 3, a DefaultCreateTime of 5 becomes 3 and -1 becomes 0. The
        // clamped value is the last argument of the countdown.
        DefaultCreateTime = Mathf.Clamp(DefaultCreateTime, 0, CreateIntervalTime);
        if (IsAutoLooping)
        {
            TriggerSceneTrap();
        }
    }

    public override void TriggerSceneTrap()
    {
        // The repeat argument is -1 when auto-looping and 0 otherwise.
        TimeExpand.StartCountdownTiming(this, this, "TriggerSceneTrap", CreateIntervalTime, IsAutoLooping ? -1 : 0, () =>
        {
            if (IsAutoLooping)
            {
                // A looping trap skips a tick while the player is 80 or more units away
                // horizontally or 35 or more vertically; for example, a horizontal gap of 90 skips
                // it. A trap that is not looping spawns whatever the distance.
                float distanceX = Mathf.Abs(transform.position.x - BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position.x);
                float distanceY = Mathf.Abs(transform.position.y - BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position.y);
                if (distanceX >= 80 || distanceY >= 35)
                {
                    return;
                }
            }

            CreateEffect(TrapResourcePrefabPath, null, (Vector2)transform.position, transform.rotation, (effectController) =>
            {
                effectController.SetHurtValue(PlayerHurtValue);
                Vector3 force = Vector3.zero;
                // The force stays zero unless IsAttackAddForce is set, so the effect is always
                // given an explicit force.
                if (IsAttackAddForce)
                {
                    force = AttackForce;
                }
                effectController.SetAttackForce(force);
            });
        }, () =>
        {
            TimeExpand.StartCountdownTiming(this, this, "WaitTriggerSceneTrap", CreateIntervalTime, 0, () =>
            {
                TriggerEndCallBack?.Invoke();
            });
        }, null, null, null, DefaultCreateTime);
    }
}
