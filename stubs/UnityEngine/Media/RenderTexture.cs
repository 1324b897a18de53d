// Stand-in for Unity: UnityEngine.RenderTexture. It holds pixels in memory like a Texture2D; Graphics.Blit
// and the video player write them, Texture2D.ReadPixels reads them from RenderTexture.active.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32,
    }

    public enum RenderTextureReadWrite
    {
        Linear,
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> _freeTemporaries = new List<RenderTexture>();

        static RenderTexture()
        {
            Host.Cleared += () =>
            {
                active = null;
                _freeTemporaries.Clear();
            };
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            Allocate(width, height);
        }

        /// <summary>The render texture ReadPixels reads from; null means the screen.</summary>
        public static RenderTexture active { get; set; }

        /// <summary>A render texture from the pool of released ones of that size, else a new one; old contents remain.</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture found = _freeTemporaries.Find(t => t != null && t.Width == width && t.Height == height);
            if (found != null)
            {
                _freeTemporaries.Remove(found);
                return found;
            }
            return new RenderTexture(width, height, depthBuffer, format, RenderTextureReadWrite.Linear);
        }

        /// <summary>Frees the pixels; the texture can be drawn into again, starting cleared.</summary>
        public void Release()
        {
            Allocate(Width, Height);
        }

        /// <summary>The contents become undefined (here: cleared).</summary>
        public void DiscardContents()
        {
            Allocate(Width, Height);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !_freeTemporaries.Contains(temp))
            {
                _freeTemporaries.Add(temp);
            }
        }
    }
}
