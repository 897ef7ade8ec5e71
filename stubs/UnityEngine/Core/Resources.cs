// Stand-in for the Unity engine (plain): loads by path from the Assets/Resources folder copied
// beside the program. A GameObject comes from the view file for that path (see Views) or is a
// blank placeholder named after the path's last part; a TextAsset comes from the text file; any
// other asset type is a blank placeholder. Loaded assets are cached per path, as Unity does. A
// prefab that a test registered (StandIn.Prefabs) is loaded at its path and listed in its folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        internal static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (Prefabs.registered.TryGetValue(path, out GameObject built))
            {
                return type == typeof(GameObject) ? built : built.GetComponent(type);
            }
            if (cache.TryGetValue((path, type), out Object cached) && cached)
            {
                return cached;
            }
            Object asset = Create(path, type);
            if (asset)
            {
                cache[(path, type)] = asset;
            }
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest { framesLeft = 1 };
            request.onDone = () => request.asset = Load(path, type);
            Engine.AddOperation(request);
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
            if (files.Length == 0 && !Prefabs.In(path).Any())
            {
                return new T[0];
            }
            return files
                .Select(f => path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f))
                .Concat(Prefabs.In(path))
                .Distinct()
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => Load(p, typeof(T)) as T)
                .Where(a => a != null)
                .ToArray();
        }

        internal static void ClearCache() => cache.Clear();

        private static string FileOf(string path, string extension) => Path.Combine(Root, path + extension);

        private static string TextFile(string path)
        {
            string dir = Path.GetDirectoryName(FileOf(path, ""));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            return Directory.GetFiles(dir, file + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file && Path.GetExtension(f) != ".view");
        }

        private static Object Create(string path, Type type)
        {
            string lastPart = path.Split('/').Last();
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string view = FileOf(path, ".view");
                GameObject prefab = File.Exists(view) ? Views.Build(File.ReadAllText(view), lastPart) : new GameObject(lastPart, true);
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                string file = TextFile(path);
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = lastPart, bytesData = File.ReadAllBytes(file) };
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = lastPart;
            return placeholder;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        /// <summary>
        /// Stays null until the engine runs onDone; in Unity, reading asset before the request is
        /// done stalls until the load finishes and then returns the asset.
        /// </summary>
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        internal byte[] bytesData;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public byte[] bytes => bytesData ?? System.Text.Encoding.UTF8.GetBytes(text);
    }
}
