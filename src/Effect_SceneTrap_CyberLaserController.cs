/*
 * Fires a cyber laser trap along its right at force 25 and ends it on any Ground, ThroughGround,
 * GroundSlope or Wall. A start effect with its own 3D sound is spawned at the launch point and
 * rotation, and a collision effect with another sound at the impact point before the laser is
 * pooled. It lives for 15 and, through SetIsTriggerDisappear(true), is also pooled by the
 * inherited Hurt after it hits the player.
 */
using System;
using UnityEngine;

public class Effect_SceneTrap_CyberLaserController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        // The start effect copies the launch position and rotation; its sound is attached to that
        // effect's object, not to the laser.
        ToolExpand.CreateEffect("Prefabs/SceneTrapObject/Cyber/Effect_LaserStart", null, transform.position, transform.rotation, delegate (EffectController effectController) {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/SceneTrapObject/CyberLaserStart", delegate (AudioSource audioSource) {
                if (audioSource == false) {
                    return;
                }
                audioSource.spatialBlend = 1;
                audioSource.minDistance = 10;
                audioSource.maxDistance = 15;
                audioSource.Play();
            });
        });
        SetAllowExistTime(15f);
        SetIsTriggerDisappear(true);
        OpenClosedCollider(true, true, Vector3.negativeInfinity, 0.1f, new Vector3(10f, 10));
        AddForce(25 * transform.right);
        AddOnTriggerEnterCallBack("Enter_Wall_Ground_ThroughGround_GroundSlope", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope" || other.transform.tag == "Wall") {
                rb.velocity = Vector3.zero;
                // Unlike the shuriken's, this collision effect uses the identity rotation rather
                // than the travel direction.
                ToolExpand.CreateEffect("Prefabs/SceneTrapObject/Cyber/Effect_LaserCollision", null, transform.position, Quaternion.identity, delegate (EffectController effectController) {
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/SceneTrapObject/CyberLaserCollision", delegate (AudioSource audioSource) {
                        if (audioSource == false) {
                            return;
                        }
                        audioSource.spatialBlend = 1;
                        audioSource.minDistance = 10;
                        audioSource.maxDistance = 15;
                        audioSource.Play();
                    });
                });
                PushPool();
            }
        });
    }
}
