// Stand-in for the Unity engine (plain): ColorUtility, colour to HTML hex text.
namespace UnityEngine
{
    public static class ColorUtility
    {
        // "RRGGBBAA", each channel clamped to 0..1 and rounded to a byte, as Unity's Color32 conversion.
        public static string ToHtmlStringRGBA(Color color)
        {
            return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2")
                + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
        }

        private static byte ToByte(float channel)
        {
            return (byte)System.Math.Round(Mathf.Clamp01(channel) * 255f);
        }
    }
}
