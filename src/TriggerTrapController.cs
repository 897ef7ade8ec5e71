/*
 * Fires a set of scene traps when the player steps on a switch. Entering presses the TriggerSprite
 * child down 0.15 units, turns it grey and plays an effect with a sound. The base class then calls
 * InteractiveGetKeyDown, which locks interaction and triggers every trap. Leaving raises the
 * sprite and turns it white again, and each trap's TriggerEndCallBack unlocks interaction.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 陷阱触发物体
/// </summary>
public class TriggerTrapController : TriggerInteractiveController
{
    [Tooltip("附带机关")]
    public SceneTrapController[] TrapTriggerObjectControllers;

    Transform transform_TriggerSprite;
    SpriteRenderer triggerSpriteRenderer;

    protected override void Start()
    {
        // With no traps set, Start ends here, so the sprite is never looked up and the press
        // visuals are skipped.
        if (TrapTriggerObjectControllers == null) return;

        foreach (var controller in TrapTriggerObjectControllers)
        {
            // Interaction unlocks as soon as any one trap reports its end.
            controller.TriggerEndCallBack += () =>
            {
                IsInteractiveing = false;//设置能够进入交互
            };
        }

        transform_TriggerSprite = transform.FindTransformByName("TriggerSprite");
        if (transform_TriggerSprite)
        {
            triggerSpriteRenderer = transform_TriggerSprite.GetComponent<SpriteRenderer>();
        }
    }

    public override void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        if (TrapTriggerObjectControllers == null) return;

        // The lock is set before the traps fire, so entries during a run are ignored until a
        // callback clears it.
        IsInteractiveing = true;//设置不能再次进入交互

        foreach (var controller in TrapTriggerObjectControllers)
        {
            controller.TriggerSceneTrap();
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        //非玩家直接退出
        if (!other.transform.CompareTag("Player") || !other.transform.GetComponent<PlayerController>()) return;

        //改变“交互物”颜色
        if (transform_TriggerSprite && triggerSpriteRenderer)
        {
            // The press visuals run on every player entry, even while interaction is locked.
            transform_TriggerSprite.Translate(Vector3.down * 0.15f);
            triggerSpriteRenderer.color = Color.gray;

            //改变颜色特效
            ToolExpand.CreateEffect("Prefabs/SceneEffect/Effect_LiftTrigger", null, transform.position, Quaternion.identity, (effectController) =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/SceneTrapObject/TrapTrigger", (audioSource) =>
                {
                    if (!audioSource) return;
                    audioSource.Play();
                });
            });
        }

        base.OnTriggerEnter(other);
    }

    protected override void OnTriggerExit(Collider other)
    {
        //非玩家直接退出
        if (!other.transform.CompareTag("Player") || !other.transform.GetComponent<PlayerController>()) return;

        //改变“交互物”颜色
        if (transform_TriggerSprite && triggerSpriteRenderer)
        {
            transform_TriggerSprite.Translate(Vector3.up * 0.15f);
            triggerSpriteRenderer.color = Color.white;
        }
    }
}
