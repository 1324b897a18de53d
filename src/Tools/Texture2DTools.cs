using UnityEngine;

/// <summary>
/// Copies webcam frames into textures, mirrored or turned upright. Every method writes the whole
/// target, which the caller has sized for the result, and applies it.
/// </summary>
public static class Texture2DTools
{
    /// <summary>
    /// A new texture with the same size and pixels, unaffected by later changes to the source.
    /// </summary>
    public static Texture2D Clone(Texture2D source)
    {
        Texture2D copy = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
        copy.SetPixels32(source.GetPixels32());
        copy.Apply();
        return copy;
    }

    public static void CopyPixelsTo(WebCamTexture source, Texture2D target)
    {
        target.SetPixels32(source.GetPixels32());
        target.Apply();
    }

    /// <summary>
    /// Copies the frame flipped left to right and/or upside down.
    /// </summary>
    public static void MirrorPixels(WebCamTexture source, Texture2D target, bool horizontally, bool vertically)
    {
        int width = source.width;
        int height = source.height;
        Color32[] pixels = source.GetPixels32();
        Color32[] result = new Color32[width * height];
        for (int y = 0; y < height; y++)
        {
            int sourceY = vertically ? height - 1 - y : y;
            for (int x = 0; x < width; x++)
            {
                int sourceX = horizontally ? width - 1 - x : x;
                result[y * width + x] = pixels[sourceY * width + sourceX];
            }
        }
        target.SetPixels32(result);
        target.Apply();
    }

    /// <summary>
    /// Copies the frame turned counter-clockwise by the angle, as a RawImage turned by the same
    /// angle about z shows it, then flipped left to right if asked. A quarter turn swaps width
    /// and height, e.g. a 1280x720 frame gives 720x1280.
    /// </summary>
    public static void RotateOrMirrorPixels(WebCamTexture source, Texture2D target, TextureRotationAngle angle, bool mirrorHorizontally)
    {
        int width = source.width;
        int height = source.height;
        bool quarterTurn = angle != TextureRotationAngle.Deg180;
        int targetWidth = quarterTurn ? height : width;
        int targetHeight = quarterTurn ? width : height;
        Color32[] pixels = source.GetPixels32();
        Color32[] result = new Color32[targetWidth * targetHeight];
        for (int y = 0; y < targetHeight; y++)
        {
            for (int x = 0; x < targetWidth; x++)
            {
                // The target pixel before the flip, then the source pixel the turn brought there.
                int turnedX = mirrorHorizontally ? targetWidth - 1 - x : x;
                int sourceX;
                int sourceY;
                switch (angle)
                {
                    case TextureRotationAngle.Deg90:
                        sourceX = y;
                        sourceY = height - 1 - turnedX;
                        break;
                    case TextureRotationAngle.Deg270:
                        sourceX = width - 1 - y;
                        sourceY = turnedX;
                        break;
                    default:
                        sourceX = width - 1 - turnedX;
                        sourceY = height - 1 - y;
                        break;
                }
                result[y * targetWidth + x] = pixels[sourceY * width + sourceX];
            }
        }
        target.SetPixels32(result);
        target.Apply();
    }
}
