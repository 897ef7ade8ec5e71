// The random map: a new game builds the forest from its rooms, joined access point to
// access point, with a minimap tile for each; quit and Continue build the same map from the save.
// Rooms are level content and not written, so the test builds them as the level holds them, with
// just what the map code looks up (rect, AccessPoints, UIMiniMap with its MiniMapAccessPoints a
// fifth of the room, PlayerCreatePoint, ItemTeleportCreatePoints), and registers them under their
// Resources paths (the shop, which a route may take, under SpecialRoom). Its rooms go right and
// branch up: the map matches a facing by its Euler angles turned 180 degrees, which for a point
// facing left or down come out 0.00001 off the partner's.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class RandomMapTests
{
    private const string Forest = "Prefabs/RandomMap/Forest/";

    /// <summary>A room of the level: its access points at the edges, turned to face out (degrees about Z), and its minimap tile.</summary>
    private static GameObject Room(string path, float width, float height, params float[] facings)
    {
        GameObject room = new GameObject(path.Split('/').Last());
        ((RectTransform)room.transform).sizeDelta = new Vector2(width, height);
        Transform tile = Child(room.transform, "UIMiniMap", Vector3.zero, 0);
        ((RectTransform)tile).sizeDelta = new Vector2(width, height) / 5;
        foreach (float facing in facings)
        {
            Vector3 edge = new Vector3(System.MathF.Round(System.MathF.Cos(facing * Mathf.Deg2Rad)) * width / 2, System.MathF.Round(System.MathF.Sin(facing * Mathf.Deg2Rad)) * height / 2);
            Child(room.transform, "AccessPoint", edge, facing);
            Child(tile, "MiniMapAccessPoint", edge / 5, facing);
        }
        Prefabs.Register("Prefabs/RandomMap/" + path, room);
        return room;
    }

    private static Transform Child(Transform parent, string name, Vector3 at, float facing)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = at;
        child.localRotation = Quaternion.Euler(0, 0, facing);
        return child;
    }

    private static void HandRooms()
    {
        GameObject start = Room("Forest/MapStartingPoint/Start", 40, 20, 0);
        Child(start.transform, "PlayerCreatePoint", new Vector3(-10, -5), 0);
        Child(Child(start.transform, "ItemTeleportCreatePoints", Vector3.zero, 0), "Point", new Vector3(10, -5), 0);
        Room("Forest/RandomMap_Normal/Normal_Short", 40, 20, 180, 0);
        Room("Forest/RandomMap_Normal/Normal_Long", 60, 20, 180, 0);
        Room("Forest/RandomMap_Branch/Branch", 40, 40, 180, 0, 90);
        Room("Forest/MapEndPointWayA/End_FromLeft", 40, 20, 180);
        Room("Forest/MapEndPointWayA/End_FromBelow", 40, 20, 270);
        Room("SpecialRoom/ShopRoom", 40, 20, 180, 0);
    }

    private static RandomMapDataClass Map => BaseSingleManage<RandomMapManage>.Instance.SaveFileRandomMapData;

    private static GameObject[] Rooms() => Engine.Roots().Where(g => g.GetComponent<RandomMapRoomController>()).ToArray();

    private static Transform Tiles => Harness.Find<RectTransform>("BaseMiniMapContent");

    private static List<Transform> AccessPoints(GameObject room) => ToolExpand.FindAllTransformByName(room.transform, "AccessPoint");

    /// <summary>What a map is: each room's name and place, its tile's place, the minimap's size, the teleport points.</summary>
    private static string Placed() =>
        string.Join("; ", Rooms().Select((r, i) => $"{r.name} {r.transform.position} {Tiles.GetChild(i).localPosition}"))
        + $" | {Harness.Find<RectTransform>("MiniMapContent").sizeDelta} | {string.Join(" ", Map.TeleportPointList)}";

    [Fact]
    public void NewGameJoinsTheRoomsFromTheStartToTheEndPointsAndContinueBuildsTheSameMap()
    {
        string dir = Harness.Boot();
        HandRooms();
        Harness.Keys(KeyCode.Return); // New Game
        GameObject[] rooms = Rooms();
        string[] paths = Map.RandomMapRectDataList.Select(d => d.RandomMapGameObjectPrefabPath).ToArray();

        // the starting room first, at the origin, the player at its PlayerCreatePoint
        Assert.Equal(Forest + "MapStartingPoint/Start", paths[0]);
        Assert.Equal(rooms.Select(r => r.name), paths.Select(p => p.Split('/').Last()));
        Assert.Equal(Vector3.zero, rooms[0].transform.position);
        Assert.Equal(rooms[0].transform.Find("PlayerCreatePoint").position, BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position);

        // each room joins an earlier one through access points at one place, facing each other;
        // every access point is taken, and the rooms make a tree: the route and its branch
        int[] depth = new int[rooms.Length];
        for (int i = 0; i < rooms.Length; i++)
        {
            foreach (Transform point in AccessPoints(rooms[i]))
            {
                Assert.False(point.gameObject.activeSelf);
                int j = Enumerable.Range(0, rooms.Length).Single(k => k != i && AccessPoints(rooms[k]).Any(p => (p.position - point.position).sqrMagnitude < 0.01f && Vector3.Dot(p.right, point.right) < -0.99f));
                if (j < i)
                {
                    depth[i] = depth[j] + 1;
                }
            }
            Assert.True(i == 0 || depth[i] > 0);
        }
        Assert.Equal(2 * (rooms.Length - 1), rooms.Sum(r => AccessPoints(r).Count));

        // the forest's route is six rooms long and ends in an end-point room, as its branch does
        int[] ends = Enumerable.Range(1, rooms.Length - 1).Where(i => AccessPoints(rooms[i]).Count == 1).ToArray();
        Assert.Equal(2, ends.Length);
        Assert.All(ends, i => Assert.StartsWith(Forest + "MapEndPointWayA/", paths[i]));
        Assert.Equal(6, ends.Max(i => depth[i]));

        // no two rooms overlap
        Rect[] rects = rooms.Select(r => new Rect((Vector2)r.transform.position - ((RectTransform)r.transform).sizeDelta / 2, ((RectTransform)r.transform).sizeDelta)).ToArray();
        Assert.DoesNotContain(rects.SelectMany((a, i) => rects.Skip(i + 1).Select(b => a.Overlaps(b))), overlaps => overlaps);

        // a minimap tile per room, placed as the room is at a fifth of its size; the minimap spans them
        RectTransform content = Harness.Find<RectTransform>("MiniMapContent");
        RectTransform[] tiles = Tiles.Cast<RectTransform>().ToArray();
        Assert.Equal(rooms.Length, tiles.Length);
        Assert.All(Enumerable.Range(0, rooms.Length), i => Assert.True((rooms[i].transform.position / 5 - (tiles[i].position - tiles[0].position)).sqrMagnitude < 0.01f));
        Rect[] onMap = tiles.Select(t => new Rect((Vector2)content.InverseTransformPoint(t.position) - t.sizeDelta / 2, t.sizeDelta)).ToArray();
        Vector2 half = content.sizeDelta / 2;
        Assert.Equal(new[] { -half.x, -half.y, half.x, half.y }, new[] { onMap.Min(r => r.xMin), onMap.Min(r => r.yMin), onMap.Max(r => r.xMax), onMap.Max(r => r.yMax) });
        Assert.Single(Map.TeleportPointList, new Vector3(10, -5));

        // quit (the game saves its map), start again and Continue: the same map, saved again as it is
        string placed = Placed();
        Harness.Quit();
        Harness.Boot(dir);
        HandRooms();
        Harness.Keys(KeyCode.Return); // Continue
        Assert.Equal(placed, Placed());
        Assert.Equal(paths, Map.RandomMapRectDataList.Select(d => d.RandomMapGameObjectPrefabPath));
        Assert.Empty(Harness.Exceptions);
    }
}
