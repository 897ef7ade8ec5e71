/*
 * A pressure plate that calls a manual lift to one stop. When a player steps on it, the plate
 * sprite sinks 0.15 units, turns gray and plays an effect with a sound; leaving raises it and
 * turns it white again. A key press forwards to the lift only when the lift is idle, not in auto
 * mode, and either has no target yet or is next heading to this plate's MovePosition.
 */
using System;
using UnityEngine;

/// <summary>
/// 升降触发控制器
/// </summary>
public class LiftTriggerController : TriggerInteractiveController
{
    /// <summary>
    /// 升降运动控制器
    /// </summary>
    public LiftMovingController LiftMovingController;
    /// <summary>
    /// 移动位置
    /// </summary>
    public Transform MovePosition;
    /// <summary>
    /// Stays null when there is no lift or no LiftTriggerSprite child, and then the enter and exit
    /// visuals are skipped.
    /// </summary>
    private Transform transform_liftTriggerSprite;
    private SpriteRenderer liftTriggerSpriteRenderer;
    protected override void Start()
    {
        if (!LiftMovingController)
            return;
        // Clears the inherited flag when Start runs and a lift is linked, before any press.
        IsInteractiveing = false;
        transform_liftTriggerSprite = transform.FindTransformByName("LiftTriggerSprite");
        if (transform_liftTriggerSprite)
        {
            liftTriggerSpriteRenderer = transform_liftTriggerSprite.GetComponent<SpriteRenderer>();
        }
    }
    /// <summary>
    /// 按键按下交互效果
    /// </summary>
    public override void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // Does nothing while the lift is moving or in auto mode, since those lifts follow their
        // own loop.
        if (!LiftMovingController || !MovePosition || LiftMovingController.IsInteractiveing || LiftMovingController.IsAutoMoing)
            return;
        // Works only if the lift's next stop is this plate's MovePosition. If the lift is next
        // heading to the upper point, only a plate bound to that point starts it.
        if (!LiftMovingController.MovingTarget || LiftMovingController.MovingTarget.Equals(MovePosition))
        {
            // Forced on because the player is at the plate, and the lift otherwise sets this only
            // from its own OnTriggerStay.
            LiftMovingController.AllowInteractive = true;
            LiftMovingController.InteractiveGetKeyDown(playerController);
        }
    }
    /// <summary>
    /// 触碰进入时
    /// </summary>
    /// <param name="other">碰撞者</param>
    protected override void OnTriggerEnter(Collider other)
    {
        // Anything that is not a player with a PlayerController is ignored.
        if (!other.transform.CompareTag("Player") || other.transform.GetComponent<PlayerController>() == null)
            return;
        if (transform_liftTriggerSprite && liftTriggerSpriteRenderer)
        {
            // Pairs with the 0.15-unit rise on exit, so the sprite returns to its resting height.
            transform_liftTriggerSprite.Translate(Vector3.down * 0.15f);
            liftTriggerSpriteRenderer.color = Color.gray;
            ToolExpand.CreateEffect("Prefabs/SceneEffect/Effect_LiftTrigger", null, transform.position, Quaternion.identity, (effectController) =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/LiftTrigger", (audioSource) =>
                {
                    if (!audioSource)
                        return;
                    audioSource.Play();
                }, true);
            }, false, true, null, true, true);
        }
        // The base handler runs only for a valid player, after the pressed visuals.
        base.OnTriggerEnter(other);
    }
    /// <summary>
    /// 触碰离开时
    /// </summary>
    /// <param name="other">碰撞者</param>
    protected override void OnTriggerExit(Collider other)
    {
        if (!other.transform.CompareTag("Player") || other.transform.GetComponent<PlayerController>() == null)
            return;
        if (transform_liftTriggerSprite && liftTriggerSpriteRenderer)
        {
            // Restores the sprite's height and colour; the base exit handler is not called here.
            transform_liftTriggerSprite.Translate(Vector3.up * 0.15f);
            liftTriggerSpriteRenderer.color = Color.white;
        }
    }
}
