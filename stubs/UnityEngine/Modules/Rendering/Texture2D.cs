// Stand-in for the Unity engine (plain): a texture holding its pixels (RGBA32, 4 bytes a pixel
// in its raw data). Pixel coordinates wrap around (Unity's default Repeat wrap mode); Apply has
// nothing to upload.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels.Length == 0)
            {
                return;
            }
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            System.Array.Copy(colors, pixels, System.Math.Min(colors.Length, pixels.Length));
        }

        public void Apply()
        {
        }

        public byte[] GetRawTextureData()
        {
            byte[] data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                data[i * 4] = ToByte(pixels[i].r);
                data[i * 4 + 1] = ToByte(pixels[i].g);
                data[i * 4 + 2] = ToByte(pixels[i].b);
                data[i * 4 + 3] = ToByte(pixels[i].a);
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            // Data shorter than the texture fills only the leading pixels and leaves the rest as
            // they were; Unity instead rejects raw data that is too short for the texture.
            for (int i = 0; i < pixels.Length && i * 4 + 3 < data.Length; i++)
            {
                pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
            }
        }

        private static byte ToByte(float value) => (byte)System.MathF.Round(System.Math.Clamp(value, 0f, 1f) * 255f);
    }
}
