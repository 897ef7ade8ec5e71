/*
 * A lift variant that shows a boss backdrop for the trip and blocks player input until the lift
 * arrives. The arrival callback is installed on each key press before the base lift runs. A flag
 * carried from InteractiveBehavior to ArriveAtDestination decides whether arrival keeps the
 * backdrop or hides it.
 */
using UnityEngine;

public class BossLiftMovingController : LiftMovingController
{
    /// <summary>
    /// Boss背景
    /// </summary>
    public Transform BossBackground;

    /// <summary>
    /// 是否允许隐藏Boss背景
    /// </summary>
    private bool allowHideBossBackground = true;

    /// <summary>
    /// 按键交互
    /// </summary>
    /// <param name="playerController">交互的角色（通常为玩家）</param>
    public override void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // The callback is assigned before the base call, so the base lift already has it when it
        // starts moving.
        ArriveAtDestinationCallBack = new UnityEngine.Events.UnityAction(ArriveAtDestination);

        base.InteractiveGetKeyDown(playerController);
    }

    /// <summary>
    /// 交互行为
    /// </summary>
    protected override void InteractiveBehavior()
    {
        // Without a backdrop assigned, nothing runs at all, including the base lift behaviour.
        if (!BossBackground) { return; }

        // On the trip that reveals the backdrop, the flag is cleared so that this trip's arrival
        // keeps the backdrop visible. The next trip finds it active and hides it on arrival.
        if (!BossBackground.gameObject.activeSelf)
        {
            BossBackground.gameObject.SetActive(true);
            allowHideBossBackground = false;
        }

        // Input is disabled after the base behaviour runs, and ArriveAtDestination enables it
        // again.
        base.InteractiveBehavior();

        //禁用角色交互
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(false);
    }

    /// <summary>
    /// 到达目的地的回调
    /// </summary>
    private void ArriveAtDestination()
    {
        // After a revealing trip, arrival only resets the flag; after any later trip it hides the
        // backdrop.
        if (!allowHideBossBackground) { allowHideBossBackground = true; } else { BossBackground.gameObject.SetActive(false); }

        //重新允许角色交互
        BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);
    }
}
