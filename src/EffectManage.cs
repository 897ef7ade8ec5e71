/*
 * Keeps a registry of live effect controllers so their save data can be collected and later
 * rebuilt. Controllers are added and removed through the two item methods, the property turns the
 * registry into a list of save records, and LoadEffectListData spawns effects back from such a
 * list. The registry is emptied whenever the 场景加载开始 event fires, so entries never outlive a scene
 * load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectManage : BaseSingleManage<EffectManage>
{
    public EffectManage() {
        EventCenterManage.Instance.AddEventListener(EventEnum.场景加载开始, ClearEffectSaveFileDataDictionary);
    }

    List<EffectController> effectSaveFileDataControllerList = new List<EffectController>();
    /// <summary>
    /// Builds a new list on each read, one record per registered controller in registration order,
    /// so changing the returned list leaves the registry as it is.
    /// </summary>
    public List<EffectSaveFileDataClass> EffectSaveFileDataList {
        get {
            List<EffectSaveFileDataClass> effectSaveFileDataList = new List<EffectSaveFileDataClass>();
            foreach (EffectController ec in this.effectSaveFileDataControllerList) {
                effectSaveFileDataList.Add(ec.EffectSaveFileData);
            }
            return effectSaveFileDataList;
        }
    }

    public void LoadEffectListData(List<EffectSaveFileDataClass> effectSaveFileDataList) {
        if (effectSaveFileDataList == null) {
            return;
        }
        foreach (EffectSaveFileDataClass effectSaveFileData in effectSaveFileDataList) {
            // Records with a null or empty prefab path are skipped; each other record is passed to
            // CreateEffect as its last argument, with its saved position and rotation.
            if(!string.IsNullOrEmpty(effectSaveFileData.ResourcePrefabPath))
                ToolExpand.CreateEffect(effectSaveFileData.ResourcePrefabPath, null, effectSaveFileData.EffectTransformPosition, effectSaveFileData.EffectTransformQuaternion, null, true, false, effectSaveFileData);
        }
    }

    public void AddEffectSaveFileDataDictionaryItem(EffectController effectController) {
        // Comparing with false uses Unity's object check, so a null or destroyed controller is
        // ignored.
        if (effectController == false) {
            return;
        }
        // Duplicates are refused, so one controller yields exactly one save record.
        if (this.effectSaveFileDataControllerList.Contains(effectController)) {
            return;
        }
        this.effectSaveFileDataControllerList.Add(effectController);
    }
    public void RemoveEffectSaveFileDataDictionaryItem(EffectController effectController) {
        if (effectController == false) {
            return;
        }
        if (this.effectSaveFileDataControllerList.Contains(effectController)) {
            this.effectSaveFileDataControllerList.Remove(effectController);
        }
    }

    void ClearEffectSaveFileDataDictionary() {
        this.effectSaveFileDataControllerList.Clear();
    }
}
