/*
 * Calls a shower of snow flakes across the camera view that freeze the living enemies they hit. A
 * use starts the cooldown and plays one sound at the owner. It then hands a spawn callback to
 * StartCountdownTiming with 0.1 s and 40 under the key UseWearItemFallingSnow. Each call spawns
 * one flake and fires it diagonally down toward the lower camera corner on the owner's facing
 * side. EffectiveUsingTime, set in InitialPlayerWearItem, is the freeze length given to hit
 * enemies.
 */
using System;
using UnityEngine;
using DG.Tweening;
using static ToolExpand;
using UnityEngine.Events;

public class WearItem_FallingSnowController : PlayerWearItemController
{
    /// <summary>
    /// 初始化装备道具
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // The value 2 is read later as the freeze duration for each hit enemy.
        EffectiveUsingTime = 2;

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
        // The cooldown starts at once, while flakes keep spawning from the countdown callback.
        wearItemController.AllowUse = false;
        //进入CD时间（不触发效果)
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position, SoundResourcesPrefabsPath + "FallingSnow/FallingSnow", ownerPlayerController, audioSource =>
        {
            audioSource.Play();
        });

        int countdownCount = 40;
        float intervalTime = .1f;
        string effectPrefabPath = LoadResourcesPrefabsPath + "FallingSnow/Effect_Snow";
        // Facing right tilts flakes -45 degrees about Z (down and right), facing left -135 (down
        // and left). direction is that rotated right axis, for example (0.71, -0.71, 0) at -45.
        Quaternion quaternion = ownerPlayerController.BodyDirection.right.x > 0 ? Quaternion.AngleAxis(-45, Vector3.forward) : Quaternion.AngleAxis(-135, Vector3.forward);
        Vector3 direction = quaternion * Vector3.right;
        //开始倒计时
        wearItemController.StartCountdownTiming(ownerPlayerController, "UseWearItemFallingSnow", intervalTime, countdownCount, () =>
        {
            Vector3 targetPosition = new Vector3(direction.x > 0 ? BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x :
                BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeBottom.y);
            // The spawn point is the lower right or left camera corner plus twice CameraHalf.x
            // along the angle step + 180. Facing right with step -45, that is (-0.71, 0.71) times
            // that length, so the flake starts up-left of the corner and flies straight at it.
            // Other steps scatter the start across a 45 degree arc.
            float step = direction.x > 0 ? UnityEngine.Random.Range(-60f, -15f) : UnityEngine.Random.Range(-165f, -120f);
            Vector3 createPosition = targetPosition + (Quaternion.AngleAxis(180f, Vector3.forward) * (Quaternion.AngleAxis(step, Vector3.forward) *
                Vector3.right * BaseSingleManage<CameraManage>.Instance.CameraHalf.x * 2));
            ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, quaternion, effectController =>
            {
                // Each flake lasts 2.15 s and is pushed with force 25 along its right axis. That
                // axis is the same direction for every flake of this use.
                effectController.SetAllowExistTime(2.15f);
                float hurtValue = PlayerWearItemData.ItemHurtValue;
                float attackPowerStrengthenPercentage = 0;
                float itemCritProbability = PlayerWearItemData.ItemCritProbability;
                if (ownerPlayerController)
                {
                    attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                    itemCritProbability += ownerPlayerController.TotalCritProbability;
                }
                hurtValue += hurtValue * attackPowerStrengthenPercentage;                       //增加伤害百分比
                effectController.SetHurtValue(hurtValue);
                effectController.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));

                effectController.OpenClosedCollider(true, true, Vector3.zero, 0, Vector3.zero);
                effectController.AddForce(effectController.transform.right * 25f);
                // On a hit, a living enemy is frozen for EffectiveUsingTime and the flake returns
                // to the pool, so a flake stops at its first living target. Dead enemies are
                // passed through.
                effectController.SetHurtEndCallBack(enemyController =>
                {
                    if (enemyController && !enemyController.IsDeath)
                    {
                        enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, EffectiveUsingTime, 0, null, 0, null);
                        effectController.PushPool();
                    }
                });
            });
        });
    }
}
