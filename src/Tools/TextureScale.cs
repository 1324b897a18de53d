using UnityEngine;

/// <summary>
/// Resizes textures in place.
/// </summary>
public static class TextureScale
{
    /// <summary>
    /// Nearest-neighbour resize: each new pixel takes the source pixel its position falls on.
    /// </summary>
    public static void Point(Texture2D texture, int newWidth, int newHeight)
    {
        int width = texture.width;
        int height = texture.height;
        Color32[] pixels = texture.GetPixels32();
        Color32[] result = new Color32[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            int sourceRow = y * height / newHeight * width;
            for (int x = 0; x < newWidth; x++)
            {
                result[y * newWidth + x] = pixels[sourceRow + x * width / newWidth];
            }
        }
        texture.Resize(newWidth, newHeight);
        texture.SetPixels32(result);
        texture.Apply();
    }
}
