/*
 * Fires a cliff shuriken trap along its right at force 15 and breaks it on any Ground,
 * ThroughGround, GroundSlope or Wall. It lives for 15, plays a looping 3D sound, and
 * SetIsTriggerDisappear(true) makes the inherited Hurt return it to the pool after hitting the
 * player. On a surface hit it stops, spawns a collision effect with its own one-shot sound, and is
 * pooled.
 */
using System;
using UnityEngine;

public class Effect_SceneTrap_CliffShurikenController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, "Environment/SceneTrapObject/CliffShuriken", delegate (AudioSource audioSource) {
            if (audioSource == false) {
                return;
            }
            audioSource.loop = true;
            audioSource.spatialBlend = 1;
            audioSource.minDistance = 10;
            audioSource.maxDistance = 15;
            audioSource.Play();
        });
        SetAllowExistTime(15f);
        SetIsTriggerDisappear(true);
        OpenClosedCollider(true, true, Vector3.negativeInfinity, 0.1f, new Vector3(10f, 10));
        AddForce(15 * transform.right);
        AddOnTriggerEnterCallBack("Enter_Wall_Ground_ThroughGround_GroundSlope", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope" || other.transform.tag == "Wall") {
                rb.velocity = Vector3.zero;
                ToolExpand.CreateEffect("Prefabs/SceneTrapObject/Cliff/Effect_ShurikenCollision", 
                    null, 
                    transform.position, 
                    transform.rotation * Quaternion.AngleAxis(180, Vector3.forward), 
                    delegate (EffectController ec_Hit) {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Hit.gameObject, "Environment/SceneTrapObject/CliffShuriken_Hit", delegate (AudioSource audioSource) {
                            if (audioSource == false) {
                                return;
                            }
                            // The hit sound is 3D like the flight sound but is not set to loop.
                            audioSource.spatialBlend = 1;
                            audioSource.minDistance = 10;
                            audioSource.maxDistance = 15;
                            audioSource.Play();
                        });
                    }
                );
                PushPool();
            }
        });
    }
}
