// Stand-in for the Unity engine (plain): the base of the renderers. It draws nothing and holds
// its materials (none unless set; `materials` hands out a copy of the array, as Unity does).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materialArray = new Material[0];

        public bool enabled { get; set; } = true;

        public Material material
        {
            get => materialArray.Length > 0 ? materialArray[0] : null;
            set
            {
                if (materialArray.Length > 0)
                {
                    materialArray[0] = value;
                }
                else
                {
                    materialArray = new[] { value };
                }
            }
        }

        public Material[] materials
        {
            get => (Material[])materialArray.Clone();
            set => materialArray = value != null ? (Material[])value.Clone() : new Material[0];
        }
    }
}
