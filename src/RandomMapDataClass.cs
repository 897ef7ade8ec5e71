/*
 * Serializable layout of a generated map: its blocks, size and anchored position, fog, teleport
 * points, treasure boxes and scene-loading teleports. FogTexture and the two point dictionaries
 * are plain properties that Unity does not serialize. SaveFileData copies them into the byte array
 * and the point lists, and it has to run before saving for current values to be stored. It returns
 * the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomMapDataClass
{
    [SerializeField]
    private List<RandomMapRectDataClass> randomMapRectDataList;//地圖所有區塊
    public List<RandomMapRectDataClass> RandomMapRectDataList { get { return this.randomMapRectDataList; } set { this.randomMapRectDataList = value; } }

    /// <summary>
    /// Only the block list is created; every other list stays null until assigned.
    /// </summary>
    public RandomMapDataClass()
    {
        this.randomMapRectDataList = new List<RandomMapRectDataClass>();
    }

    [SerializeField]
    private Vector2 mapSizeDelta;
    public Vector2 MapSizeDelta { get { return this.mapSizeDelta; } set { this.mapSizeDelta = value; } }

    [SerializeField]
    private Vector2 mapAnchoredPosition;
    public Vector2 MapAnchoredPosition { get { return this.mapAnchoredPosition; } set { this.mapAnchoredPosition = value; } }

    /// <summary>
    /// Raw pixel bytes from GetRawTextureData, with no size or format stored alongside, so
    /// rebuilding the fog needs a texture of matching dimensions and format.
    /// </summary>
    [SerializeField]
    private byte[] fogTextureByteData;
    /// <summary>
    /// Read-only from outside; in this class only SaveFileData fills it.
    /// </summary>
    public byte[] FogTextureByteData { get { return this.fogTextureByteData; } }

    public Texture2D FogTexture { get; set; }

    [SerializeField]
    private List<Vector3> teleportPointList;
    public List<Vector3> TeleportPointList { get { return this.teleportPointList; } }

    [SerializeField]
    private List<Vector3> allowTeleportPointList;
    public List<Vector3> AllowTeleportPointList { get { return this.allowTeleportPointList; } }

    /// <summary>
    /// Only the Vector3 keys are saved through the lists; the RectTransform values are lost and
    /// have to be rebuilt after loading.
    /// </summary>
    public Dictionary<Vector3, RectTransform> TeleportPointDictionary { get; set; }

    public Dictionary<Vector3, RectTransform> AllowTeleportPointDictionary { get; set; }

    [SerializeField]
    private List<RandomMapTreasureBoxDataClass> randomMapTreasureBoxDataList;
    public List<RandomMapTreasureBoxDataClass> RandomMapTreasureBoxDataList { get { return this.randomMapTreasureBoxDataList; } set { this.randomMapTreasureBoxDataList = value; } }

    [SerializeField]
    private List<RandomMapLoadGameSceneTeleportDataClass> randomMapLoadGameSceneTeleportDataList;
    public List<RandomMapLoadGameSceneTeleportDataClass> RandomMapLoadGameSceneTeleportDataList { get { return this.randomMapLoadGameSceneTeleportDataList; } set { this.randomMapLoadGameSceneTeleportDataList = value; } }

    public RandomMapDataClass SaveFileData()
    {
        // With a null FogTexture the previous byte array is kept, so an earlier snapshot survives
        // a save made before the texture exists.
        if(this.FogTexture != null){
            this.fogTextureByteData = FogTexture.GetRawTextureData();
        }

        if(this.TeleportPointDictionary != null){
            // The list is rebuilt from scratch, so points removed from the dictionary vanish from
            // the save; the order follows dictionary enumeration.
            this.teleportPointList = new List<Vector3>();
            foreach (var item in this.TeleportPointDictionary)
            {
                this.teleportPointList.Add(item.Key);
            }
        }

         // The same rebuild applies to the allowed points, and a null dictionary likewise leaves
         // the old list in place.
         if(this.AllowTeleportPointDictionary != null){
            this.allowTeleportPointList = new List<Vector3>();
            foreach (var item in this.AllowTeleportPointDictionary)
            {
                this.allowTeleportPointList.Add(item.Key);
            }
        }

        // Returns this object, not a copy, with its serialized fields refreshed.
        return this;
    }
}
