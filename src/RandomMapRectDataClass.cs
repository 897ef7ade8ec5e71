/*
 * Serializable record of one map block listed in RandomMapDataClass: the prefab path to
 * instantiate, its world position and a separate position on the minimap.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomMapRectDataClass
{
    [SerializeField]
    private string randomMapGameObjectPrefabPath;//地圖區塊路徑
    public string RandomMapGameObjectPrefabPath { get { return this.randomMapGameObjectPrefabPath; } set { this.randomMapGameObjectPrefabPath = value; } }

    [SerializeField]
    private Vector3 randomMapGameObjectPosition;//地圖路徑位置
    public Vector3 RandomMapGameObjectPosition { get { return this.randomMapGameObjectPosition; } set { this.randomMapGameObjectPosition = value; } }

    [SerializeField]
    private Vector3 randomMapMiniMapPosition;//小地圖路徑位置
    public Vector3 RandomMapMiniMapPosition { get { return this.randomMapMiniMapPosition; } set { this.randomMapMiniMapPosition = value; } }
}
