/*
 * Launches a fireball from above the screen down onto an item box. A use starts the cooldown; then
 * CreateItemBox's callback picks a start point up the diagonal from the box toward the camera's
 * top edge. It spawns the fireball there, turned back toward the box. A hit deals scaled damage
 * and adds a burn whose value uses the same attack bonus.
 */
using UnityEngine;
using DG.Tweening;
using static ToolExpand;
using UnityEngine.Events;

public class WearItem_FireballSpellController : PlayerWearItemController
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
        wearItemController.AllowUse = false;
        //进入CD时间（不触发效果)
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        //创建道具掉落盒子
        CreateItemBox(ec_ItemBox =>
        {
            // The Vector2 cast drops z so the fireball's path lies in the XY plane.
            Vector3 createPosition = (Vector2)ec_ItemBox.transform.position;
            float quaternionAngleY = ownerPlayerController.BodyDirection.right.x > 0 ? -45 : 135;
            float distance = (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y - createPosition.y) / Mathf.Cos(45);
            Quaternion quaternion = Quaternion.AngleAxis(quaternionAngleY, ownerPlayerController.BodyDirection.forward);
            // The offset is the body's right axis rotated by quaternion, then flipped by -right.x.
            // With right (1, 0, 0) and forward (0, 0, 1), the rotation gives (0.71, -0.71, 0) and
            // the flip gives (-0.71, 0.71, 0). The fireball therefore starts up-left of the box,
            // and its own right axis, under the same rotation, points back down at it.
            Vector3 targetPosition = createPosition + quaternion * ownerPlayerController.BodyDirection.right * -ownerPlayerController.BodyDirection.right.x * distance;
            ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "FireballSpell/Effect_Fireball", ownerPlayerController, targetPosition, quaternion, ec_Fireball =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Fireball.gameObject, SoundResourcesPrefabsPath + "FireballSpell/FireballSpell", audioSource =>
                {
                    audioSource.Play();
                });

                float hurtValue = PlayerWearItemData.ItemHurtValue;
                float attackPowerStrengthenPercentage = 0;
                float itemCritProbability = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    itemCritProbability += ownerPlayerController.TotalCritProbability;
                }
                // Damage is the item value * (1 + the owner's attack bonus).
                // attackPowerStrengthenPercentage stays in scope so the burn below can reuse it.
                hurtValue += hurtValue * attackPowerStrengthenPercentage;                       //增加伤害百分比
                ec_Fireball.SetHurtValue(hurtValue);
                ec_Fireball.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
                ec_Fireball.SetIsNeedHitGoundWallEffect(false);
                ec_Fireball.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FireballSpell/Effect_Hit");

                ec_Fireball.OpenClosedCollider(true, true, Vector3.zero, 0, Vector3.zero);
                // A force of 35 along the rotated right axis sends the fireball toward the box.
                ec_Fireball.AddForce(ec_Fireball.transform.right * 35f);
                ec_Fireball.SetHurtEndCallBack(enemyController =>               //增加燃烧特效
                {
                    if (enemyController && !enemyController.IsDeath)
                    {
                        // The burn value starts at 5 and gets the same bonus, so a bonus of 0.2
                        // gives 6. It is passed with 4 to AddCharacterEffectStatus for living
                        // enemies only.
                        float addFireHurtValue = 5;
                        addFireHurtValue += addFireHurtValue * attackPowerStrengthenPercentage;
                        enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 4, addFireHurtValue, null, 0, null);
                    }
                });
            });
        });
    }
}
