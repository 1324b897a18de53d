// Stand-in for Unity: the image decoding and encoding behind Texture2D.LoadImage/EncodeToPNG/EncodeToJPG
// and the webcam's image file, done with ImageSharp. Pixel arrays are in Unity's row order (row 0 at the bottom).
using System;
using System.IO;
using System.Runtime.InteropServices;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    internal static class ImageCodec
    {
        /// <summary>Decodes PNG or JPG bytes; null when the data is not an image.</summary>
        public static Color32[] Decode(byte[] data, out int width, out int height, out bool isJpeg)
        {
            width = 0;
            height = 0;
            isJpeg = false;
            Image<Rgba32> image;
            IImageFormat format;
            try
            {
                // ImageSharp also reads formats such as GIF and BMP, which Unity's LoadImage
                // rejects.
                image = SixLabors.ImageSharp.Image.Load<Rgba32>(data, out format);
            }
            catch (Exception)
            {
                return null;
            }
            using (image)
            {
                width = image.Width;
                height = image.Height;
                isJpeg = format is JpegFormat;
                Rgba32[] topDown = new Rgba32[width * height];
                image.CopyPixelDataTo(topDown);
                Color32[] pixels = new Color32[topDown.Length];
                FlipRows(MemoryMarshal.Cast<Rgba32, Color32>(topDown), pixels, width, height);
                return pixels;
            }
        }

        public static byte[] Encode(Color32[] pixels, int width, int height, bool jpeg, int quality)
        {
            Color32[] topDown = new Color32[width * height];
            FlipRows(pixels, topDown, width, height);
            using (Image<Rgba32> image = SixLabors.ImageSharp.Image.LoadPixelData<Rgba32>(MemoryMarshal.Cast<Color32, Rgba32>(topDown), width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                if (jpeg)
                {
                    image.Save(stream, new JpegEncoder { Quality = Math.Clamp(quality, 1, 100) });
                }
                else
                {
                    image.Save(stream, new PngEncoder());
                }
                return stream.ToArray();
            }
        }

        private static void FlipRows(ReadOnlySpan<Color32> source, Span<Color32> target, int width, int height)
        {
            for (int row = 0; row < height; row++)
            {
                source.Slice(row * width, width).CopyTo(target.Slice((height - 1 - row) * width, width));
            }
        }
    }
}
