// Stand-in for Unity: UnityEngine.Graphics.Blit. The renderer is a plain stand-in: Blit copies the source's
// pixels into the render texture, scaled to its size, and does NOT run the material's shader (so a material's
// rotation/mirror matrix has no effect on the pixels). Like Unity, it leaves the destination active.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source == null || dest == null)
            {
                return;
            }
            dest.CopyScaledFrom(source);
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Blit(source, dest);
        }
    }
}
