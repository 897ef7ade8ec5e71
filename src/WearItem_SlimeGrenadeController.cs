/*
 * Throws a slime grenade from the player's body in an arc. When it touches ground, through-ground
 * or slope, it goes back to the pool and an explosion effect is made on the top face of the
 * touched surface. A row of slime patches is then laid along that surface in both directions.
 * Damage and crit chance are computed once, when the grenade spawns, and captured by the explosion
 * closure. Each slime patch holds back enemies inside it against their horizontal motion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 效果标题: 史莱姆手雷的作用效果。
/// </summary>
public class WearItem_SlimeGrenadeController:PlayerWearItemController
{
    /// <summary>
    /// Stores the item data, copies its cooldown time, binds the key-down action and returns this.
    /// The data argument is read at once, so a real value must be passed.
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// A null argument means this controller. Anything else that is not a PlayerWearItemController,
    /// or has AllowUse false, is ignored. Use is locked and the cooldown started before anything
    /// spawns, so repeated presses during the throw do nothing.
    /// </summary>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (playerWearItemController is PlayerWearItemController == false) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (wearItemController.AllowUse == false) return;
        wearItemController.AllowUse = false;
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        string effectPrefabPath = LoadResourcesPrefabsPath + "SlimeGrenade/Effect_SlimeGrenade";
        CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position, Quaternion.identity, (ec_Grenade) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Grenade.gameObject,
                 SoundResourcesPrefabsPath + "SlimeGrenade/SlimeGrenade", (AudioSource audioSource) =>
                 {
                   audioSource.Play();
                 });

            float attackPower = PlayerWearItemData.ItemHurtValue;
            float totalAttackPowerStrengthenPercentage = 0.0f;
            float critProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController)
            {
                totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                critProbability += ownerPlayerController.TotalCritProbability;
            }
            // For example, ItemHurtValue 100 with an owner total of 0.25 gives 100 + 100 * 0.25 =
            // 125. Crit chance is the item's value plus the owner's, with no clamp here.
            attackPower = attackPower + attackPower * totalAttackPowerStrengthenPercentage;

            ec_Grenade.SetAllowExistTime(-1.0f);
            ec_Grenade.OpenClosedCollider(true);
            // The force is half the owner's horizontal velocity plus 15 along the facing, with 15
            // upward. Running right at 4 gives (17, 15); standing still facing left gives (-15,
            // 15).
            ec_Grenade.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2.0f + ownerPlayerController.BodyDirection.right.x * 15.0f, 15.0f));

            // Only ground, through-ground and slope set off the explosion; a wall contact just
            // aligns the grenade.
            ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (other) =>
            {
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                {
                    ec_Grenade.rb.velocity = Vector3.zero;
                    ec_Grenade.PushPool();
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                    // This point, at the grenade's x and the surface's bounds top, is also where
                    // the slime row starts.
                    Vector3 createPosition_Explosion = new Vector3(ec_Grenade.transform.position.x, other.bounds.max.y);
                    effectPrefabPath = LoadResourcesPrefabsPath + "SlimeGrenade/Effect_SlimeGrenadeExplosion";
                    CreateEffect(effectPrefabPath, ownerPlayerController, createPosition_Explosion, Quaternion.identity, (ec_Explosion) =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject,
                       SoundResourcesPrefabsPath + "SlimeGrenade/SlimeGrenadeExplosion", (AudioSource audioSource) =>
                       {
                           audioSource.Play();
                       });
                        ec_Explosion.SetHurtValue(attackPower);
                        ec_Explosion.SetIsCrit(RandomProbability(critProbability));
                        ec_Explosion.SetIsNeedHitGoundWallEffect(false);
                        ec_Explosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SlimeGrenade/Effect_Hit");
                        // The collider is opened with a camera shake by the action under key 5 and
                        // closed by the one under key 20.
                        ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                        {
                            {5,()=>
                            {
                                BaseSingleManage<CameraManage>.Instance.Shake(0.15f,new Vector3(15,15));
                                ec_Explosion.OpenClosedCollider(true);
                            }
                            },
                            {20,()=>
                            {
                                ec_Explosion.OpenClosedCollider(false);
                            }
                            }
                        });
                    });

                    /* 在地面/坡生成史莱姆性质的效果物体。*/
                    int maxChangeAreaCount = 30; // 改变区域的最大值
                    int currentChangeAreaCount = 0; // 当前已改变过的区域值
                    float maxCheckDistance = 0.5f; // 每格检测距离
                    float maxSingleRayMaxDistance = 5.0f; // 每格发射射线检测的最大距离
                    Vector3 singleCreatePosition = createPosition_Explosion;
                    Vector3 targetCreatePosition = singleCreatePosition;
                    // This loop starts at 15 and stops at 30, which gives 15 steps to the right.
                    int checkAreaCount = maxChangeAreaCount / 2;
                    RaycastHit rH_GroundSlope;
                    /* 向右检测，生成史莱姆效果。*/
                    while (checkAreaCount < maxChangeAreaCount)
                    {
                        // Each step casts 5 units down from 1 above the step point, so surfaces
                        // from 1 above to 4 below get a patch at the hit height. A step where the
                        // ray hits nothing, or a different tag, stays empty.
                        if (Physics.Raycast(new Ray(targetCreatePosition + Vector3.up, Vector3.down), out rH_GroundSlope, maxSingleRayMaxDistance,
                          LayerMask.GetMask("SceneObjectLayer")) && (rH_GroundSlope.transform.CompareTag("Ground") || rH_GroundSlope.transform.CompareTag("ThroughGround")
                            || rH_GroundSlope.transform.CompareTag("GroundSlope")))
                        {
                            targetCreatePosition.y = rH_GroundSlope.point.y;
                            CreateSingleSlimeEffect(targetCreatePosition);
                        }
                        RaycastHit rH_RightWall;
                        // This check runs after the patch is placed and looks 0.5 ahead, so a wall
                        // within one cell stops the row just after it.
                        if (Physics.Raycast(new Ray(targetCreatePosition, Vector3.right), out rH_RightWall,
                          maxCheckDistance, LayerMask.GetMask("SceneObjectLayer")) && rH_RightWall.transform.CompareTag("Wall"))
                        {
                            break;
                        }
                        // Offsets are taken from the explosion point, which drops the snapped y,
                        // so right-side patches sit at 0, 0.5, … 7.0.
                        targetCreatePosition = singleCreatePosition + Vector3.right * (currentChangeAreaCount + 1) * maxCheckDistance;
                        checkAreaCount++;
                        currentChangeAreaCount++;
                    }

                    /* 向左检测，生成史莱姆效果。*/
                    currentChangeAreaCount = 0;
                    targetCreatePosition = singleCreatePosition;
                    int currentIterationAreaCount = 0;
                    // Here the wall check comes before each move and the first step is already one
                    // cell out. Left patches therefore sit at -0.5 through -7.5, and the centre
                    // cell is not placed twice.
                    while (currentIterationAreaCount < maxChangeAreaCount / 2)
                    {
                        RaycastHit rH_LeftWall;
                        if (Physics.Raycast(new Ray(targetCreatePosition, Vector3.left), out rH_LeftWall,
                         maxCheckDistance, LayerMask.GetMask("SceneObjectLayer")) && rH_LeftWall.transform.CompareTag("Wall"))
                        {
                            break;
                        }
                        targetCreatePosition = singleCreatePosition + Vector3.left * (currentChangeAreaCount + 1) * maxCheckDistance;

                        if (Physics.Raycast(new Ray(targetCreatePosition + Vector3.up, Vector3.down), out rH_GroundSlope, maxSingleRayMaxDistance,
                         LayerMask.GetMask("SceneObjectLayer")) && (rH_GroundSlope.transform.CompareTag("Ground") || rH_GroundSlope.transform.CompareTag("ThroughGround")
                            || rH_GroundSlope.transform.CompareTag("GroundSlope")))
                        {
                            targetCreatePosition.y = rH_GroundSlope.point.y;
                            CreateSingleSlimeEffect(targetCreatePosition);

                        }

                        currentIterationAreaCount++;
                        currentChangeAreaCount++;
                    }
                }

                if (other.transform.CompareTag("Wall")) ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
            });

            ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (other) =>
            {
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround")
                || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                {
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                }
            }
            );

        });
    }

    /// <summary>
    /// Spawns one slime patch; passing Vector3.negativeInfinity spawns nothing.
    /// </summary>
    private void CreateSingleSlimeEffect(Vector3 createPosition)
    {
        if (createPosition.Equals(Vector3.negativeInfinity)) return;
        CreateEffect(LoadResourcesPrefabsPath + "SlimeGrenade/Effect_SlimeGrenade_Slime", ownerPlayerController, createPosition, Quaternion.identity,
          (effectController) =>
          {
              // The patch's collider opens now and again under key 0, and closes under key 350.
              effectController.SetAllowExistTime(10.0f);
              effectController.OpenClosedCollider(true);
              effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
              {
                           {0,
                           () => effectController.OpenClosedCollider(true)
                           },
                           {350,
                           ()=>
                           {
                               effectController.OpenClosedCollider(false);
                           }
                           },
              });

              // Each stay callback moves a living, movable enemy back by 0.0035 of its horizontal
              // velocity. At velocity.x 10, that is 0.035 per callback. Enemies with no controller
              // or rigidbody, or with zero horizontal velocity, are left alone.
              effectController.SetOnTriggerStayCallBack((other) =>
              {
                  if (other.transform.CompareTag("Enemy"))
                  {
                      EnemyController ec_Enemy = other.transform.GetComponent<EnemyController>();
                      if (!ec_Enemy || !ec_Enemy.rb || ec_Enemy.IsDeath || ec_Enemy.IsNotMovePosition) return;
                      if (ec_Enemy.rb.velocity.x != 0)
                          ec_Enemy.transform.position = new Vector3(ec_Enemy.transform.position.x - ec_Enemy.rb.velocity.x * 0.0035f, ec_Enemy.transform.position.y);
                  }
              }
            );
          });
    }
}
