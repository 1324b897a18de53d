// Stand-in for Unity: UnityEngine.Sprite, a rectangle of a texture, and SpriteAlignment.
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
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }
}
