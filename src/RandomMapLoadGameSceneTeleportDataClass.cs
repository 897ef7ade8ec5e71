/*
 * Serializable record of one map teleport that loads another scene: the prefab path of its
 * interactive object, its position and the target GameSceneEnum, stored in a list in
 * RandomMapDataClass.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomMapLoadGameSceneTeleportDataClass
{
    [SerializeField]
    private string loadGameSceneInteractiveItemPrefabPath;
    public string LoadGameSceneInteractiveItemPrefabPath { get { return this.loadGameSceneInteractiveItemPrefabPath; } set { this.loadGameSceneInteractiveItemPrefabPath = value; } }

    [SerializeField]
    private Vector3 pointPosition;
    public Vector3 PointPosition { get { return this.pointPosition; } set { this.pointPosition = value; } }

    [SerializeField]
    private GameSceneEnum loadGameScene;
    public GameSceneEnum LoadGameScene { get { return this.loadGameScene; } set { this.loadGameScene = value; } }
}
