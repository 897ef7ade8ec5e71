/*
 * Reacts to the hand's trigger touching an object tagged ClimbTrigger. When the player may act, it
 * stores the ladder point, turns the body toward the ladder through PlayerManage and plays the
 * Climb animation.
 */
using UnityEngine;

/// <summary>
/// 玩家手部控制器
/// 控制玩家手部的相关交互，如：爬梯子的功能
/// </summary>
public class PlayerHandController : MonoBehaviour
{
    private void OnTriggerEnter(Collider collision)
    {
        // A missing manager or player, a dead player, or blocked action or input ends the handler
        // before the tag is read.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || BaseSingleManage<PlayerManage>.Instance.PlayerControl.IsDeath
            || !BaseSingleManage<PlayerManage>.Instance.PlayerControl.AllowAction || !BaseSingleManage<PlayerManage>.Instance.PlayerControl.AllowInputEvent) return;

        //梯子
        if (collision.transform.tag == "ClimbTrigger")
        {
            var playerManage = BaseSingleManage<PlayerManage>.Instance;
            //若未播放爬梯子动画，且梯子位于玩家身体朝向的反方向，则不触发爬梯子交互
            if (!playerManage.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("ClimbLadder") && Vector3.Dot(collision.transform.position - playerManage.BodyDirection.position, playerManage.BodyDirection.right) < 0) return;
            //若已播放爬梯子动画，则不触发爬梯子交互，避免多次触发
            if (!playerManage.CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Climb"))
            {
                //记录梯子的位置点
                playerManage.SetClimbPoint(collision.transform);
                // The body snaps to face the ladder's side before Climb is played, using the
                // ladder's right axis.
                playerManage.RotationBodyDirection(collision.transform.right);
                playerManage.CharacterAnimator.Play("Climb");
            }
        }
    }
}
