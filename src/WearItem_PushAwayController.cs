/*
 * Implements a worn item that, on key press, plays a sound and spawns an effect on the owning
 * player that damages and shoves nearby enemies. Initialization reads the cooldown from the item
 * data and binds the key-down delegate. The key-down handler checks AllowUse, starts cooldown, and
 * then sets up the spawned effect in its creation callback. That setup covers damage, the crit
 * roll, the hit effect, the collider timing events and a push-away trigger.
 */
using System.Collections.Generic;
using System.Timers;
using DG.Tweening;
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 击退物品控制
/// 
/// 1.释放后将接触到的敌人推开，
/// </summary>
public class WearItem_PushAwayController : PlayerWearItemController
{
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 初始化道具信息
        PlayerWearItemData = playerWearItemData;
        // Cooldown is read from the item data, so initialization needs non-null data even though
        // the parameter defaults to null.
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;//生成粒子效果并且会移动
        return this;
    }

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // A null argument means this controller, and any implementation that is not a
        // PlayerWearItemController is ignored.
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse) return;
        // AllowUse is cleared before cooldown starts, so a repeated press returns at the check
        // above.
        wearItemController.AllowUse = false;
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        #region 音效

        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效,
            ownerPlayerController.transform.position,
            SoundResourcesPrefabsPath + "PushAway/PushAway", ownerPlayerController,
            (audioSource) => { audioSource.Play(); });

        #endregion

        #region 创建使用道具的粒子特效

        // Vector3.negativeInfinity is passed as the position, and the creation callback then
        // parents the effect to the player and moves it onto the player's position.
        CreateEffect(LoadResourcesPrefabsPath + "PushAway/Effect_PushAway", ownerPlayerController, Vector3.negativeInfinity,
            Quaternion.identity, (bullet) =>
            {
                // 获取物品道具伤害值
                float hurtValue = PlayerWearItemData.ItemHurtValue;
                float attackPowerStrengthenPercentage = 0;
                float critProbability = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    critProbability += ownerPlayerController.TotalCritProbability;
                }

                // Damage is scaled by the owner's attack bonus as a fraction, so base 10 with
                // bonus 0.2 gives 10 + 10 * 0.2 = 12. Crit chance is the item's chance plus the
                // owner's.
                hurtValue += hurtValue * attackPowerStrengthenPercentage;
                bullet.SetHurtValue(hurtValue);
                bullet.SetIsCrit(RandomProbability(critProbability));
                bullet.SetIsNeedHitGoundWallEffect(false);
                bullet.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "PushAway/Effect_Hit");


                bullet.transform.SetParent(ownerPlayerController.transform);
                // Casting to Vector2 drops z, so the effect sits at the player's x and y with z =
                // 0.
                bullet.transform.position = (Vector2)ownerPlayerController.transform.position;
                // The collider opens at event key 0 and closes at key 15, which limits the window
                // in which the push can apply.
                bullet.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {0, () => { bullet.OpenClosedCollider(true,true); }},
                    {15, () => { bullet.OpenClosedCollider(false,true); }},
                });
                bullet.AddOnTriggerStayCallBack("TriggerStay_Enemy", (other) =>
                {
                    if (other.transform.CompareTag("Enemy"))
                    {
                        EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                        if (!enemyController) enemyController = other.GetComponentInParent<EnemyController>();
                        if (!enemyController || enemyController.IsDeath || enemyController.IsNotMovePosition) return;
                        // Each time the stay callback fires, the enemy moves 1 unit straight away
                        // from the effect center; with the effect at the origin, an enemy at
                        // (3,0,0) moves to (4,0,0). Dead or position-locked enemies return above
                        // and are not moved.
                        other.transform.position += (other.transform.position - bullet.transform.position).normalized *1f;
                    }
                });
            }, false);

        #endregion
    }
}
