/*
 * Base for interactions fired by walking into a trigger rather than by pressing a key. Any
 * collider that enters calls InteractiveGetKeyDown with no player, as long as IsInteractiveing is
 * false. It has no attached transform and no prompt, and NeedGetKey is never assigned, so it stays
 * false.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 触发交互物体
/// </summary>
public class TriggerInteractiveController : MonoBehaviour, IInteractiveItemController
{
    public bool AllowInteractive { get; protected set; } = true;
    public bool NeedGetKey { get; }
    public bool IsInteractiveing { get; set; }
    public Transform AttachedTransform
    {
        get
        {
            return null;
        }
    }

    protected virtual void Start()
    {

    }

    public virtual void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        //获取交互时执行事件
    }

    #region 触发碰撞器
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!IsInteractiveing)
        {
            // TriggerTrapController sets IsInteractiveing inside this call, so repeat entries do
            // nothing until the flag is cleared.
            InteractiveGetKeyDown();
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        
    }

    protected virtual void OnTriggerExit(Collider other)
    {
    }
    #endregion

    public virtual void InteractiveGetKey(PlayerController playerController = null)
    {

    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
        
    }

    public void ShowInteractiveUI(bool isShow)
    {
        
    }
}
