// Stand-in for the Unity engine (plain): a float override kept between its min and max.
namespace UnityEngine.Rendering
{
    public class ClampedFloatParameter : VolumeParameter<float>
    {
        private float current;

        public ClampedFloatParameter(float value, float min, float max)
        {
            this.min = min;
            this.max = max;
            this.value = value;
        }

        public float min { get; }

        public float max { get; }

        public override float value
        {
            get => current;
            set => current = Mathf.Clamp(value, min, max);
        }
    }
}
