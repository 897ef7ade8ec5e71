// Stand-in for the Unity engine (plain): the base of the texture assets.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }
}
