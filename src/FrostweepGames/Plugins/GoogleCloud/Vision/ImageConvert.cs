/*
 * Turns a texture into base64 PNG text, and an image file on disk into a texture.
 */
using System;
using UnityEngine;
using System.IO;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
    public static class ImageConvert
    {
        public static string Convert(Texture2D texture)
        {
            return System.Convert.ToBase64String(texture.EncodeToPNG());
        }

        public static Texture2D GetTextureFromPath(string path)
        {
            // The 2x2 size is temporary, because LoadImage resizes the texture to the dimensions
            // of the file it reads.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.LoadImage(File.ReadAllBytes(path));

            texture.Apply();

            return texture;
        }
    }
}
