// Stand-in for Unity: UnityEngine.Texture, the base of Texture2D, RenderTexture and WebCamTexture.
// Every texture here keeps its pixels in memory (row 0 at the bottom), so any of them can be read and blitted.
namespace UnityEngine
{
    public enum FilterMode
    {
        Trilinear,
    }

    public class Texture : Object
    {
        internal int Width;
        internal int Height;
        internal Color32[] Pixels = new Color32[0];

        protected Texture()
        {
        }

        public int width => Width;
        public int height => Height;
        public FilterMode filterMode { get; set; }

        /// <summary>Gives the texture a new size with cleared pixels.</summary>
        internal void Allocate(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new Color32[width * height];
        }

        /// <summary>Fills this texture from <paramref name="source"/>, scaled to this size (nearest pixel).</summary>
        internal void CopyScaledFrom(Texture source)
        {
            if (source.Width == 0 || source.Height == 0)
            {
                return;
            }
            for (int y = 0; y < Height; y++)
            {
                int sy = (int)((y + 0.5f) * source.Height / Height);
                for (int x = 0; x < Width; x++)
                {
                    int sx = (int)((x + 0.5f) * source.Width / Width);
                    Pixels[y * Width + x] = source.Pixels[sy * source.Width + sx];
                }
            }
        }
    }
}
