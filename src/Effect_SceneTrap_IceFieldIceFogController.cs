/*
 * Runs an ice fog trap whose hurt collider is open only between the actions keyed 15 and 30. A
 * player hurt by it through the inherited Hurt then gets the 冰冻 status for 6 unless already dead,
 * and a 3D sound plays from the fog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Effect_SceneTrap_IceFieldIceFogController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        Dictionary<int, UnityAction> timeTriggerFrame = new Dictionary<int, UnityAction>();
        timeTriggerFrame.Add(15, delegate {
            OpenClosedCollider(true, true);
        });
        timeTriggerFrame.Add(30, delegate {
            OpenClosedCollider(false);
        });
        SetEventActionDictionary(timeTriggerFrame);
        // The end callback runs after BeHurt in the inherited Hurt, so IsDeath sees the result of
        // that hit before the status is added.
        SetHurtEndCallBack(delegate (CharacterController playerController) {
            if (playerController.IsDeath) {
                return;
            }
            playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, 6f);
        });
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, "Environment/SceneTrapObject/IceFieldIceFog", delegate (AudioSource audioSource) {
            if (audioSource == false) {
                return;
            }
            audioSource.spatialBlend = 1f;
            audioSource.minDistance = 10f;
            audioSource.maxDistance = 15f;
            audioSource.Play();
        });
    }
}
