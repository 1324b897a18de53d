// Replacement for the JPGEncoder plug-in: writes frames as JPEG files through ImageSharp, from any
// number of worker threads at once.
using System;
using System.Threading;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace JPGEncoder
{
    /// <summary>One frame: its id and its pixels in Unity's order (rows from the bottom up, as Texture2D.GetPixels32 gives them).</summary>
    public class BitmapData
    {
        public int id;
        public Color32[] pixels;
        public int width;
        public int height;

        public BitmapData(int id, Color32[] pixels, int width, int height)
        {
            this.id = id;
            this.pixels = pixels;
            this.width = width;
            this.height = height;
        }
    }

    public class JPGEncoder
    {
        private readonly JpegEncoder _encoder;
        private readonly object _locker = new object();
        private int _encoding;

        /// <param name="quality">JPEG quality, 1 to 100.</param>
        public JPGEncoder(int quality)
        {
            _encoder = new JpegEncoder { Quality = Math.Clamp(quality, 1, 100) };
        }

        /// <summary>Writes the frame as a JPEG file at this path; throws when the frame or the file can't be written.</summary>
        public void DoEncoding(BitmapData data, string path)
        {
            lock (_locker)
            {
                _encoding++;
            }
            try
            {
                using (Image<Rgba32> image = new Image<Rgba32>(data.width, data.height))
                {
                    for (int y = 0; y < data.height; y++)
                    {
                        int row = (data.height - 1 - y) * data.width;
                        for (int x = 0; x < data.width; x++)
                        {
                            Color32 c = data.pixels[row + x];
                            image[x, y] = new Rgba32(c.r, c.g, c.b, c.a);
                        }
                    }
                    image.SaveAsJpeg(path, _encoder);
                }
            }
            finally
            {
                lock (_locker)
                {
                    _encoding--;
                    Monitor.PulseAll(_locker);
                }
            }
        }

        /// <summary>Returns once every encoding in progress has written its file.</summary>
        public void Finish()
        {
            lock (_locker)
            {
                while (_encoding > 0)
                {
                    Monitor.Wait(_locker);
                }
            }
        }
    }
}
