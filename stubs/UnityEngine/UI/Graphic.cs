// Stand-in for Unity: UnityEngine.UI.Graphic, MaskableGraphic, Image and RawImage.
// Nothing is drawn: a graphic keeps its colour, material and picture for the scripts to read.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        private static Material _defaultMaterial;
        private Color _color = Color.white;
        private Material _material;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>The material set on this graphic; unset, the one default UI material all graphics share.</summary>
        public Material material
        {
            get
            {
                if (_material != null)
                {
                    return _material;
                }
                if (_defaultMaterial == null)
                {
                    _defaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return _defaultMaterial;
            }
            set { _material = value; }
        }

        internal static void ClearDefaultMaterial()
        {
            _defaultMaterial = null;
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        /// <summary>The sprite's texture; null while no sprite is set.</summary>
        public Texture mainTexture
        {
            get { return sprite == null ? null : sprite.texture; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
