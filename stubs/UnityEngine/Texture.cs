// Stand-in for the Unity engine's textures, sprites and screen capture, written from its callers in src/, not from Unity's source.
using System;
using BigGustave;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>
    /// RGBA32 pixels kept in memory, row 0 at the bottom as in Unity. PNG coding is BigGustave's.
    /// </summary>
    public class Texture2D : Texture
    {
        byte[] pixels; // RGBA, width * height * 4, starting transparent black

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            pixels[i] = ToByte(color.r);
            pixels[i + 1] = ToByte(color.g);
            pixels[i + 2] = ToByte(color.b);
            pixels[i + 3] = ToByte(color.a);
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            int i = (y * width + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
        }

        /// <summary>Nothing to upload: there is no renderer.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            // PNG rows run top to bottom.
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                int i = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; x++, i += 4)
                    builder.SetPixel(new Pixel(pixels[i], pixels[i + 1], pixels[i + 2], pixels[i + 3], false), x, y);
            }
            return builder.Save(new PngBuilder.SaveOptions());
        }

        /// <summary>Replaces size and pixels with the PNG's; false (texture unchanged) when the data is no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            Png png;
            try { png = Png.Open(data, (IChunkVisitor)null); }
            catch (Exception) { return false; }
            int w = png.Width, h = png.Height;
            var loaded = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                int dst = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, dst += 4)
                {
                    Pixel p = png.GetPixel(x, y);
                    loaded[dst] = p.R;
                    loaded[dst + 1] = p.G;
                    loaded[dst + 2] = p.B;
                    loaded[dst + 3] = png.HasAlphaChannel ? p.A : (byte)255;
                }
            }
            width = w;
            height = h;
            pixels = loaded;
            return true;
        }

        static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public static class ScreenCapture
    {
        /// <summary>No renderer: a blank capture of the screen's size.</summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }
}
