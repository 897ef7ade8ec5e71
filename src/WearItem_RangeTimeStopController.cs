/*
 * Implements a worn item that, on key press, spawns a short-lived effect at the owner's body
 * position and marks tagged enemies within 8 units as excluded from time. It then fires a partial
 * time stop event and fires a restart event 5 later. Cooldown is fixed at 10 instead of being read
 * from the item data.
 */
using DG.Tweening;
using static ToolExpand;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 范围时间停止物品控制
/// 
/// 1.释放后物品消失，持续范围生成时间管理器
/// </summary>
public class WearItem_RangeTimeStopController : PlayerWearItemController
{
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 初始化道具信息
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = 10;
        UseWearItemGetKeyDown =UseWearItemGetKeyDownAction;//生成粒子效果并且会移动
        return this;
    }

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // Only this controller's AllowUse is checked; the passed controller is not used here.
        if (!AllowUse) return;
        EnterCDState(UseWearItemCDTime);
        #region 创建使用道具的粒子特效

        CreateEffect(LoadResourcesPrefabsPath + "RangeTimeStop/Effect_RangeTimeStop", ownerPlayerController,
            ownerPlayerController.BodyDirection.position, default(Quaternion),
            (effect) =>
            {
                // The effect lives only 0.5, so the restart countdown is hosted on the owner
                // player rather than on the effect.
                effect.SetAllowExistTime(0.5f);
                // Enemies are found with 3D physics on EnemyLayer, and colliders whose tag is not
                // Enemy are skipped below.
                Collider[] enemyColliders = Physics.OverlapSphere(effect.transform.position, 8,LayerMask.GetMask("EnemyLayer"));
                if (enemyColliders.Length != 0)
                {
                    int addEnemyNumber = 0;
                    for (int i = 0; i < enemyColliders.Length; i++)
                    {
                        if (enemyColliders[i].tag != ("Enemy")) continue;
                        addEnemyNumber++;
                        enemyColliders[i].GetComponent<EnemyController>().isExcludeTime = true;

                    }
                    // The time stop event fires only when at least one tagged enemy was marked.
                    if (addEnemyNumber <= 0) return;
                    BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.部分时间停止,
                        0f);
                    float restartTime = 5;
                    // The countdown is keyed by name on the owner and, when it finishes, fires the
                    // restart event with no arguments.
                    TimeExpand.StartCountdownTiming(ownerPlayerController, ownerPlayerController,
                        "WearItem_RangeTimeStop_RangeTimeRestart", restartTime, 0,
                        () =>
                        {
                            BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.部分时间重启);

                        });

                }

            }, false);

        #endregion

    }
}
