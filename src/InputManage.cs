/*
 * Singleton input manager that hooks its InputUpdate handler into MonoManage's update events when
 * constructed; StartCheck starts false.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 输入控制管理器
/// </summary>
public class InputManage : BaseSingleManage<InputManage>
{
    /// <summary>
    /// 是否开始进行输入检测
    /// </summary>
    public bool StartCheck { get; set; }

    public InputManage()
    {
        MonoManage.Instance.AddUpdateEventListener(InputUpdate);
        StartCheck = false;
    }

    private void InputUpdate()
    {
    }
}
