// Stand-in for Unity: UnityEngine.Sprite, a picture from a texture, and SpriteAlignment.
namespace UnityEngine
{
    public enum SpriteAlignment
    {
        MiddleLeft,
        MiddleRight,
        TopRight,
        BottomCenter,
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        /// <summary>Keeps the texture; nothing reads the rect or pivot here.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }
}
