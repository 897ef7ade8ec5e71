/*
 * Makes a treasure box usable through the interaction interface. InitTreasureBox stores the box
 * data and may lock the box. ShowInteractiveUI shows the prompt only for an unlocked, idle box
 * that still exists. A key press calls the overridable OpenTreasureBox.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 宝箱交互组件
/// </summary>
public class TreasureBoxInteractiveController : MonoBehaviour, IInteractiveItemController
{
    public bool AllowInteractive { get; protected set; } = true;
    public Transform AttachedTransform
    {
        get
        {
            // Unity's null check treats a destroyed component as null. The UI call below then gets
            // no transform and passes Vector3.negativeInfinity as the position.
            if (!this) return null;
            return transform;
        }
    }
    public bool NeedGetKey => true;
    public bool IsInteractiveing { get; set; }
    /// <summary>
    /// 宝箱数据
    /// </summary>
    public RandomMapTreasureBoxDataClass RandomMapTreasureBoxData { get; protected set; }

    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }

    public void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        OpenTreasureBox();
    }

    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {
        
    }

    public void ShowInteractiveUI(bool isShow)
    {
        ToolExpand.ShowInteractiveUI(isShow && AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "使用");
    }

    #region 宝箱处理
    /// <summary>
    /// 宝箱初始化
    /// </summary>
    public virtual void InitTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        RandomMapTreasureBoxData = randomMapTreasureBoxData;
        // Null data leaves AllowInteractive at its current value.
        if (RandomMapTreasureBoxData == null) return;

        //判断能否进入宝箱
        AllowInteractive = RandomMapTreasureBoxData.IsAllowUse;
        // A box that cannot be used is marked as already interacting, which hides the prompt.
        IsInteractiveing = !AllowInteractive;//若不能进入宝箱，设置状态为交互中（后续的都不会触发）
    }
    /// <summary>
    /// 打开宝箱
    /// </summary>
    protected virtual void OpenTreasureBox()
    {
        
    }
    #endregion
}
