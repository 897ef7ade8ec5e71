/*
 * Calls down a volley of flying swords over EffectiveUsingTime. On use the item is blocked, the
 * cooldown starts and a sound plays at the player. A countdown timer then calls a spawner on each
 * tick, which places a fan of swords at points measured back from the camera's lower edge on the
 * facing side. Each sword is tilted off the body rotation and pushed along its own right once its
 * collider opens. Damage and crit are worked out for each sword as it spawns, and the number of
 * swords per tick alternates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;

/// <summary>
/// 斜飞剑雨控制器。继承自PlayerWearItemController。
/// </summary>
public class WearItem_ObliqueSwordRainController : PlayerWearItemController
{
    // 初始化玩家佩戴物品。
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        EffectiveUsingTime = 4f;
        // 设置使用物品按下委托。
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    // 佩戴物品的按下事件。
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
        PlayerWearItemController playerWearItemController_Player = playerWearItemController as PlayerWearItemController;
        if (!playerWearItemController_Player.AllowUse)
        {
            return;
        }
        // Clearing AllowUse makes repeat calls return early until something sets it back.
        playerWearItemController_Player.AllowUse = false;
        // 使用WearItem后马上进入CD状态。
        playerWearItemController_Player.EnterCDState(playerWearItemController_Player.UseWearItemCDTime);
        // 播放特效音效。
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position, (SoundResourcesPrefabsPath + "ObliqueSwordRain/ObliqueSwordRain"), ownerPlayerController, (AudioSource audioSource) =>
        {
            audioSource.Play();
        });

        // 生成斜飞剑。
        string effectPreabsPath = LoadResourcesPrefabsPath + "ObliqueSwordRain/Effect_FallingSword";
        // Swords are rotated -30 degrees about z from the body rotation. This rotation and the
        // facing direction are read once, so the whole volley keeps the facing it was cast with.
        Quaternion quaternion = ownerPlayerController.BodyDirection.rotation * Quaternion.AngleAxis(-30, Vector3.forward);
        // 角色朝向。
        Vector3 direction = ownerPlayerController.BodyDirection.right;
        // 摄像机中心离飞剑生成位置的最大边界距离，就是摄像机中心到摄像机右侧或左侧距离 * 2.25f。
        float distanceX = BaseSingleManage<CameraManage>.Instance.CameraHalf.x * 2.25f;
        // 生成物体的间隔时间。
        float interval = 1 / 4f;
        // 单次生成数量。
        int singleCreateCount = 3;
        // 间隔增加数量。
        int additionalCount = -1;
        // 总循环次数。
        int totalCount = Mathf.RoundToInt((EffectiveUsingTime) / interval);
        // With EffectiveUsingTime 4 and interval 0.25, totalCount is RoundToInt(16) = 16 ticks of
        // the callback below.
        ToolExpand.TimeExpand.StartCountdownTiming(playerWearItemController_Player, ownerPlayerController, "CreateObliqueSwordRainEffect", interval, totalCount, () =>
        {
            // 飞剑的y轴全都相同，在摄像机的下落边界内计算。
            float x_Different = direction.x > 0 ? (BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x) :
                                BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x;
            // The camera range is read on every tick, so later swords follow the camera as it
            // moves.
            float y = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeBottom.y;
            Vector3 singleFallingSwordBasePosition = new Vector3(x_Different, y);
            // The fan step for 3 swords is 60 / 4 = 15 degrees, giving 15, 30 and 45. For 2 swords
            // it is 20, giving 20 and 40.
            float singleAngle_Different = 60f / (singleCreateCount + 1);
            for (int i = 0; i < singleCreateCount; i++)
            {
                // Each point starts at the leading lower corner and goes distanceX back against
                // the facing, rotated by the step angle with its sign set by direction.x. Facing
                // right, the 15 degree sword sits about (-0.97, 0.26) times distanceX from the
                // corner.
                Vector3 singleFallingSwordPosition = singleFallingSwordBasePosition + (Quaternion.AngleAxis(singleAngle_Different * (i + 1) * -direction.x, Vector3.forward) * -direction * distanceX);
                CreateEffect(effectPreabsPath, ownerPlayerController, singleFallingSwordPosition, quaternion, (EffectController effectController) =>
                {
                    // 设置伤害值。
                    float attackPower = PlayerWearItemData.ItemHurtValue;
                    // These values are evaluated for each sword as it spawns, so bonus changes
                    // during the volley only affect later swords. Crit is rolled separately for
                    // each sword.
                    float totalAttackPowerStrengthenPercentage = 0f;
                    float totalCritProbability = PlayerWearItemData.ItemCritProbability;
                    if (ownerPlayerController)
                    {
                        totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                        totalCritProbability += ownerPlayerController.TotalCritProbability;
                    }
                    attackPower += attackPower * totalAttackPowerStrengthenPercentage;
                    effectController.SetHurtValue(attackPower);

                    effectController.SetIsCrit(ToolExpand.RandomProbability(totalCritProbability));
                    // 设置取消触发受伤碰撞，用来判断敌人是否可以受到火云爆炸但没有受到的效果。
                    effectController.SetIsNeedHitGoundWallEffect(false);
                    // 设置受击特效预制体。
                    effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "ObliqueSwordRain/Effect_Hit");
                    // 设置最大存在时间。
                    effectController.SetAllowExistTime(1.75f);
                    // 事件
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        { 5, () =>
                            {
                                // 开启特效table中的触发器。
                                effectController.OpenClosedCollider(true, true);
                                // 力。
                                effectController.AddForce(effectController.transform.right * 50);
                            }
                        },
                    });
                });
            }
            // 改变下一次生成的数量及数量增减。
            singleCreateCount += additionalCount;
            // The count alternates 3, 2, 3, 2 because the step flips sign after each use: 3 + -1 =
            // 2, then 2 + 1 = 3. Over 16 ticks this gives 8 * 3 + 8 * 2 = 40 swords.
            additionalCount = -additionalCount;
        }, null, null, null, null, interval, TimeEnum.deltaTime);
    }
}
