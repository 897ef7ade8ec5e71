/*
 * Throws an incendiary bomb that arcs away from the player and, when it first touches ground,
 * turns into an explosion and a row of flames along the floor. On use the item enters cooldown and
 * the bomb effect is spawned with an upward force. Its enter and stay trigger callbacks pin it to
 * surfaces; a ground-like hit returns it to the pool, spawns the explosion, and walks raycasts
 * right and then left to place flames. Each flame opens its collider for a window and sets enemies
 * standing in it burning, with damage scaled by the owner's attack bonus. InitialPlayerWearItem
 * must run before use, because it wires the key-down delegate and the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;

/// <summary>
/// 燃烧弹控制器。继承自PlayerWearItemController。
/// </summary>
public class WearItem_IncendiaryBombController : PlayerWearItemController
{
    // 初始化玩家佩戴物品。
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // PlayerWearItemData is read on the next line, so a data object must be passed despite the
        // null default. Its ItemCDTime becomes the cooldown applied on every throw.
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // 设置使用物品按下委托。
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    // 佩戴物品的按下事件。
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // With no argument the item acts on itself. A controller that is not a
        // PlayerWearItemController, or one whose AllowUse is false, makes the call return without
        // effect.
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
        // 使用WearItem后马上进入CD状态。
        playerWearItemController_Player.EnterCDState(playerWearItemController_Player.UseWearItemCDTime);
        // 生成燃烧弹特效。
        string effectPrefabPath = LoadResourcesPrefabsPath + "IncendiaryBomb/Effect_IncendiaryBomb";
        // The bomb spawns at the player's BodyDirection position. All setup runs in this callback
        // once the effect exists, so every trigger handler below captures the same
        // ec_IncendiaryBomb instance.
        CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position, Quaternion.identity, (EffectController ec_IncendiaryBomb) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_IncendiaryBomb.gameObject, (SoundResourcesPrefabsPath + "IncendiaryBomb/IncendiaryBomb"), (AudioSource audioSource) =>
            {
                audioSource.Play();
            });
            // 设置最大存在时间。
            ec_IncendiaryBomb.SetAllowExistTime(-1f);
            // 开启触发器。
            ec_IncendiaryBomb.OpenClosedCollider(true, true);
            // 力。
            ec_IncendiaryBomb.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2f + ownerPlayerController.BodyDirection.right.x * 15, 15f));
            // 添加碰撞触发事件。
            ec_IncendiaryBomb.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (Collider other) =>
            {
                // Only ground-like tags detonate the bomb. It is stopped, sent back to the pool
                // and snapped onto the surface it hit. Its snapped x and the top of the hit
                // collider's bounds then give the explosion point.
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                {
                    ec_IncendiaryBomb.rb.velocity = Vector3.zero;
                    ec_IncendiaryBomb.PushPool();
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_IncendiaryBomb.transform, other);

                    // 火焰爆炸坐标。
                    Vector3 effectFireflyExplosionPosition = new Vector3(ec_IncendiaryBomb.transform.position.x, other.bounds.max.y);
                    // 生成环形火云爆炸。
                    effectPrefabPath = LoadResourcesPrefabsPath + "IncendiaryBomb/Effect_IncendiaryBombExplosion";
                    // The explosion gets its sound, a hit effect path and an event table. The
                    // entry at key 5 shakes the camera for 0.15 with strength (15, 15), and the
                    // entry at key 10 does nothing.
                    CreateEffect(effectPrefabPath, ownerPlayerController, effectFireflyExplosionPosition, Quaternion.identity, (EffectController ec_Explosion) =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, (SoundResourcesPrefabsPath + "IncendiaryBomb/IncendiaryBombExplosion"), (AudioSource audioSource) =>
                        {
                            audioSource.Play();
                        });
                        // 设置取消触发受伤碰撞，用来判断敌人是否可以受到火云爆炸但没有受到的效果。
                        ec_Explosion.SetIsNeedHitGoundWallEffect(false);
                        // 设置受击特效预制体。
                        ec_Explosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "IncendiaryBomb/Effect_Hit");
                        // 事件
                        ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>
                        {
                            { 5, () =>
                                {
                                    // 摄像机抖动。
                                    BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15f, 15f));
                                }
                            },
                            { 10, () =>
                                {
                                }
                            },
                        });
                    });
                    // 间隔create
                    int interval_Create = 30;
                    // Flames are laid in steps of interval_Depth (0.5) from the landing point. The
                    // right pass runs i from 15 to 29 (15 steps) over offsets 0 to 7, and the left
                    // pass covers offsets 0.5 to 7.5 in 15 steps, so there are up to 30 flames
                    // across 15 units.
                    int singleInvertalIndex_Create = 0;
                    // 间隔depth
                    float interval_Depth = 0.5f;
                    // Each ground probe starts one unit above the step point and reaches 5 units
                    // down. Flames therefore only land on floor within 4 units below the point's
                    // height.
                    float distanceLength = 5f;
                    // 爆炸坐标
                    Vector3 tempEffectFireflyExplosionPosition = (Vector3)(Vector2)ec_IncendiaryBomb.transform.position;
                    RaycastHit hit;
                    for (int i = (interval_Create / 2); i < interval_Create; i++)
                    {
                        // The down ray must hit a ground-like tag on SceneObjectLayer. On a miss,
                        // or on any other tag, this step gets no flame, but the walk continues.
                        if (Physics.Raycast(new Ray(effectFireflyExplosionPosition + Vector3.up, Vector3.down), out hit, distanceLength, LayerMask.GetMask("SceneObjectLayer")))
                        {
                            if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround") || hit.transform.CompareTag("GroundSlope"))
                            {
                                // 设置火焰坐标y轴为地面。
                                effectFireflyExplosionPosition.y = hit.point.y;
                                // 生成火焰。
                                CreateSingleFlameEffect(effectFireflyExplosionPosition);
                            }
                        }
                        // A wall within one step to the right ends the right pass before the point
                        // moves, so no flame is placed past that wall.
                        if (Physics.Raycast(new Ray(effectFireflyExplosionPosition, Vector3.right), out hit, interval_Depth, LayerMask.GetMask("SceneObjectLayer")))
                        {
                            if (hit.transform.CompareTag("Wall"))
                            {
                                break;
                            }
                        }
                        // The next point is rebuilt from the base rather than from the last point.
                        // This also drops the floor height written into y above.
                        effectFireflyExplosionPosition = tempEffectFireflyExplosionPosition + (Vector3.right) * (singleInvertalIndex_Create + 1) * interval_Depth;
                        ++singleInvertalIndex_Create;
                    }
                    // Resetting the counter and the point makes the left pass start from the same
                    // base as the right pass.
                    singleInvertalIndex_Create = 0;
                    effectFireflyExplosionPosition = tempEffectFireflyExplosionPosition;
                    for (int i = 0; i < (interval_Create / 2); i++)
                    {
                        // The left pass checks for a wall first, then moves one step and probes.
                        // Its first flame therefore sits 0.5 left of the base; the base itself is
                        // only covered by the right pass.
                        if (Physics.Raycast(new Ray(effectFireflyExplosionPosition, Vector3.left), out hit, interval_Depth, LayerMask.GetMask("SceneObjectLayer")))
                        {
                            if (hit.transform.CompareTag("Wall"))
                            {
                                break;
                            }
                        }
                        effectFireflyExplosionPosition = tempEffectFireflyExplosionPosition + (Vector3.left) * (singleInvertalIndex_Create + 1) * interval_Depth;
                        if (Physics.Raycast(new Ray(effectFireflyExplosionPosition + Vector3.up, Vector3.down), out hit, distanceLength, LayerMask.GetMask("SceneObjectLayer")))
                        {
                            if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround") || hit.transform.CompareTag("GroundSlope"))
                            {
                                // 设置火焰坐标y轴为地面。
                                effectFireflyExplosionPosition.y = hit.point.y;
                                // 生成火焰。
                                CreateSingleFlameEffect(effectFireflyExplosionPosition);
                            }
                        }
                        ++singleInvertalIndex_Create;
                    }
                }
                else if (other.transform.CompareTag("Wall"))
                {
                    // A wall contact only snaps the bomb to the wall. The bomb stays active and
                    // does not explode.
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_IncendiaryBomb.transform, other);
                }
            });
            // While the bomb rests inside any ground-like or wall collider, each stay callback
            // snaps it to that collider again.
            ec_IncendiaryBomb.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (Collider other) =>
            {
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                {
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_IncendiaryBomb.transform, other);
                }
            });
        });
    }

    // 生成单个火焰特效。
    private void CreateSingleFlameEffect(Vector3 createPosition)
    {
        // 如果三维坐标为无穷大，则取消生成。
        if (createPosition.Equals(Vector3.negativeInfinity))
        {
            return;
        }
        string effectPrefabPath = LoadResourcesPrefabsPath + "IncendiaryBomb/Effect_SingleFlame";
        // Each flame loops its sound and is set to hurt on trigger stay. Its event entries at key
        // 5 and key 225 (15 * 15) open and then close its collider, which bounds the window in
        // which enemies can be set burning.
        CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity, (EffectController effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, (SoundResourcesPrefabsPath + "IncendiaryBomb/SingleFlame"), (AudioSource audioSource) =>
            {
                audioSource.loop = true;
                audioSource.Play();
            }, true);
            effectController.SetIsTriggerStayHurt(true);
            // 事件
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 5, () =>
                    {
                        // 开启特效table中的触发器。
                        effectController.OpenClosedCollider(true, true);
                    }
                },
                { 15 * 15, () =>
                    {
                        // 关闭特效table中的触发器。
                        effectController.OpenClosedCollider(false, true);
                    }
                },
            });
            // 开始给特效table进行添加触发回调处理。
            float attackPower = 5f;
            float totalAttackPowerStrengthenPercentage = 0f;
            float totalCritProbability = PlayerWearItemData.ItemCritProbability;
            // Without an owner both bonuses stay at their starting values, so the flame uses the
            // plain base damage of 5.
            if (ownerPlayerController)
            {
                totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                totalCritProbability += ownerPlayerController.TotalCritProbability;
            }
            // For example, with TotalAttackPowerStrengthenPercentage 0.2 the result is 5 + 5 * 0.2
            // = 6. It is computed once when the flame spawns and captured by the callback below.
            attackPower += attackPower * totalAttackPowerStrengthenPercentage;
            // A stay callback, rather than an enter callback, also catches enemies that walk in
            // later, and enemies whose burning ended while they are still inside, for as long as
            // the collider is open.
            effectController.AddOnTriggerStayCallBack("Stay_Enemy", (Collider other) =>
            {
                if (other.transform.CompareTag("Enemy"))
                {
                    EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                    // Objects tagged Enemy that lack an EnemyController, and enemies that are
                    // already dead, are skipped.
                    if (!enemyController || enemyController.IsDeath)
                    {
                        return;
                    }
                    // An enemy that is already burning is skipped, so its current burning is left
                    // as it is. Otherwise burning is added with a duration of 4 and attackPower
                    // passed as its value.
                    if (!enemyController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.燃烧))
                    {
                        enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.燃烧, 4f, attackPower);
                    }
                }
            });
        });
    }
}
