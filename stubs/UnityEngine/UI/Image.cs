// Stand-in for the Unity engine (plain): UI Image holds its sprite, fill settings and size; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Filled = 3
        }

        public enum FillMethod
        {
            Vertical = 1,
            Radial360 = 4
        }

        public enum OriginVertical
        {
            Bottom = 0
        }

        private float fillAmountValue = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; } = Type.Simple;

        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;

        public int fillOrigin { get; set; }

        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Mathf.Clamp01(value); }
        }

        // The sprite's size in pixels (sprite and canvas at the same pixels per unit).
        public float preferredWidth
        {
            get { return sprite == null ? 0f : sprite.rect.width; }
        }

        public float preferredHeight
        {
            get { return sprite == null ? 0f : sprite.rect.height; }
        }

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            }
        }
    }
}
