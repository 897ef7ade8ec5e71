/*
 * Summons a helper behind the player, and that helper opens a summoning effect. Under one of that
 * effect's event keys, a countdown spawns five charging spell boars at an interval of 0.65. Each
 * boar deals the item's damage, follows the ground it touches and is pooled on touching a wall.
 * When the summoning effect stops, a disappear effect is shown and the helper is returned to the
 * pool. Facing and positions are read once, at use, and captured by every nested callback.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 效果标题: 召唤咒术野猪的作用效果。
/// </summary>
public class WearItem_SummonSpellBoarController:PlayerWearItemController
{
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        // The owner is checked before AllowUse and the cooldown, so a press with no owner uses up
        // no cooldown.
        if (!ownerPlayerController) return;
        if (playerWearItemController == null) playerWearItemController = this;
        if (playerWearItemController is PlayerWearItemController == false) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (wearItemController.AllowUse == false) return;
        wearItemController.AllowUse = false;
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        // Casting to Vector2 drops z. It places the helper 3 units behind the facing: a player at
        // (10, 2) facing right gives (7, 2).
        Vector3 createPosition = (Vector2)ownerPlayerController.transform.position - (Vector2)ownerPlayerController.BodyDirection.right * 3.0f;
        Quaternion quaternion = ownerPlayerController.BodyDirection.rotation;
        float createDirectionX = ownerPlayerController.BodyDirection.right.x;
        // Any facing x that is not above zero, including exactly zero, picks the left prefab.
        string effectPrefabPath = LoadResourcesPrefabsPath + "SummonSpellBoar/Effect_Helper" + (createDirectionX > 0.0f ? "_Right" : "_Left");
        CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity, (ec_Helper) =>
        {
            Animator animator_Helper = ToolExpand.GetChildComponent<Animator>(ec_Helper.transform);
            if (animator_Helper)
            {
                // Rounding the facing x gives 1 or -1 for a normal left or right facing.
                animator_Helper.SetFloat("Direction", Mathf.RoundToInt(createDirectionX));
                animator_Helper.Play("Base Layer.SummonSpellBoar", 0, 0.0f);
            }
            ec_Helper.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                {0,
                 ()=>
                 {
                     // effectPrefabPath is one captured local, and each stage sets it before
                     // making its own effect.
                     effectPrefabPath = LoadResourcesPrefabsPath + "SummonSpellBoar/Effect_SummonSpellBoar" + (createDirectionX > 0.0f ? "_Right" : "_Left");
                     CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity,
                     (ec_SummonSpellBoar) =>
                     {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SummonSpellBoar.gameObject,
                         SoundResourcesPrefabsPath + "SummonSpellBoar/SummonSpellBoar", (AudioSource audioSource) =>
                         {
                           audioSource.Play();
                         });

                         // The boar spawning starts from the action under key 30 of the summoning
                         // effect.
                         ec_SummonSpellBoar.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                         {
                             { 30,()=>{
                                 /* 创建召唤出来的咒术野猪。*/
                                 int maxSummonNumber = 5; // 召唤出来物体的最大数量.
                                 float maxInterval = 0.65f; // 生成物体的时间间隔。      
                                 effectPrefabPath = LoadResourcesPrefabsPath + "SummonSpellBoar/Effect_SpellBoar";
                                 // Boars start 2 units ahead of the helper. With the helper at (7,
                                 // 2) facing right, they start at (9, 2).
                                 Vector3 createPosition_SpellBoar = new Vector3(createPosition.x + createDirectionX * 2,createPosition.y);
                                 // The countdown is keyed by this name on the item controller. It
                                 // runs the spawn callback maxSummonNumber times, maxInterval
                                 // apart.
                                 TimeExpand.StartCountdownTiming(wearItemController,ownerPlayerController,"CreateSpellBoarEffect",maxInterval,
                                 maxSummonNumber,()=>
                                 {
                                 CreateEffect(effectPrefabPath, ownerPlayerController, createPosition_SpellBoar, quaternion,
                                     (ec_SpellBoar) =>
                                     {
                                         /* 召唤时间。*/
                                         ec_SpellBoar.SetAllowExistTime(2.5f);
                                         BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SpellBoar.gameObject,
                                          SoundResourcesPrefabsPath + "SummonSpellBoar/SummonSpellBoar_Looping", (AudioSource audioSource) =>
                                          {
                                            audioSource.loop = true;
                                            audioSource.Play();
                                          });
                                         if (ToolExpand.GetChildComponent<Animator>(ec_SpellBoar.transform))
                                         {
                                            // This sets the direction on the boar's animator; it is
                                            // skipped when the boar has no animator.
                                            ToolExpand.GetChildComponent<Animator>(ec_SpellBoar.transform).SetFloat("Direction", Mathf.RoundToInt(createDirectionX));
                                         }

                                         float attackPower = PlayerWearItemData.ItemHurtValue;
                                         float totalAttackPowerStrengthenPercentage = 0.0f;
                                         float critProbability = PlayerWearItemData.ItemCritProbability;
                                         if (ownerPlayerController)
                                         {
                                             totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                                             critProbability += ownerPlayerController.TotalCritProbability;
                                         }
                                         // Damage is recomputed for each boar from the item data
                                         // and the owner's current totals. For example, 80 with
                                         // 0.5 gives 120.
                                         attackPower += attackPower * totalAttackPowerStrengthenPercentage;

                                         ec_SpellBoar.SetHurtValue(attackPower);
                                         ec_SpellBoar.SetIsCrit(RandomProbability(critProbability));
                                         ec_SpellBoar.SetIsNeedHitGoundWallEffect(false);
                                         ec_SpellBoar.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SummonSpellBoar/Effect_Hit");
                                         // The boar uses the rotation taken from the player at use
                                         // time, so it is pushed along its own right at 15.
                                         ec_SpellBoar.AddForce(ec_SpellBoar.transform.right * 15.0f);
                                         ec_SpellBoar.OpenClosedCollider(true);
                                         // On ground, through-ground or slope, vertical velocity
                                         // is zeroed and the boar is snapped to the surface using
                                         // its first collider, so it runs flat along it.
                                         ec_SpellBoar.AddOnTriggerStayCallBack("Stay_Ground_ThroughGround_GroundSlope", (other) =>
                                         {
                                             if (other.transform.CompareTag("Wall")) ec_SpellBoar.PushPool();
                                             if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                                             {
                                                ec_SpellBoar.rb.velocity = new Vector3(ec_SpellBoar.rb.velocity.x, 0);
                                                ToolExpand.SetTransformOnGroundWallCeiling(ec_SpellBoar.transform, other, ec_SpellBoar.Colliders[0]);

                                             }
                                         });
                                     });
                                 });
                             }},
                         }
                         );

                         // The disappear effect appears where the helper is, and its key 0 action
                         // pools the helper.
                         ec_SummonSpellBoar.SetStopCallBack(() =>
                         {
                             effectPrefabPath = LoadResourcesPrefabsPath + "SummonSpellBoar/Effect_HelperDisappear" + (createDirectionX > 0.0f ? "_Right" : "_Left");
                             CreateEffect(effectPrefabPath, ownerPlayerController, createPosition, Quaternion.identity,
                               (ec_HelperDisappear) =>
                               {
                                ec_HelperDisappear.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>(){
                                     {0,()=>{ec_Helper.PushPool();}},
                                });
                               });
                         });
                     }, false);

                 }
                }
            });
        }, false);
    }
}
