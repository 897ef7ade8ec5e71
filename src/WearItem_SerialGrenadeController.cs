/*
 * Throws a grenade from the owner's body position and turns its landing into a chain of
 * explosions. A press locks the item and starts its cooldown at once, then spawns the grenade.
 * Damage and crit chance are computed in the spawn callback from the item data plus the owner's
 * bonuses. When the grenade touches a Ground, ThroughGround or GroundSlope collider, it is pooled
 * and a first explosion appears on top of that surface. A timed event of that explosion then
 * spawns up to two more explosions, one on each side, where a downward raycast finds ground.
 */
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具磷光手雷控制器
/// </summary>
public class WearItem_SerialGrenadeController : PlayerWearItemController
{
    /// <summary>
    /// 初始化道具数据
    /// </summary>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // The data must be set first, because the cooldown time is read from it on the next line.
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // Binds the key-down hook to this class's use action, so a key press runs the throw logic
        // below.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // A null argument means this controller itself; any other controller is used only if it is
        // a PlayerWearItemController, otherwise the press is ignored.
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController))
            return;
        PlayerWearItemController useWearItemController = playerWearItemController as PlayerWearItemController;
        if (!useWearItemController.AllowUse)
            return;
        // AllowUse works as a lock: a press while it is false does nothing. Here it is cleared and
        // the cooldown starts at the throw, not when the grenade lands.
        useWearItemController.AllowUse = false;
        useWearItemController.EnterCDState(useWearItemController.UseWearItemCDTime);
        //创建道具
        string effectPrefabPath = LoadResourcesPrefabsPath + "SerialGrenade/Effect_SerialGrenade";
        // The rest runs in the spawn callback once the grenade exists. The nested lambdas capture
        // effectPrefabPath, which is set to the explosion path before it is read again.
        CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position, Quaternion.identity, (ec_Grenade) => {
            ///创建磷光手雷的属性逻辑
            //获取攻击力和暴击率
            float attackPower = PlayerWearItemData.ItemHurtValue;
            float coefficientOfPower = 0;
            float critProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController)
            {
                coefficientOfPower += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                critProbability += ownerPlayerController.TotalCritProbability;
            }
            // The bonus is a fraction of the base: ItemHurtValue 100 with a 0.2 strengthen
            // percentage gives 100 + 100 × 0.2 = 120. The same attackPower and critProbability
            // serve all three explosions, but each explosion rolls its own crit.
            attackPower += attackPower * coefficientOfPower;
            // The grenade gets an exist time of -1, and its collider is opened so that the trigger
            // callbacks below fire.
            ec_Grenade.SetAllowExistTime(-1);
            ec_Grenade.OpenClosedCollider(true);
            //添加力
            ec_Grenade.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2 + ownerPlayerController.BodyDirection.right.x * 15, 15));
            //设置落点特效--落在地面可创建落点特效
            ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (Collider other) => {
                //落点上空特效
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                {
                    // Stops the grenade and returns it to the pool, then snaps its transform to
                    // the surface so the explosion can read the snapped x position.
                    ec_Grenade.rb.velocity = Vector3.zero;
                    ec_Grenade.PushPool();
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                    // The explosion goes at the grenade's x and at the top of the touched
                    // collider's bounds. The event-30 lambda captures this same variable and
                    // shifts it.
                    Vector3 createPosition = new Vector3(ec_Grenade.transform.position.x, other.bounds.max.y);//赋初值
                    effectPrefabPath = LoadResourcesPrefabsPath + "SerialGrenade/Effect_SerialGrenadeExplosion";
                    CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity, ec_Explosion_First => {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion_First.gameObject, SoundResourcesPrefabsPath + "SerialGrenade/SerialGrenadeExplosion", audioSource => {
                            // The sound callback may receive no audio source, in which case
                            // nothing plays.
                            if (!audioSource)
                                return;
                            audioSource.Play();
                        });
                        ec_Explosion_First.SetHurtValue(attackPower);
                        ec_Explosion_First.SetIsCrit(RandomProbability(critProbability));
                        ec_Explosion_First.SetIsNeedHitGoundWallEffect(false);
                        ec_Explosion_First.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SerialGrenade/Effect_Hit");
                        // The effect runs the action of each key at that point of its playback. At
                        // 0 the camera shakes and the damage collider opens, at 15 it closes, so
                        // hits land only in that window, and at 30 the follow-up explosions spawn.
                        ec_Explosion_First.SetEventActionDictionary(new Dictionary<int, UnityAction> {
                            { 0, () => {
                                BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15, 15));
                                ec_Explosion_First.OpenClosedCollider(true);
                            } },
                            { 15, () => {
                                ec_Explosion_First.OpenClosedCollider(false);
                            } },
                            { 30, () => {
                                //创建第二形态的爆炸
                                int effectCount = 2;//创建数量
                                effectPrefabPath= LoadResourcesPrefabsPath + "SerialGrenade/Effect_SerialGrenadeExplosion";
                                for (int i = 0; i < effectCount; i++)
                                {
                                    // The factor i*2 + i - 1 is -1 for i = 0 and 2 for i = 1, and
                                    // it accumulates on createPosition: first x - 5, then x - 5 +
                                    // 10 = x + 5. The two explosions therefore sit 5 units to
                                    // either side of the first.
                                    createPosition += ((float)(i * 2 + i - 1)) * Vector3.right * 5;
                                    RaycastHit raycastHit_;
                                    // The ray starts one unit above the candidate point and runs 2
                                    // units down on SceneObjectLayer, so ground counts only within
                                    // one unit up or down. If no ground-tagged object is hit, that
                                    // side gets no explosion.
                                    if (Physics.Raycast(new Ray(createPosition + Vector3.up, Vector3.down), out raycastHit_, 2, LayerMask.GetMask("SceneObjectLayer")))
                                    {
                                        if (raycastHit_.transform.CompareTag("Ground") || raycastHit_.transform.CompareTag("ThroughGround") || raycastHit_.transform.CompareTag("GroundSlope"))
                                        {
                                            // Drops the explosion to the hit point's height; this
                                            // y carries into the next loop pass because
                                            // createPosition is shared.
                                            createPosition.y = raycastHit_.point.y;
                                            CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity, ec_Explosion_Second => {
                                                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion_Second.gameObject, SoundResourcesPrefabsPath + "SerialGrenade/SerialGrenadeExplosion", audioSource => {
                                                    if (!audioSource)
                                                        return;
                                                    audioSource.Play();
                                                });
                                                ec_Explosion_Second.SetHurtValue(attackPower);
                                                ec_Explosion_Second.SetIsCrit(RandomProbability(critProbability));
                                                ec_Explosion_Second.SetIsNeedHitGoundWallEffect(false);
                                                ec_Explosion_Second.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SerialGrenade/Effect_Hit");
                                                // Second-stage explosions get the same 0–15 collider
                                                // window but no 30 entry, so the chain ends with
                                                // them.
                                                ec_Explosion_Second.SetEventActionDictionary(new Dictionary<int, UnityAction> {
                                                    { 0, () => {
                                                        BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15, 15));
                                                        ec_Explosion_Second.OpenClosedCollider(true);
                                                    } },
                                                    { 15, () => {
                                                        ec_Explosion_Second.OpenClosedCollider(false);
                                                    } },
                                                });
                                            });
                                        }
                                    }
                                }
                            } },
                        });
                    });
                }
                //落点墙体粘连
                if (other.transform.CompareTag("Wall"))
                {
                    // A Wall contact only attaches the grenade to the wall: no explosion is
                    // created and the grenade is not pooled.
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                }
            });
            // While the grenade stays inside a ground-type or wall collider, each stay callback
            // snaps it to that surface again.
            ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (Collider other) => {
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") 
                    || other.transform.CompareTag("GroundSlope")|| other.transform.CompareTag("Wall"))
                {
                    ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                }
            });
        });
    }
}
