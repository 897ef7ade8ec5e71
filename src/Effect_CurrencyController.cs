/*
 * Drives a dropped coin or crystal: it pops up, scatters sideways, lands, then homes in on the
 * player and is collected on touch. The keyed actions set the launch, the trigger-stay callback
 * decides landing, wall bounce and pickup, and the update callback steers it once landed. The
 * useGravity flag on rb serves as the airborne state that each of these callbacks checks. When it
 * stops, the player's count for CurrencyType rises by one and a collect effect with a sound is
 * attached to the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Effect_CurrencyController : EffectController
{
    public CurrencyTypeEnum CurrencyType;
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        SetAllowExistTime(-1);
        Dictionary<int, UnityAction> timeTriggerFrame = new Dictionary<int, UnityAction>();
        // Entry 0 turns gravity on and gives an upward push of 25; entry 2 then opens the collider
        // and adds the sideways scatter.
        timeTriggerFrame.Add(0, delegate {
            this.rb.useGravity = true;
            AddForce(new Vector3(0, 25));
        });
        timeTriggerFrame.Add(2, delegate {
            OpenClosedCollider(true, true);
            // The sign is +1 or -1 with even odds and the size is 1 to 8, so a -1 draw with 4.3
            // gives a push of (-4.3, 0).
            AddForce(new Vector3((ToolExpand.RandomProbability(50f) ? 1 : -1) * UnityEngine.Random.Range(1f, 8f), 0));
        });
        SetEventActionDictionary(timeTriggerFrame);
        SetUpdateCallBack(delegate {
            // While gravity is on the currency is still airborne, so homing starts only after
            // landing.
            if (rb.useGravity) {
                return;
            }
            if (BaseSingleManage<PlayerManage>.IsExistInstance == false || BaseSingleManage<PlayerManage>.Instance.PlayerControl == false || BaseSingleManage<PlayerManage>.Instance.PlayerControl.IsDeath) {
                return;
            }
            // Velocity is reset on each update to 50 units toward the player's BodyDirection in
            // the XY plane, with depth dropped.
            rb.velocity = (((Vector2)BaseSingleManage<PlayerManage>.Instance.BodyDirection.position - (Vector2)transform.position).normalized * 50);
        });
        AddOnTriggerStayCallBack("Stay_Ground_ThroughGround_GroundSlope_Wall_Player", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope") {
                // It lands only while falling: if gravity is already off or it is still rising,
                // ground contact is ignored.
                if (this.rb.useGravity == false || this.rb.velocity.y > 0) {
                    return;
                }
                this.rb.useGravity = false;
                this.rb.velocity = Vector3.zero;
                ToolExpand.SetTransformOnGroundWallCeiling(this.transform, other, this.Colliders[0]);
            }
            if (other.transform.tag == "Wall" && rb.useGravity) {
                // Keeps the horizontal speed but points it along the wall's right x while the
                // currency is airborne.
                this.rb.velocity = new Vector3(other.transform.right.x * Mathf.Abs(rb.velocity.x), rb.velocity.y);
            }
            if (other.transform.tag == "Player") {
                // Touching the player collects it only after landing; in mid-air it is not picked
                // up.
                if (this.rb.useGravity) {
                    return;
                }
                PushPool();
            }
        });
        SetStopCallBack(delegate {
            if (BaseSingleManage<PlayerManage>.IsExistInstance == false) {
                return;
            }
            string resourcesPath = string.Empty;
            switch(CurrencyType) {
                case CurrencyTypeEnum.金币:
                    BaseSingleManage<PlayerManage>.Instance.UpdateMoneyCountData(1);
                    resourcesPath = "Effect_CoinCollect";
                    break;
                case CurrencyTypeEnum.水晶:
                    BaseSingleManage<PlayerManage>.Instance.UpdateCrystalCountData(1);
                    resourcesPath = "Effect_CrystalsCollect";
                    break;
            }
            // Any other currency type adds nothing and spawns no effect.
            if (string.IsNullOrEmpty(resourcesPath)) {
                return;
            }
            resourcesPath = "Prefabs/SceneEffect/" + resourcesPath;
            ToolExpand.CreateEffect(resourcesPath, 
                null, 
                (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerControl.BodyBoneTransform.position, 
                Quaternion.identity, 
                delegate (EffectController effectController) {
                    // Re-parenting and snapping on each update keeps the collect effect on the
                    // body bone, unrotated, as the player moves.
                    effectController.SetUpdateCallBack(delegate {
                        effectController.transform.SetParent(BaseSingleManage<PlayerManage>.Instance.PlayerControl.BodyBoneTransform);
                        effectController.transform.position = (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerControl.BodyBoneTransform.position;
                        effectController.transform.rotation = Quaternion.identity;
                    });
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/CurrencyCollect", delegate (AudioSource audioSource) {
                        if (audioSource == false) {
                            return;
                        }
                        audioSource.Play();
                    });
                });
        });
    }
}
