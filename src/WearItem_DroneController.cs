/*
 * Summons a drone that hovers behind and above its owner, hunts the nearest living enemy in a box
 * below it and fires at most one bullet per 0.5 s of owner time, until EventEnum.角色受伤 fires for
 * the owner or the item is uninstalled. UseWearItemGetKeyDownAction spawns the drone and gives it
 * a per-frame callback that follows, flips, aims and shoots. ec_DroneDictionary maps the
 * controller to its live drone and is shared with EndCallBack. EndCallBack pools the drone, stops
 * the using state and only then starts the cooldown. InstallPlayerWearItem registers
 * AllEndCallBack for the hurt event, and UninstallPlayerWearItem ends the drone and drops that
 * listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using static ToolExpand;
using UnityEngine.Events;

public class WearItem_DroneController : PlayerWearItemController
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
    private Dictionary<PlayerWearItemController, EffectController> ec_DroneDictionary = new Dictionary<PlayerWearItemController, EffectController>();
    /// <summary>
    /// Spawns one drone per use. No cooldown starts here: AllowUse stays false and the effective
    /// using state runs until EndCallBack starts the cooldown. While the drone lives, another press
    /// does nothing.
    /// </summary>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // A null argument means this controller itself; anything that is not a
        // PlayerWearItemController is ignored.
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
        // Clearing AllowUse before spawning blocks re-entry. EndCallBack also reads it and skips
        // controllers whose AllowUse is true.
        wearItemController.AllowUse = false;
        wearItemController.EnterEffectiveUsingState(0f);

        // createIndex is the number of drones already alive and staggers each new drone by (0.5,
        // 0.5). It is captured once, so later removals do not shift an existing drone's slot.
        int createIndex = ec_DroneDictionary.Count;
        // The slot is 1.5 units back along the body's right axis and 2 up, flattened to z = 0 by
        // the Vector2 cast. Example: a body at (4, 0, 3) facing right with createIndex 1 gives
        // (2.5, 2) + (0.5, 0.5) = (3, 2.5, 0).
        Vector3 createPosition = (Vector2)(ownerPlayerController.BodyDirection.position - ownerPlayerController.BodyDirection.right * 1.5f + Vector3.up * 2f) + Vector2.one * 0.5f * createIndex;
        string effectPrefabPath = LoadResourcesPrefabsPath + "Drone/Effect_Drone";
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, ownerPlayerController.BodyDirection.rotation, ec_Drone =>
        {
            // Dictionary.Add throws on a duplicate key, so an existing entry for this controller
            // is kept.
            if (!ec_DroneDictionary.ContainsKey(wearItemController))
            {
                ec_DroneDictionary.Add(wearItemController, ec_Drone);
            }

            // Unity's DontDestroyOnLoad only applies to root objects, so the drone is unparented
            // first and then survives scene loads.
            ec_Drone.transform.SetParent(null);
            DontDestroyOnLoad(ec_Drone.gameObject);
            ec_Drone.SetAllowExistTime(-1);

            Transform firePoint = ec_Drone.transform.FindTransformByName("FirePoint");
            Transform bodyDirection = ec_Drone.transform.FindTransformByName("BodyDirection");

            // These locals are captured by the update closure and persist between frames for this
            // drone. countdownTime starts at intervalTime, so the first shot fires as soon as a
            // target is found.
            float totalAngle = 0;
            float attackAngle = 0;
            float intervalTime = .5f;
            float countdownTime = intervalTime;
            float attackRangeX = 15f;
            float attackRangeY = 7.5f;
            Animator animator_Drone = ec_Drone.transform.GetChildComponent<Animator>();
            if (animator_Drone && bodyDirection)
            {
                // Direction receives the facing as -1 or 1, the rounded x of the drone's
                // BodyDirection.right.
                animator_Drone.SetFloat("Direction", Mathf.RoundToInt(bodyDirection.right.x));
            }
            ec_Drone.SetUpdateCallBack(() =>
            {
                // Once the owner or its BodyDirection is destroyed, a live drone returns to the
                // pool and its entry is removed instead of chasing a missing body.
                if (!ownerPlayerController || !ownerPlayerController.BodyDirection)
                {
                    if (ec_DroneDictionary[wearItemController])
                    {
                        ec_DroneDictionary[wearItemController].PushPool();
                        ec_DroneDictionary.Remove(wearItemController);
                    }
                    return;
                }

                // The slot is recomputed each frame with the same formula and captured
                // createIndex, so the drone follows the owner.
                Vector3 moveTargetPosition = (Vector2)(ownerPlayerController.BodyDirection.position - ownerPlayerController.BodyDirection.right * 1.5f + Vector3.up * 2f) + Vector2.one * 0.5f * createIndex;
                Vector3 moveDirection = (moveTargetPosition - ec_Drone.transform.position).normalized;
                float moveDistance = Vector3.Distance(ec_Drone.transform.position, moveTargetPosition);
                // moveDot is negative when the velocity points away from the slot, meaning the
                // drone overshot. That case falls to the else branch and stops the drone.
                float moveDot = Vector3.Dot(ec_Drone.rb.velocity, moveDirection);
                if (ec_Drone.transform.position != moveTargetPosition && moveDot >= 0)
                {
                    // Within 3.5 units a stopped drone stays stopped, so small owner moves do not
                    // make it jitter. A moving drone keeps flying until it passes the slot.
                    if (moveDistance <= 3.5f && ec_Drone.rb.velocity == Vector3.zero)
                    {
                        ec_Drone.rb.velocity = Vector3.zero;
                    }
                    else
                    {
                        // Speed grows with distance: 10 * (1 + d / 10) = 10 + d, so at d = 5 the
                        // drone moves at 15 units per second.
                        ec_Drone.rb.velocity = moveDirection * 10f * (1 + moveDistance / 10);
                    }
                }
                else
                {
                    ec_Drone.rb.velocity = Vector3.zero;
                }
                // This is the default flip test: it is negative when the drone moves against its
                // own right axis. It is replaced below by the direction to a target when one
                // exists.
                float rotateDot = Vector3.Dot(ec_Drone.transform.right, ec_Drone.rb.velocity);

                Collider targetCollider = null;
                // The box is centred attackRangeY below the drone with half extents (15, 7.5, 10).
                // It spans 15 units left and right, and from the drone's height down to 15 units
                // below it, on EnemyLayer only.
                Collider[] colliders = Physics.OverlapBox(ec_Drone.transform.position + Vector3.down * attackRangeY, new Vector3(attackRangeX, attackRangeY, 10), Quaternion.identity, LayerMask.GetMask("EnemyLayer"));
                if (colliders != null && colliders.Length > 0)
                {
                    List<Collider> cc_TargetColliders = new List<Collider>();
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        // A collider counts only if it is tagged Enemy and a living
                        // EnemyController sits on it or on its attached Rigidbody.
                        if (colliders[i].transform.tag == "Enemy")
                        {
                            EnemyController enemyController = colliders[i].GetComponent<EnemyController>();
                            if (!enemyController && colliders[i].attachedRigidbody)
                            {
                                enemyController = colliders[i].attachedRigidbody.GetComponent<EnemyController>();
                            }

                            if (enemyController && !enemyController.IsDeath)
                            {
                                cc_TargetColliders.Add(colliders[i]);
                            }
                        }
                    }
                    
                    if (cc_TargetColliders.Count > 0)
                    {
                        targetCollider = cc_TargetColliders[0];
                        // The nearest target is chosen by distance in the XY plane, with z dropped
                        // by the Vector2 casts. On a tie the earlier collider is kept.
                        float targetDistance = Vector3.Distance((Vector2)cc_TargetColliders[0].transform.position, (Vector2)ec_Drone.transform.position);
                        for (int i = 1; i < cc_TargetColliders.Count; i++)
                        {
                            float distance = Vector3.Distance((Vector2)cc_TargetColliders[i].transform.position, (Vector2)ec_Drone.transform.position);
                            if (distance < targetDistance)
                            {
                                targetDistance = distance;
                                targetCollider = cc_TargetColliders[i];
                            }
                        }
                        // With a target, the flip test becomes the dot of the facing axis (right
                        // or left by the sign of right.x) with the offset to the target. A target
                        // behind the drone turns it around.
                        rotateDot = Vector3.Dot(ec_Drone.transform.right.x > 0 ? Vector3.right : Vector3.left, (Vector2)targetCollider.transform.position - (Vector2)ec_Drone.transform.position);
                    }
                }
                else
                {
                    attackAngle = 0;
                }

                if (rotateDot < 0)
                {
                    // A 180 degree turn about Y mirrors the drone, and the animator's Direction is
                    // refreshed to match.
                    ec_Drone.transform.rotation *= Quaternion.AngleAxis(180f, Vector3.up);
                    if (animator_Drone && bodyDirection)
                    {
                        animator_Drone.SetFloat("Direction", Mathf.RoundToInt(bodyDirection.right.x));
                    }
                }

                // Time accumulates scaled by the owner's objectTimeScale, so slowed owner time
                // also slows the 0.5 s fire interval. It keeps growing while there is no target.
                countdownTime += Time.deltaTime * (ownerPlayerController ? ownerPlayerController.objectTimeScale : 1);
                if (targetCollider != null && firePoint && countdownTime >= intervalTime)
                {
                    // attackAngle comes from ToolExpand.ClampAngle with four inputs: the XY offset
                    // to the target's nearest bounds point, the facing axis, the drone's forward
                    // axis and limits -45 and 45. Shot, bullet and drone all use it as their Z
                    // rotation.
                    attackAngle = ToolExpand.ClampAngle((Vector3)((Vector2)targetCollider.ClosestPointOnBounds(ec_Drone.transform.position) - (Vector2)ec_Drone.transform.position),
                        ec_Drone.transform.right.x > 0 ? Vector3.right : Vector3.left, ec_Drone.transform.forward, -45f, 45f);
                    Quaternion quaternion = Quaternion.Euler(ec_Drone.transform.rotation.eulerAngles.x, ec_Drone.transform.rotation.eulerAngles.y, attackAngle);
                    effectPrefabPath = LoadResourcesPrefabsPath + "Drone/Effect_Shot";
                    // The shot flash and its sound spawn at the fire point; a null AudioSource is
                    // skipped.
                    ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, (Vector2)firePoint.position, quaternion, ec_Shot =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Shot.gameObject, SoundResourcesPrefabsPath + "Drone/Shot", audioSource =>
                        {
                            if (!audioSource)
                            {
                                return;
                            }
                            audioSource.Play();
                        });
                    });
                    effectPrefabPath = LoadResourcesPrefabsPath + "Drone/Effect_Bullet";
                    ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, (Vector2)firePoint.position, quaternion, ec_Bullet =>
                    {
                        // Damage is base * (1 + the owner's attack bonus), and crit chance is the
                        // base plus the owner's. For example, base 10 with bonus 0.2 gives 12.
                        // Without an owner the base values are used.
                        float hurtValue = PlayerWearItemData.ItemHurtValue;
                        float attackPowerStrengthenPercentage = 0;
                        float itemCritProbability = PlayerWearItemData.ItemCritProbability;
                        if (ownerPlayerController)
                        {
                            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                            itemCritProbability += ownerPlayerController.TotalCritProbability;
                        }
                        hurtValue += hurtValue * attackPowerStrengthenPercentage;                       //增加伤害百分比
                        ec_Bullet.SetHurtValue(hurtValue);
                        ec_Bullet.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
                        // The bullet lives 0.5 s and disappears on its first trigger hit. It is
                        // pushed with force 50 along its own right axis, which the shared rotation
                        // turns toward the target.
                        ec_Bullet.SetAllowExistTime(0.5f);
                        ec_Bullet.SetIsTriggerDisappear(true);
                        ec_Bullet.OpenClosedCollider(true, true, Vector3.zero, 0, Vector3.zero);
                        ec_Bullet.AddForce(ec_Bullet.transform.right * 50f);
                        ec_Bullet.SetAttackTransform(ec_Bullet.transform);
                        ec_Bullet.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Drone/Effect_Hit");
                        ec_Bullet.SetHitSoundPrefabPath(SoundResourcesPrefabsPath + "Drone/Hit");
                    });
                    // The timer is reset only after a shot, so each interval counts from the last
                    // shot.
                    countdownTime = 0;
                }

                // X stays at totalAngle, Y keeps the facing (including any flip this frame) and Z
                // takes attackAngle, so the drone tilts toward its last aim.
                ec_Drone.transform.rotation = Quaternion.Euler(totalAngle, ec_Drone.transform.rotation.eulerAngles.y, attackAngle);
            });
        });
    }

    //所有结束回调
    private void AllEndCallBack(CharacterController characterController)
    {
        // This is the handler for EventEnum.角色受伤 and ends every drone listed in
        // ec_DroneDictionary.
        if (ec_DroneDictionary == null || ec_DroneDictionary.Count <= 0)
        {
            return;
        }

        // The keys are copied first because EndCallBack removes entries, and changing a Dictionary
        // while enumerating its keys throws InvalidOperationException.
        PlayerWearItemController[] cc_Array = new PlayerWearItemController[ec_DroneDictionary.Count];
        ec_DroneDictionary.Keys.CopyTo(cc_Array, 0);
        for (int i = 0; i < cc_Array.Length; i++)
        {
            EndCallBack(characterController, cc_Array[i]);
        }
    }
    
    //结束回调
    private void EndCallBack(CharacterController characterController, IPlayerWearItemController playerWearItemController = null)
    {
        // The event is raised with any character, so only the owner's own event ends drones.
        if (!characterController.Equals(ownerPlayerController))
        {
            return;
        }

        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        if (!(playerWearItemController is PlayerWearItemController))
        {
            return;
        }

        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        // Nothing is ended when the item is already usable again or has no drone entry.
        if (wearItemController.AllowUse || !ec_DroneDictionary.ContainsKey(wearItemController))
        {
            return;
        }

        // A destroyed drone tests false in Unity, so only a live one is pooled and removed. The
        // using state stops and the cooldown starts in both cases.
        if (ec_DroneDictionary[wearItemController])
        {
            ec_DroneDictionary[wearItemController].PushPool();
            ec_DroneDictionary.Remove(wearItemController);
        }
        wearItemController.StopEffectiveUsingState();

        //进入CD时间（不触发效果)
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
    }

    /// <summary>
    /// 如下为继承虚函数
    /// </summary>

    #region 安装使用装备道具
    /// <summary>
    /// 安装使用装备道具
    /// </summary>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        // AllEndCallBack is registered after the base setup; UninstallPlayerWearItem removes the
        // same delegate.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        //添加事件监听
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, AllEndCallBack);
    }
    #endregion

    #region 卸载装备道具(移除对应按键的方法)
    /// <summary>
    /// 卸载装备道具(移除对应按键的方法)
    /// </summary>
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // Passing ownerPlayerController as the character lets EndCallBack's owner check treat this
        // as the owner's own ending.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        EndCallBack(ownerPlayerController, playerWearItemController);
        //移除事件监听
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色受伤, AllEndCallBack);
    }
    #endregion
}
