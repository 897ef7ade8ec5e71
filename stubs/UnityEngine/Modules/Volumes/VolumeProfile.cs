// Stand-in for the Unity engine (plain): a volume profile asset holding its overrides (a blank
// profile has none).
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public T Add<T>(bool overrides = false) where T : VolumeComponent, new()
        {
            T component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent item in components)
            {
                if (item is T found)
                {
                    component = found;
                    return true;
                }
            }
            component = null;
            return false;
        }
    }
}
