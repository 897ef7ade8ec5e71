/*
 * A treasure box that bursts into coin or crystal effects when opened, for 金币宝箱 and 水晶宝箱 box types
 * only. Init picks a model named from the box type and current scene and shows it alone among its
 * siblings. Opening is single-use: it sets IsInteractiveing, marks the data unusable, spawns the
 * effects at the box, then swaps the AllowUse child for NotAllowUse.
 */
using UnityEngine;
using static ToolExpand;

public class CurrencyTreasureInteractiveController : TreasureBoxInteractiveController
{
    /// <summary>
    /// 宝箱物体
    /// </summary>
    private Transform treasureBox;

    /// <summary>
    /// 初始化宝箱
    /// </summary>
    /// <param name="randomMapTreasureBoxData">这个宝箱的数据</param>
    public override void InitTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        //设定这个宝箱的数据
        base.InitTreasureBox(randomMapTreasureBoxData);

        // Box data of any other type leaves the box uninitialised.
        if (RandomMapTreasureBoxData == null || (RandomMapTreasureBoxData.TreasureBoxType != TreasureBoxTypeEnum.金币宝箱 && RandomMapTreasureBoxData.TreasureBoxType != TreasureBoxTypeEnum.水晶宝箱)) { return; }

        //查找到宝箱物体
        if (!treasureBox) { treasureBox = ToolExpand.FindTransformByName(transform, $"TreasureBox_{(RandomMapTreasureBoxData.TreasureBoxType == TreasureBoxTypeEnum.金币宝箱 ? "Money" : "Crystal")}_{BaseSingleManage<GameManage>.Instance.CurrentGameSceneName}"); }

        //激活宝箱物体
        if (treasureBox)
        {
            // Only the matching model stays active under the shared parent.
            for (int i = 0; i < treasureBox.parent.childCount; i++) { treasureBox.parent.GetChild(i)?.gameObject.SetActive(false); }
            treasureBox.gameObject.SetActive(true);
        }

        //更新ChooseStrengthenTreasure的显示
        UpdateChooseStrengthenTreasure();
    }

    /// <summary>
    /// 开箱子
    /// </summary>
    protected override void OpenTreasureBox()
    {
        if (RandomMapTreasureBoxData == null || (RandomMapTreasureBoxData.TreasureBoxType != TreasureBoxTypeEnum.金币宝箱 && RandomMapTreasureBoxData.TreasureBoxType != TreasureBoxTypeEnum.水晶宝箱)) { return; }
        // The type check comes before the interaction check, and the open runs at most once.
        if (!AllowInteractive || IsInteractiveing) { return; }

        IsInteractiveing = true;

        // The data becomes unusable before any effect is spawned.
        RandomMapTreasureBoxData.IsAllowUse = false;

        //根据宝箱类型创建对应货币
        int effectCount = 0;
        string effectPrefabPath = string.Empty;
        switch (RandomMapTreasureBoxData.TreasureBoxType)
        {
            case TreasureBoxTypeEnum.金币宝箱:
                // Integer Random.Range excludes the upper bound, so a coin box spawns 20 to 30
                // effects.
                effectCount = Random.Range(20, 31);
                effectPrefabPath = "Effect_Coin";
                
                break;
            case TreasureBoxTypeEnum.水晶宝箱:
                // A crystal box spawns 3 to 8 effects.
                effectCount = Random.Range(3, 9);
                effectPrefabPath = "Effect_Crystal";

                break;
        }

        if (effectCount <= 0 || string.IsNullOrEmpty(effectPrefabPath)) { return; }

        // For a coin box the final path is Prefabs/SceneEffect/Effect_Coin.
        effectPrefabPath = $"Prefabs/SceneEffect/{effectPrefabPath}";
        for (int i = 0; i < effectCount; i++)
        {
            // Each effect spawns at the box position without z.
            ToolExpand.CreateEffect(effectPrefabPath, null, (Vector2)transform.position);
        }

        //更新宝箱对象
        UpdateChooseStrengthenTreasure();
    }

    /// <summary>
    /// 更新ChooseStrengthenTreasure的显示
    /// </summary>
    private void UpdateChooseStrengthenTreasure()
    {
        if (treasureBox)
        {
            //显示宝箱状态
            ToolExpand.FindTransformByName(treasureBox, "AllowUse")?.gameObject.SetActive(!IsInteractiveing);
            // AllowUse and NotAllowUse are toggled in opposite ways, so exactly one of them shows
            // when both exist.
            ToolExpand.FindTransformByName(treasureBox, "NotAllowUse")?.gameObject.SetActive(IsInteractiveing);
        }
    }
}
