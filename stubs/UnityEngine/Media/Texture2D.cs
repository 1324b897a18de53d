// Stand-in for Unity: UnityEngine.Texture2D with real pixels in memory (row 0 at the bottom) and ImageSharp codecs.
// Apply() has nothing to upload: the pixels set are the pixels read.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24,
        RGBA32,
        ARGB32,
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, Width - 1);
            y = Math.Clamp(y, 0, Height - 1);
            return Pixels[y * Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < Width && y >= 0 && y < Height)
            {
                Pixels[y * Width + x] = Store(color);
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckLength(colors.Length);
            for (int i = 0; i < Pixels.Length; i++)
            {
                Pixels[i] = Store(colors[i]);
            }
        }

        public void Apply()
        {
        }

        /// <summary>Changes the size; the pixels become undefined (here: cleared).</summary>
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        /// <summary>
        /// Copies the <paramref name="source"/> rectangle of RenderTexture.active (pixel coordinates, y up)
        /// into this texture at (destX, destY). Parts outside either texture are skipped. With no active
        /// render texture the screen is read, and the stand-in's screen is never drawn: black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sx0 = (int)source.x;
            int sy0 = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                int sy = sy0 + j;
                int dy = destY + j;
                for (int i = 0; i < w; i++)
                {
                    int sx = sx0 + i;
                    int dx = destX + i;
                    if (dx < 0 || dx >= Width || dy < 0 || dy >= Height)
                    {
                        continue;
                    }
                    Color32 pixel = new Color32(0, 0, 0, 255);
                    if (from != null && sx >= 0 && sx < from.Width && sy >= 0 && sy < from.Height)
                    {
                        pixel = from.Pixels[sy * from.Width + sx];
                    }
                    Pixels[dy * Width + dx] = Store(pixel);
                }
            }
        }

        /// <summary>Decodes PNG or JPG data into this texture, which takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            Color32[] pixels = ImageCodec.Decode(data, out int width, out int height, out bool isJpeg);
            if (pixels == null)
            {
                return false;
            }
            format = isJpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            Width = width;
            Height = height;
            Pixels = pixels;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return ImageCodec.Encode(Pixels, Width, Height, false, 0);
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            return ImageCodec.Encode(Pixels, Width, Height, true, quality);
        }

        /// <summary>A format without alpha stores every pixel opaque.</summary>
        private Color32 Store(Color32 color)
        {
            if (format == TextureFormat.RGB24)
            {
                color.a = 255;
            }
            return color;
        }

        private void CheckLength(int length)
        {
            if (length < Pixels.Length)
            {
                throw new ArgumentException("SetPixels: " + length + " pixels given for a " + Width + "x" + Height + " texture");
            }
        }
    }
}
