/*
 * Sends falling ice along its right at force 15 and shatters it on any Ground, ThroughGround,
 * GroundSlope or Wall, spawning a collision effect at its position before pooling. Through
 * SetIsTriggerDisappear(true) it is also pooled after hitting the player, and it plays no sound of
 * its own.
 */
using UnityEngine;

public class Effect_SceneTrap_IceFieldFallingIceController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        SetAllowExistTime(-1f);
        SetIsTriggerDisappear(true);
        OpenClosedCollider(true, true, Vector3.negativeInfinity, 0.1f, new Vector3(10f, 10));
        AddForce(15 * transform.right);
        AddOnTriggerEnterCallBack("Enter_Wall_Ground_ThroughGround_GroundSlope", delegate (Collider other) {
            if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope" || other.transform.tag == "Wall") {
                rb.velocity = Vector3.zero;

                //特效
                ToolExpand.CreateEffect("Prefabs/SceneTrapObject/IceField/Effect_FallingIceCollision", 
                    null, 
                    transform.position, 
                    Quaternion.identity);

                PushPool();
            }
        });
    }
}
