// Stand-in for Unity: Renderer, SpriteRenderer, Rigidbody and Collider components. Nothing is drawn or simulated;
// they hold the values the scripts read and set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        /// <summary>This renderer's own materials (a new array of the same instances).</summary>
        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public class Collider : Component
    {
    }
}
