/*
 * Runs a two-stage lightning item. A first press raises the item-unusable event and plays a start
 * animation, and CreateWearItemEffect fires a bolt from the owner's hand. A bolt that strikes a
 * living enemy marks it as shocked and re-arms the item for a limited window. Pressing again
 * inside that window hides the owner, plays a follow-up strike on the marked enemy and places the
 * owner just behind it before dealing damage. The dictionary is read or cleared by the second
 * press, both stop callbacks, uninstall and the character-death event, so a controller's cooldown
 * starts from whichever of these runs for it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;
using System.Linq;
using XInputDotNetPure;

public class WearItem_ThumderFlameController : PlayerWearItemController
{
    /// <summary>
    /// Maps each living enemy struck by a bolt to the item controllers whose follow-up strike is
    /// pending on it. A controller's presence in any list is what decides, in the key-down action,
    /// between firing a new bolt and striking again.
    /// </summary>
    private Dictionary<CharacterController, List<PlayerWearItemController>> hitTargetControllerDictionary = new Dictionary<CharacterController, List<PlayerWearItemController>>();
    
    #region 重写
    
    /// <summary>
    /// 外部初始化道具
    /// </summary>
    /// <param name="playerWearItemData"></param>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // The effective window is fixed at four seconds here. It sets both the shock status length
        // and the re-arm window started when a bolt hits.
        EffectiveUsingTime = 4f;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }
    
    /// <summary>
    /// 使用道具具体内容
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
            playerWearItemController = this;
        // Calls with an interface implementation that is not a PlayerWearItemController are
        // ignored.
        if (playerWearItemController is not PlayerWearItemController)
        {
            return;
        }
        var wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse)
            return;
        // Disarming before either branch makes repeated presses do nothing. On the bolt path the
        // item stays disarmed until a bolt hits a living enemy and re-arms it, or the cooldown
        // takes over.
        wearItemController.AllowUse = false;
        CharacterController hitTargetController = null;
        // Takes the first target whose list holds this controller. An entry whose list is empty
        // never matches.
        foreach (var dictionary in hitTargetControllerDictionary)
        {
            if (dictionary.Value.Contains(wearItemController))
            {
                hitTargetController = dictionary.Key;
                break;
            }
        }
        if (hitTargetController != null)
        {
            // The pending window ends here, so its countdown is stopped and the cooldown starts
            // right away rather than when the window runs out.
            ToolExpand.TimeExpand.StopCountdownTiming(wearItemController, "EffectiveUsing");
            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
            if (ownerPlayerController != null)
            {
                // The owner stays hidden and unable to act until the strike effect reaches its
                // event 5. There the body is restored.
                ownerPlayerController.AllowAction = false;
                ownerPlayerController.ShowHideBody(false);
                ToolExpand.TimeExpand.StopRestartWorldTime(0.01f, 0.25f, null);
                // The spawn position passed here is not used. The callback reparents the effect to
                // the target and moves it onto the target itself.
                ToolExpand.CreateEffect(LoadResourcesPrefabsPath + "ThumderFlame/Effect_ThumderFlameHurtAgain", ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
                {
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "ThumderFlame/ThumderFlameHurtAgain", (audioSource) =>
                    {
                        if (!audioSource)
                            return;
                        audioSource.Play();
                    });
                    effectController.transform.SetParent(hitTargetController.transform);
                    // The Vector2 cast drops z, so the effect sits at the target's x and y with z
                    // set to 0.
                    effectController.transform.position = (Vector2)hitTargetController.transform.position;
                    float itemHurtValue = PlayerWearItemData.ItemHurtValue;
                    var itemHurtPercentage = 0f;
                    float itemCritProbability = PlayerWearItemData.ItemCritProbability;
                    if (ownerPlayerController != null)
                    {
                        itemHurtPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                        itemCritProbability += ownerPlayerController.TotalCritProbability;
                    }
                    // Damage is scaled by the owner's total strengthen percentage. For example, a
                    // base of 100 with 0.2 gives 100 + 100 × 0.2 = 120. Crit chance is simply the
                    // item's chance plus the owner's.
                    itemHurtValue += itemHurtValue * itemHurtPercentage;
                    effectController.SetHurtValue(itemHurtValue);
                    effectController.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                    {
                        { 5,()=>
                            {
                                // Places the owner one unit behind the target along its facing,
                                // flattened to z = 0. A target at (5, 0) facing +x with a right
                                // vector of (1, 0, 0) puts the owner at (4, 0).
                                ownerPlayerController.transform.position = (Vector2)(hitTargetController.transform.position - hitTargetController.BodyDirection.right);
                                ownerPlayerController.ShowHideBody(true);
                                ownerPlayerController.AllowAction = true;
                                effectController.SetCameraShakeValue(0.25f, new Vector3(25, 10));
                                // The shock status is cleared before the hit lands, so the
                                // follow-up strike ends the marked state.
                                hitTargetController.RemoveCharacterEffectStatus(CharacterEffectStatusEnum.触电);
                                effectController.Hurt(hitTargetController);
                                // Drops this controller from the target so the next press fires a
                                // new bolt. Unless the target died, its key stays in the dictionary,
                                // holding an empty list.
                                if (hitTargetControllerDictionary.TryGetValue(hitTargetController, out var hitControllers))
                                    hitControllers.Remove(wearItemController);
                            }
                        }
                    });
                }, false, true);
            }
        }
        else
        {
            // No pending target, so this press starts a new bolt. Other listeners are told the
            // item is now unusable, and the start animation restarts from frame 0.
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<ToolExpand.IPlayerWearItemController>(EventEnum.道具进入不可用状态, wearItemController);
            if (ownerPlayerController && ownerPlayerController.CharacterAnimator)
            {
                ownerPlayerController.EndPlayerAnimation();
                ownerPlayerController.CharacterAnimator.Play("Base Layer.ItemAnimation.ThumderFlame.ThumderFlameStart", 0, 0f);
            }
        }
    }

    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (playerWearItemController is not PlayerWearItemController)
        {
            return;
        }
        // The launch sound plays at the owner's position before the bolt effect is created.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position, SoundResourcesPrefabsPath + "ThumderFlame/ThumderFlame", ownerPlayerController, (audioSource) =>
        {
            audioSource.Play();
        });
        var wearItemController = playerWearItemController as PlayerWearItemController;
        var effectPrefabPath = LoadResourcesPrefabsPath + "ThumderFlame/Effect_ThumderFlame";
        // The damage and crit chance for this bolt are worked out once, when it is created, and
        // kept for every later hit.
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, ownerPlayerController.BodyDirection.rotation, (effectController) =>
        {
            float itemHurtValue = PlayerWearItemData.ItemHurtValue;
            var itemHurtPercentage = 0f;
            float itemCritProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController != null)
            {
                itemHurtPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                itemCritProbability += ownerPlayerController.TotalCritProbability;
            }
            itemHurtValue += itemHurtValue * itemHurtPercentage;
            effectController.SetHurtValue(itemHurtValue);
            effectController.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
            // A body facing +x (right.x > 0) launches from the left hand bone, and any other
            // facing uses the right hand. The z of that bone is dropped.
            var boneTransform = ownerPlayerController.BodyDirection.right.x > 0 ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand;
            effectController.transform.position = (Vector2)ownerPlayerController.CharacterAnimator.GetBoneTransform(boneTransform).position;
            effectController.TrailRenderersClear();
            // Bounds the bolt's lifetime at two seconds when it hits nothing.
            effectController.SetAllowExistTime(2f);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                { 0,()=>
                    {
                        // The hit handling is installed only when the effect reaches its event 0,
                        // just before the collider opens and the bolt is pushed.
                        effectController.SetOnTriggerEnterCallBack(other =>
                        {
                            if (other.transform.tag == "Wall" || other.transform.tag == "InteractiveItem")
                            {
                                if (other.transform.tag == "InteractiveItem")
                                {
                                    var doorInteractiveController = other.transform.GetComponent<DoorInteractiveController>();
                                    // An interactive item with no door component returns early
                                    // here, so the bolt passes through it untouched.
                                    if (!doorInteractiveController)
                                        return;
                                    doorInteractiveController.DoorBeDestroy(effectController.transform.position);
                                }
                                // A wall or a door halts the bolt and spawns the hit effect at its
                                // position, then returns the bolt to the pool.
                                effectController.rb.velocity = Vector3.zero;
                                effectPrefabPath = LoadResourcesPrefabsPath + "ThumderFlame/Effect_ThumderFlameHit";
                                ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, effectController.transform.position,
                                    Quaternion.identity, null,false, true);
                                effectController.PushPool();
                            }
                            if (other.transform.tag == "Enemy")
                            {
                                var enemyController = other.transform.GetComponent<EnemyController>();
                                // Enemies flagged as not hurtable are skipped entirely, and the
                                // bolt keeps flying.
                                if (enemyController && !enemyController.IsNotBeHurt)
                                {
                                    effectController.Hurt(enemyController);
                                    effectPrefabPath = LoadResourcesPrefabsPath + "ThumderFlame/Effect_ThumderFlameHit";
                                    ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, enemyController.BodyDirection.position,
                                        Quaternion.identity, null,false, true);
                                    // Only a living enemy gets the shock status and re-arms the
                                    // item. A bolt that kills its target just deals damage and is
                                    // pooled.
                                    if (!enemyController.IsDeath)
                                    {
                                        // The guards keep a controller from being listed twice for
                                        // the same enemy, even if several bolts hit it.
                                        if (!hitTargetControllerDictionary.ContainsKey(enemyController))
                                            hitTargetControllerDictionary.Add(enemyController, new List<PlayerWearItemController>());
                                        if (!hitTargetControllerDictionary[enemyController].Contains(wearItemController))
                                            hitTargetControllerDictionary[enemyController].Add(wearItemController);
                                        enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.触电, EffectiveUsingTime);
                                        // Re-arming here is what lets the next press find this
                                        // target and take the follow-up branch.
                                        wearItemController.AllowUse = true;
                                        wearItemController.EnterEffectiveUsingState(EffectiveUsingTime);
                                    }
                                    effectController.PushPool();
                                }
                            }
                        });
                        effectController.OpenClosedCollider(true, true);
                        effectController.AddForce(effectController.transform.right * 25);
                    }
                }
            });
            // When the bolt stops, a controller still listed on some target skips the cooldown
            // here. That cooldown starts later, from the follow-up strike, the window's end or the
            // target's death.
            effectController.SetStopCallBack(() =>
            {
                foreach (var dictionary in hitTargetControllerDictionary)
                {
                    if (dictionary.Value.Contains(wearItemController))
                        return;
                }
                wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
            });
        },false, true);
    }
    
    /// <summary>
    /// 停止道具持续使用方法
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void StopEffectiveUsingStateCallBack(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Called with no controller, as from uninstall, the item works on itself.
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (playerWearItemController is not PlayerWearItemController)
        {
            return;
        }
        var wearItemController = playerWearItemController as PlayerWearItemController;
        CharacterController hitTargetController = null;
        foreach (var dictionary in hitTargetControllerDictionary)
        {
            if (dictionary.Value.Contains(wearItemController))
            {
                hitTargetController = dictionary.Key;
                break;
            }
        }
        if (hitTargetController != null)
        {
            // The key is known to exist because the loop above found it. Only this controller is
            // removed, and the enemy's entry stays.
            hitTargetControllerDictionary[hitTargetController].Remove(wearItemController);
            wearItemController.StopEffectiveUsingState();
            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
        }
    }

    /// <summary>
    /// 安装道具
    /// </summary>
    /// <param name="ownerController"></param>
    /// <param name="isShow"></param>
    /// <param name="CDTime"></param>
    /// <param name="effectiveUsingTime"></param>
    /// <param name="iconPanel"></param>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f,
        Transform iconPanel = null)
    {
        // The death listener is added only after the base install has run.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, EndUsingByHitTargetDeath);
    }
    
    /// <summary>
    /// 卸载道具
    /// </summary>
    /// <param name="wearItemIndex"></param>
    /// <param name="playerWearItemController"></param>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (ownerPlayerController)
        {
            // Resetting the owner comes before the pending window is closed, so a player left
            // hidden mid-strike is restored.
            ownerPlayerController.ResetPlayer();
        }
        StopEffectiveUsingStateCallBack(playerWearItemController);
        // Removes the listener added on install, so a death after uninstall no longer touches this
        // item's dictionary.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色死亡, EndUsingByHitTargetDeath);
    }
    
    #endregion
    
    /// <summary>
    /// When a listed enemy dies, every controller pending on it is closed and put on cooldown, and
    /// then the enemy's entry is dropped. Destroyed controllers fail the Unity truth check and are
    /// skipped.
    /// </summary>
    private void EndUsingByHitTargetDeath(CharacterController characterController)
    {
        if (hitTargetControllerDictionary.ContainsKey(characterController))
        {
            for (var i = 0; i < hitTargetControllerDictionary[characterController].Count; i++)
            {
                var wearItemController = hitTargetControllerDictionary[characterController][i];
                if (wearItemController)
                {
                    wearItemController.StopEffectiveUsingState();
                    wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
                }
            }
            hitTargetControllerDictionary.Remove(characterController);
        }
    }
}
