// Stand-in engine control (not a Unity API): level content that a test builds (a room, an effect)
// registered under its Resources path, as the project would hold the prefab there. Resources.Load
// returns it, Resources.LoadAll lists it in its folder; like a loaded prefab it is an asset, not in
// the scene. Engine.Reset forgets them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class Prefabs
    {
        internal static readonly Dictionary<string, GameObject> registered = new Dictionary<string, GameObject>();

        /// <summary>Holds the built object as the prefab at this path (e.g. "Prefabs/RandomMap/Forest/RandomMap_Normal/Room1").</summary>
        public static void Register(string path, GameObject prefab)
        {
            foreach (Transform each in prefab.GetComponentsInChildren<Transform>(true))
            {
                each.gameObject.isAsset = true;
            }
            registered[path] = prefab;
        }

        internal static IEnumerable<string> In(string folder) => registered.Keys.Where(p => p.Substring(0, p.LastIndexOf('/') + 1) == folder.TrimEnd('/') + "/");

        internal static void Clear() => registered.Clear();
    }
}
