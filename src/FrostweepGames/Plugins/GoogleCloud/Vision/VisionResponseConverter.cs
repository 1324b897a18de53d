/*
 * Converts reply data into Unity value types: colors to Color32, three-axis positions to Vector3
 * and vertices to Vector2.
 */
using UnityEngine;

namespace FrostweepGames.Plugins.GoogleCloud.Vision
{
	public static class VisionResponseConverter
	{
        public static Color32 ConvertToUnityColor(Color color)
        {
            // Channels are truncated to bytes and alpha is inverted: red 200.7 becomes 200, and
            // alpha 0 becomes 255.
            Color32 unityColor = new Color32((byte)color.red, (byte)color.green, (byte)color.blue, (byte)(255 - color.alpha));

            return unityColor;
        }

        public static Vector3 ConvertToUnityVector3(Position position)
        {
            Vector3 unityVectr3 = new Vector3((float)position.x, (float)position.y, (float)position.z);

            return unityVectr3;
        }

        public static Vector2 ConvertToUnityVector2(Vertex vertex)
        {
            Vector2 unityVectr2 = new Vector2((float)vertex.x, (float)vertex.y);

            return unityVectr2;
        }
    }
}
