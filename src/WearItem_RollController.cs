/*
 * Implements a roll item: on key press it starts cooldown, plays a roll animation and sound on the
 * owner, and spawns a grenade effect at the owner's body position. The grenade sticks to walls.
 * When it enters ground, pass-through ground or slope, it is pooled, snapped to the surface and
 * followed by an explosion effect carrying damage, crit, a camera shake and a timed collider.
 * Damage and crit are computed when the explosion is created, from the item data plus the owner's
 * bonuses at that moment.
 */
using static ToolExpand;
using UnityEngine;

/// <summary>
/// 翻滚
///
/// 1.翻滚并投掷手雷，手雷落地后爆炸
/// </summary>
public class WearItem_RollController : PlayerWearItemController
{
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // 初始化道具信息
        PlayerWearItemData = playerWearItemData;
        // Cooldown is read from the item data, so initialization needs non-null data.
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction; //生成粒子效果并且会移动
        return this;
    }

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // This uses the same gate as the push item: null means this controller, other
        // implementations are ignored, and AllowUse is cleared before cooldown so repeat presses
        // are rejected.
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse) return;
        wearItemController.AllowUse = false;
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        // Cooldown has already started, so if the owner or its animator is missing, the press is
        // consumed with no roll and no grenade.
        if (ownerPlayerController && ownerPlayerController.CharacterAnimator)
        {
            // 关闭角色正整动画
            ownerPlayerController.EndPlayerAnimation();

            // 手枪翻转动画
            ownerPlayerController.CharacterAnimator.Play("Base Layer.ItemAnimation.Roll", 0, 0);
            
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                ownerPlayerController.gameObject,
                SoundResourcesPrefabsPath + "Roll/Roll", (audioSource) => { audioSource.Play(); });
            
            
            string effectPrefabPath = LoadResourcesPrefabsPath + "Roll/Effect_Grenade";
            CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position,
                Quaternion.identity, (ec_Grenade) =>
                {
                    // In the code shown, the grenade is pooled only from the ground branch of the
                    // enter callback below.
                    ec_Grenade.SetAllowExistTime(-1);
                    ec_Grenade.OpenClosedCollider(true, true);
                    ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (other) =>
                    {
                        if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                        {
                            // Velocity is zeroed before pooling. The grenade's transform is then
                            // snapped to the surface, and that snapped x is used for the
                            // explosion.
                            ec_Grenade.rb.velocity = Vector3.zero;
                            ec_Grenade.PushPool();
                            // 设置炸弹到Ground表面
                            ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other,null);

                            // The explosion sits at the grenade's x, on top of the hit collider's
                            // bounds, with z = 0; a grenade at x 4.2 on ground whose bounds top is
                            // 1.5 gives (4.2, 1.5, 0).
                            Vector3 ExplosionPosition = new Vector3(ec_Grenade.transform.position.x,other.bounds.max.y);
                            // This overwrites the captured local path, which the grenade does not
                            // read again after its creation.
                            effectPrefabPath = LoadResourcesPrefabsPath + "Roll/Effect_Explosion";
                            CreateEffect(effectPrefabPath, ownerPlayerController,
                                ExplosionPosition,
                                Quaternion.identity, (ec_Explosion) =>
                                {
                                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                                        ec_Explosion.gameObject,
                                        SoundResourcesPrefabsPath + "Roll/GrenadeExplosion",
                                        (audioSource) =>
                                        {
                                            // The sound callback returns without playing when no
                                            // audio source was produced.
                                            if (!audioSource) return;
                                            audioSource.Play(); 
                                        });
                                        
                                    // 获取物品道具伤害值
                                    float hurtValue = PlayerWearItemData.ItemHurtValue;
                                    float attackPowerStrengthenPercentage = 0;
                                    float critProbability = PlayerWearItemData.ItemCritProbability;
                                    if (ownerPlayerController)
                                    {
                                        attackPowerStrengthenPercentage +=
                                            ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                                        critProbability += ownerPlayerController.TotalCritProbability;
                                    }

                                    // This uses the same scaling as the push item, so base 20 with
                                    // bonus 0.5 becomes 20 + 20 * 0.5 = 30.
                                    hurtValue += hurtValue * attackPowerStrengthenPercentage;
                                    ec_Explosion.SetHurtValue(hurtValue);
                                    ec_Explosion.SetIsCrit(RandomProbability(critProbability));
                                    ec_Explosion.SetIsNeedHitGoundWallEffect(false);
                                    ec_Explosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath +
                                                                        "Roll/Effect_Hit");
                                    // At event key 0 the camera shakes and the damaging collider
                                    // opens, and at key 12 it closes, so the explosion can hit
                                    // only between those keys.
                                    ec_Explosion.SetEventActionDictionary(new()
                                    {
                                        {0,()=>
                                        {
                                            BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15,15));
                                            ec_Explosion.OpenClosedCollider(true, true);
                                        }}, 
                                        {12,()=>
                                        {
                                            ec_Explosion.OpenClosedCollider(false, true);
                                        }}, 
                                    });
                                }, false);
                        }
                        else if (other.transform.CompareTag("Wall"))
                        {
                            // 设置炸弹到Wall表面
                            ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other, null);
                        }
                    });
                    // While the grenade overlaps any ground, slope or wall surface, it is snapped
                    // to that surface each time the stay callback fires, which holds it there.
                    ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (other) =>
                    {
                        if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                        {
                            ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform,other,null);
                        }
                    });
                }, false);
        }
    }
}
