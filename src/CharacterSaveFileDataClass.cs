/*
 * Saved state of one character and the base of the player's save data: prefab path, world
 * position, body rotation, animation status and character data, each a SerializeField behind a
 * pass-through property. CharacterEffectStatusDataClass below groups an effect type, a duration
 * with an end callback, and a stay interval with its own callback. It has no Serializable
 * attribute and exposes no members.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// PlayerSaveFileDataClass derives from this class, so every field here is stored for the player as
/// well.
/// </summary>
[Serializable]
public class CharacterSaveFileDataClass
{
    [SerializeField]
    private string resourcePrefabPath;//角色預置動畫路徑
    public string ResourcePrefabPath { get { return this.resourcePrefabPath; } set { this.resourcePrefabPath = value; } }

    [SerializeField]
    private Vector3 characterTransformPosition;//角色位置
    public Vector3 CharacterTransformPosition { get { return this.characterTransformPosition; } set { this.characterTransformPosition = value; } }

    [SerializeField]
    private Quaternion bodyQuaternion;//角色身體方向
    public Quaternion BodyQuaternion { get { return this.bodyQuaternion; } set { this.bodyQuaternion = value; } }

    [SerializeField]
    private CharacterAnimationStatusEnum characterAnimationStatus;
    public CharacterAnimationStatusEnum CharacterAnimationStatus { get { return this.characterAnimationStatus; } set { this.characterAnimationStatus = value; } }

    [SerializeField]
    private CharacterDataClass characterData;//角色資料
    public CharacterDataClass CharacterData { get { return this.characterData; } set { this.characterData = value; } }

    [SerializeField]
    private UnityAction unityAction;
}

public class CharacterEffectStatusDataClass
{
    private CharacterEffectStatusEnum characterEffectStatus;
    private float durationTime;
    private UnityAction endCallback;
    private float effectStayTimeInterval;
    private UnityAction effectStayCallback;
}
