// Stand-in engine (not a Unity API): builds a prefab from its view file. A view is plain
// indented text, one line an object:
//     Name: ComponentType ComponentType tag=Player layer=8 "text of its Text"
// children indented (two spaces a level) below their parent; a leading '-' makes the object
// inactive. Component types are found by name in the game's assembly or the stand-in's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Views
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static GameObject Build(string view, string rootName)
        {
            GameObject root = null;
            List<(int indent, GameObject go)> stack = new List<(int, GameObject)>();
            foreach (string raw in view.Replace("\r", "").Split('\n'))
            {
                string line = raw.TrimEnd();
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int indent = line.Length - line.TrimStart().Length;
                line = line.Trim();
                bool inactive = line.StartsWith("-");
                line = line.TrimStart('-');
                string text = null;
                int quote = line.IndexOf('"');
                if (quote >= 0)
                {
                    text = line.Substring(quote + 1).TrimEnd('"');
                    line = line.Substring(0, quote);
                }
                int colon = line.IndexOf(':');
                string name = (colon >= 0 ? line.Substring(0, colon) : line).Trim();
                GameObject go = new GameObject(name, true);
                go.activeSelfFlag = !inactive;
                while (stack.Count > 0 && stack[stack.Count - 1].indent >= indent)
                {
                    stack.RemoveAt(stack.Count - 1);
                }
                if (stack.Count > 0)
                {
                    go.transform.SetParent(stack[stack.Count - 1].go.transform, false);
                }
                else
                {
                    root = go;
                }
                stack.Add((indent, go));
                string[] words = colon >= 0 ? line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                foreach (string word in words)
                {
                    if (word.StartsWith("tag="))
                    {
                        go.tag = word.Substring(4);
                    }
                    else if (word.StartsWith("layer="))
                    {
                        go.layer = int.Parse(word.Substring(6));
                    }
                    else
                    {
                        Type type = FindType(word) ?? throw new InvalidOperationException($"view of {rootName}: no component type {word}");
                        if (type != typeof(RectTransform) && type != typeof(Transform))
                        {
                            go.AddComponent(type);
                        }
                    }
                }
                if (text != null)
                {
                    Component withText = go.components.FirstOrDefault(c => c.GetType().GetProperty("text")?.CanWrite == true);
                    withText?.GetType().GetProperty("text").SetValue(withText, text.Replace("\\n", "\n"));
                }
            }
            return root;
        }

        public static Type FindType(string name)
        {
            lock (types)
            {
                if (!types.TryGetValue(name, out Type type))
                {
                    IEnumerable<Type> all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes).Where(t => typeof(Component).IsAssignableFrom(t));
                    type = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name && t.Namespace == null) ?? all.FirstOrDefault(t => t.Name == name);
                    types[name] = type;
                }
                return type;
            }
        }

        private static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
