/*
 * Runs a volcanic falling rock trap that drops under gravity and breaks at the first touch of
 * ground or wall. Entering or staying against any Ground, ThroughGround, GroundSlope or Wall
 * returns it to the pool, and PushPool spawns the volcanic hit effect at its position first. It
 * lives for 15, with a looping 3D sound set to 20 and 25 units.
 */
using System;
using UnityEngine;

public class Effect_SceneTrap_VolcanicFallingRockController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        rb.useGravity = true;
        SetAllowExistTime(15);
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, "Environment/SceneTrapObject/VolcanicFallingRock", delegate (AudioSource audioSource) {
            if (audioSource == false) {
                return;
            }
            audioSource.loop = true;
            audioSource.spatialBlend = 1;
            audioSource.minDistance = 20;
            audioSource.maxDistance = 25;
            audioSource.Play();
        });
        OpenClosedCollider(true, true, Vector3.negativeInfinity, 0.2f, new Vector3(25f, 10));

        AddOnTriggerEnterCallBack("Enter_Wall_Ground_ThroughGround_GroundSlope_SceneTrapController", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope" || other.transform.tag == "Wall") {
                PushPool();
            }
        });
        AddOnTriggerStayCallBack("Stay_Ground_ThroughGround_GroundSlope_Wall", delegate (Collider other) {
            // The stay check repeats the enter check, so a rock already overlapping ground or a
            // wall is broken as well.
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope" || other.transform.tag == "Wall") {
                PushPool();
            }
        });
    }
    public override void PushPool() {
        // Horizontal speed is cleared before the hit effect is spawned and the rock is pooled.
        rb.velocity = new Vector3(0f, rb.velocity.y);
        ToolExpand.CreateEffect("Prefabs/SceneTrapObject/Volcanic/Effect_FallingRockHit", null, transform.position, Quaternion.identity);
        base.PushPool();
    }
}
