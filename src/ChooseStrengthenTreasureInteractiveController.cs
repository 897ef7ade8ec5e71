/*
 * A single-use treasure box that opens the strengthen selection panel. On init it shows the model
 * for the current scene and starts a floating icon tween. The first successful open sets
 * IsInteractiveing, marks the box data unusable and opens the panel.
 * UpdateChooseStrengthenTreasure then shows the used box and hides the icon's parent.
 */
using UnityEngine;
using static ToolExpand;
using DG.Tweening;

public class ChooseStrengthenTreasureInteractiveController : TreasureBoxInteractiveController
{
    /// <summary>
    /// 宝箱物体
    /// </summary>
    private Transform treasureBox;

    /// <summary>
    /// 强化宝箱的图标
    /// </summary>
    private Transform strengthenTreasureIcon;

    /// <summary>
    /// 初始化宝箱
    /// </summary>
    /// <param name="randomMapTreasureBoxData">这个宝箱的数据</param>
    public override void InitTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        //设定这个宝箱的数据
        base.InitTreasureBox(randomMapTreasureBoxData);
        if (RandomMapTreasureBoxData == null) { return; }

        //查找到宝箱物体
        if (!treasureBox) { treasureBox = ToolExpand.FindTransformByName(transform, $"TreasureBox_{BaseSingleManage<GameManage>.Instance.CurrentGameSceneName}"); }

        //激活宝箱物体
        if (treasureBox)
        {
            // All siblings are turned off and then the scene-specific model is turned on.
            for (int i = 0; i < treasureBox.parent.childCount; i++) { treasureBox.parent.GetChild(i)?.gameObject.SetActive(false); }
            treasureBox.gameObject.SetActive(true);
        }

        //查找到StrengthenTreasureIcon
        if (!strengthenTreasureIcon) { strengthenTreasureIcon = ToolExpand.FindTransformByName(transform, "StrengthenTreasureIcon"); }
        if (strengthenTreasureIcon)
        {
            //每次激活时重置Icon
            strengthenTreasureIcon.DOKill();
            strengthenTreasureIcon.localPosition = Vector3.zero;
            strengthenTreasureIcon.DOLocalMoveY(Random.Range(0.2f, 0.25f), Random.Range(0.5f, 0.75f)).SetLoops(-1, LoopType.Yoyo);
        }

        //更新ChooseStrengthenTreasure的显示
        UpdateChooseStrengthenTreasure();
    }

    /// <summary>
    /// 更新ChooseStrengthenTreasure的显示
    /// </summary>
    private void UpdateChooseStrengthenTreasure()
    {
        // The used-box child shows only once IsInteractiveing is true.
        if (treasureBox)
        {
            //显示使用过后的宝箱
            ToolExpand.FindTransformByName(treasureBox, "NotAllowUse")?.gameObject.SetActive(IsInteractiveing);
        }

        if (strengthenTreasureIcon)
        {
            //用过一次后隐藏图标
            strengthenTreasureIcon.parent.gameObject.SetActive(!IsInteractiveing);
        }
    }

    /// <summary>
    /// 开箱子
    /// </summary>
    protected override void OpenTreasureBox()
    {
        // IsInteractiveing is never reset here, so the box opens the panel only once.
        if (!AllowInteractive || IsInteractiveing) { return; }

        IsInteractiveing = true;

        // The box data is marked unusable right away.
        if (RandomMapTreasureBoxData != null) { RandomMapTreasureBoxData.IsAllowUse = false; }

        //显示强化界面
        BaseSingleManage<GameManage>.Instance.ShowChooseStrengthenTreasurePanel();

        UpdateChooseStrengthenTreasure();
    }
}
