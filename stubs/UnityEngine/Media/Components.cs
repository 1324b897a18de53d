// Stand-in for Unity: Renderer, SpriteRenderer, Rigidbody and Collider components. Nothing is drawn or simulated;
// they hold the values the scripts read and set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        private bool _ownCopies;

        /// <summary>This renderer's own materials: the first read after a set replaces them with copies, as a device does.</summary>
        public Material[] materials
        {
            get
            {
                if (!_ownCopies)
                {
                    _ownCopies = true;
                    _materials = System.Array.ConvertAll(_materials, m => m == null ? null : new Material(m));
                }
                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = value == null ? new Material[0] : (Material[])value.Clone();
                _ownCopies = false;
            }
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
        /// <summary>The body this collider moves with: a Rigidbody on its object or the nearest parent, or null.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }
    }
}
