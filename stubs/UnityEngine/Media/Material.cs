// Stand-in for Unity: UnityEngine.Material and Shader. A material keeps the float properties set on it; no
// shader ever runs (see Graphics.Blit).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>There are no shader files here: any name gives a shader of that name.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
        }

        /// <summary>A copy with the source's name, queue and float properties.</summary>
        internal Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            _floats = new Dictionary<string, float>(source._floats);
        }

        /// <summary>The draw order; 2000 (opaque geometry) until set.</summary>
        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        /// <summary>The value set; 0 for a property never set.</summary>
        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out float value) ? value : 0f;
        }

        /// <summary>No shader reads it here, so the matrix is not kept.</summary>
        public void SetMatrix(string name, Matrix4x4 value)
        {
        }
    }
}
