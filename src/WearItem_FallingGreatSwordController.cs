/*
 * Drops a great sword where an item box appears. A use starts the cooldown at once, asks
 * CreateItemBox for a box, then spawns a sword effect for the owner's facing side at the box's XY
 * position with sound, damage and crit set. The sword's collider is switched on and off by two
 * keyed actions handed to the effect.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static ToolExpand;
using UnityEngine.Events;

public class WearItem_FallingGreatSwordController : PlayerWearItemController
{
    /// <summary>
    /// 初始化装备道具
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;

        UseWearItemGetKeyDown = new UnityAction<IPlayerWearItemController>(UseWearItemGetKeyDownAction);
        return this;
    }

    //使用装备的道具
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        if (!(playerWearItemController is PlayerWearItemController))
        {
            return;
        }

        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse)
        {
            return;
        }
        // Unlike the drone, the cooldown starts on the key press, not when the effect ends.
        wearItemController.AllowUse = false;
        //进入CD时间（不触发效果)
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        // Facing is read when the key is pressed, not when the box arrives. right.x > 0 picks the
        // _Right prefab; otherwise _Left is used.
        string directionEffectPrefab = ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left";
        //创建道具掉落盒子
        CreateItemBox(ec_ItemBox =>
        {
            ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "FallingGreatSword/Effect_FallingGreatSword" + directionEffectPrefab, ownerPlayerController, (Vector2)ec_ItemBox.transform.position, Quaternion.identity, ec_FallingGreatSword =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_FallingGreatSword.gameObject, SoundResourcesPrefabsPath + "FallingGreatSword/FallingGreatSword", audioSource =>
                {
                    audioSource.Play();
                });

                // Damage is the item value raised by the owner's attack bonus, so 20 with a bonus
                // of 0.5 gives 30. Crit chance adds the owner's total to the item's, and without
                // an owner only the item values count.
                float hurtValue = PlayerWearItemData.ItemHurtValue;
                float attackPowerStrengthenPercentage = 0;
                float itemCritProbability = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    itemCritProbability += ownerPlayerController.TotalCritProbability;
                }
                hurtValue += hurtValue * attackPowerStrengthenPercentage;                       //增加伤害百分比
                ec_FallingGreatSword.SetHurtValue(hurtValue);
                ec_FallingGreatSword.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
                ec_FallingGreatSword.SetIsNeedHitGoundWallEffect(false);
                ec_FallingGreatSword.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FallingGreatSword/Effect_Hit");
                // Entry 5 opens the collider and entry 25 closes it, so the sword can hurt only
                // between those two keys of the effect.
                ec_FallingGreatSword.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { 5, () => ec_FallingGreatSword.OpenClosedCollider(true, true, Vector3.zero, 0, Vector3.zero) },
                    { 25, () => ec_FallingGreatSword.OpenClosedCollider(false, true, Vector3.zero, 0, Vector3.zero) }
                });
            });
        });
    }
}
