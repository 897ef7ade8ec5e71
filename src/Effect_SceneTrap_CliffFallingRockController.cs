/*
 * Runs a cliff falling rock trap: it drops under gravity, rolls along the ground, and breaks on a
 * wall. Landing turns gravity off and sets a rolling speed of 10, staying on ground keeps it
 * snapped to the surface and shakes the camera when the player is ahead, and leaving ground turns
 * gravity back on so it falls off edges. The looping 3D sound plays from the rock itself, and
 * PushPool spawns the hit effect before returning it to the pool.
 */
using System;
using UnityEngine;

public class Effect_SceneTrap_CliffFallingRockController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        rb.useGravity = true;
        SetAllowExistTime(15);
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, "Environment/SceneTrapObject/CliffFallingRock", delegate (AudioSource audioSource) {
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
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope") {
                rb.useGravity = false;
                // Vertical speed is dropped first so the rock stops falling before the rolling
                // speed is chosen.
                rb.velocity = new Vector3(rb.velocity.x, 0f);
                float moveSpeed = 10f;
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround")) {
                    // On Ground or ThroughGround it rolls along its own right; on a GroundSlope it
                    // follows the slope's right instead.
                    rb.velocity = transform.right * moveSpeed;
                }
                else
                if (other.transform.tag == "GroundSlope") {
                    rb.velocity = other.transform.right * moveSpeed;
                }
            }
            // && binds tighter than ||, so a Wall always breaks the rock while Ground does so only
            // with gravity on; the branch above has just turned gravity off for Ground.
            if (other.transform.tag == "Wall" || other.transform.tag == "Ground" && this.rb.useGravity) {
                PushPool();
            }
        });
        AddOnTriggerStayCallBack("Stay_Ground_ThroughGround_GroundSlope_Wall", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope") {
                rb.useGravity = false;

                //射线检测
                Vector3 rayOrigin = transform.position;
                Vector3 raycastDirection = transform.right;
                // The player check follows the motion: level or descending uses the velocity,
                // rising uses only its horizontal part, so (10, 3) becomes (10, 0).
                if (rb.velocity.y <= 0) {
                    raycastDirection = rb.velocity;
                }
                else
                if (rb.velocity.y > 0) {
                    raycastDirection = new Vector3(rb.velocity.x, 0);
                }
                RaycastHit rayCastInfo;
                if (Physics.Raycast(new Ray(rayOrigin, raycastDirection.normalized), out rayCastInfo, 50f, LayerMask.GetMask("Player"))) {
                    // Shakes only when the hit is tagged Player and no shake is running, so a stay
                    // firing every frame does not restart it.
                    if (rayCastInfo.transform && rayCastInfo.transform.tag == "Player" && BaseSingleManage<CameraManage>.Instance.IsShake == false) {
                        BaseSingleManage<CameraManage>.Instance.Shake(0.02f, rb.velocity);
                    }
                }

                // Keeps the rock on the surface it is touching, measured with its first collider.
                ToolExpand.SetTransformOnGroundWallCeiling(transform, other, Colliders[0]);
            }
            if (other.transform.tag == "Wall" || other.transform.tag == "Ground" && this.rb.useGravity) {
                PushPool();
            }
        });
        AddOnTriggerExitCallBack("Exit_Ground_ThroughGround_GroundSlope", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope") {
                // Turning gravity back on lets the rock drop once it rolls past an edge.
                rb.useGravity = true;
            }
        });
    }
    public override void PushPool() {
        // Horizontal speed is cleared while vertical speed is kept, then the hit effect spawns at
        // the current position.
        rb.velocity = new Vector3(0f, rb.velocity.y);
        ToolExpand.CreateEffect("Prefabs/SceneTrapObject/Cliff/Effect_FallingRockHit", null, transform.position, Quaternion.identity);
        base.PushPool();
    }
}
