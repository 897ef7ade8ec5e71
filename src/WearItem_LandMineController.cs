/*
 * Throws a land mine that falls under gravity, settles on the ground it touches, and explodes when
 * an enemy then touches it. On use the item is blocked, put into cooldown, and the mine effect is
 * launched with an upward force. A per-throw isStartHurt flag, shared by the enter and stay
 * callbacks, keeps enemies from setting the mine off while it is still in flight. The explosion is
 * given ItemHurtValue scaled by the owner's bonuses and a crit roll; it shakes the camera and
 * stuns each enemy that enters it for EffectiveUsingTime.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 地雷控制器。继承自PlayerWearItemController。
/// </summary>
public class WearItem_LandMineController : PlayerWearItemController
{
    // 初始化玩家佩戴物品。
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // EffectiveUsingTime is also the stun duration that the explosion applies to enemies.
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
        // Clearing AllowUse before the cooldown starts means repeat calls hit the early return
        // above until something sets it back.
        playerWearItemController_Player.AllowUse = false;
        // 使用WearItem后马上进入CD状态。
        playerWearItemController_Player.EnterCDState(playerWearItemController_Player.UseWearItemCDTime);
        // 生成地雷特效。
        string effectPrefabPath = LoadResourcesPrefabsPath + "LandMine/Effect_LandMine";
        CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position, Quaternion.identity, (EffectController ec_LandMine) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_LandMine.gameObject, (SoundResourcesPrefabsPath + "LandMine/LandMine"), (AudioSource audioSource) =>
            {
                        audioSource.Play();
            });
            // Each throw gets its own isStartHurt flag, captured by both trigger callbacks below.
            bool isStartHurt = false;

            // 设置最大存在时间。
            ec_LandMine.SetAllowExistTime(-1f);
            // 开启触发器。
            ec_LandMine.OpenClosedCollider(true, true);
            // Gravity is on during flight and switched off on landing. For the force below, a
            // player x velocity of 4 while facing right gives (4 / 2 + 15, 15) = (17, 15).
            ec_LandMine.rb.useGravity = true;
            // 力。
            ec_LandMine.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2f + ownerPlayerController.BodyDirection.right.x * 15, 15f));
            ec_LandMine.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (Collider other) =>
            {
                // Landing on a ground-like tag stops, pins and arms the mine. Entering a wall only
                // snaps the mine to it without arming it.
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                {
                    // 设置为不受重力影响。
                    ec_LandMine.rb.useGravity = false;
                    ec_LandMine.rb.velocity = Vector3.zero;
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_LandMine.transform, other);
                    isStartHurt = true;
                }
                else if (other.transform.CompareTag("Wall"))
                {
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_LandMine.transform, other);
                }
                else if (other.transform.CompareTag("Enemy"))
                {
                    // Touching an enemy before the mine is armed does nothing, so enemies met in
                    // flight do not trigger it.
                    if (!isStartHurt)
                    {
                        return;
                    }
                    // The mine returns to the pool, and the blast is placed at its x and y with z
                    // set to 0.
                    ec_LandMine.PushPool();
                    CreateLandMineExplosionEffect((Vector3)(Vector2)ec_LandMine.transform.position);
                }
            });
            // Unlike the enter callback, the stay callback also arms the mine on walls. It then
            // detonates on an enemy that was already inside its trigger.
            ec_LandMine.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (Collider other) =>
            {
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                {
                    isStartHurt = true;
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_LandMine.transform, other);
                }
                else if (other.transform.CompareTag("Enemy"))
                {
                    if (!isStartHurt)
                    {
                        return;
                    }
                    ec_LandMine.PushPool();
                    CreateLandMineExplosionEffect((Vector3)(Vector2)ec_LandMine.transform.position);
                }
            });
        });
    }

    // 创建地雷爆炸特效。
    private void CreateLandMineExplosionEffect(Vector3 createPosition)
    {
        // 如果三维坐标为无穷大，则取消生成。
        if (createPosition.Equals(Vector3.negativeInfinity))
        {
            return;
        }
        string effectPrefabPath = LoadResourcesPrefabsPath + "LandMine/Effect_LandMineExplosion";
        CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity, (EffectController ec_LandMineExplosion) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_LandMineExplosion.gameObject, (SoundResourcesPrefabsPath + "LandMine/LandMineExplosion"), (AudioSource audioSource) =>
            {
                audioSource.Play();
            });
            // 设置伤害值。
            float attackPower = PlayerWearItemData.ItemHurtValue;
            // For example, ItemHurtValue 20 with a 0.5 bonus gives 20 + 20 * 0.5 = 30. The crit
            // odds are the item's plus the owner's, rolled once for the whole blast.
            float totalAttackPowerStrengthenPercentage = 0f;
            float totalCritProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController)
            {
                totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                totalCritProbability += ownerPlayerController.TotalCritProbability;
            }
            attackPower += attackPower * totalAttackPowerStrengthenPercentage;
            ec_LandMineExplosion.SetHurtValue(attackPower);

            ec_LandMineExplosion.SetIsCrit(RandomProbability(totalCritProbability));
            // 设置取消触发受伤碰撞，用来判断敌人是否可以受到火云爆炸但没有受到的效果。
            ec_LandMineExplosion.SetIsNeedHitGoundWallEffect(false);
            // 设置受击特效预制体。
            ec_LandMineExplosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "LandMine/Effect_Hit");

            // 事件。
            ec_LandMineExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 0, () =>
                    {
                        // 开启特效table中的触发器。
                        ec_LandMineExplosion.OpenClosedCollider(true, true);
                    }
                },
                { 5, () =>
                    {
                        // The collider is open from key 0 to key 20 of the event table, with a
                        // camera shake at key 5. Only enemies that enter during that window are
                        // stunned.
                        BaseSingleManage<CameraManage>.Instance.Shake(0.2f, new Vector3(10, 35));
                    }
                },
                { 20, () =>
                    {
                        // 关闭特效table中的触发器。
                        ec_LandMineExplosion.OpenClosedCollider(false, true);
                    }
                },
            });
            // 开始给特效table进行添加触发回调处理。
            ec_LandMineExplosion.AddOnTriggerEnterCallBack("Enter_Enemy", (Collider other_LandMineExplosion) =>
            {
                if (other_LandMineExplosion.transform.CompareTag("Enemy"))
                {
                    // Objects tagged Enemy with no EnemyController, and enemies that are already
                    // dead, receive no stun.
                    EnemyController enemyController = other_LandMineExplosion.GetComponent<EnemyController>();
                    if (!enemyController || enemyController.IsDeath)
                    {
                        return;
                    }
                    enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, EffectiveUsingTime);
                }
            });
        });
    }
}
