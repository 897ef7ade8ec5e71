// Stand-in for the Unity engine (plain): a material holding its float properties (0 when unset)
// and texture scale. Each material has its own shader object.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader { get; set; } = new Shader();

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }
}
