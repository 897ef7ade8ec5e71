/*
 * Runs a volcanic fire trap that opens its hurt collider at the action keyed 60 and closes it at
 * 115, so the flames only damage within that window, and plays a 3D sound from itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Effect_SceneTrap_VolcanicFireController : EnemyEffectController
{
    public override void InitialEffect(string PrefabPath, CharacterController ownerController, EffectSaveFileDataClass effectSaveFileData = null) {
        base.InitialEffect(PrefabPath, ownerController, effectSaveFileData);
        Dictionary<int, UnityAction> timeTriggerFrame = new Dictionary<int, UnityAction>();
        timeTriggerFrame.Add(60, delegate {
            OpenClosedCollider(true, true);
        });
        // No status is added and no callback is overridden, so contact during the window goes
        // straight to the inherited Hurt.
        timeTriggerFrame.Add(115, delegate {
            OpenClosedCollider(false);
        });
        SetEventActionDictionary(timeTriggerFrame);

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, "Environment/SceneTrapObject/VolcanicFire", delegate (AudioSource audioSource) {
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
