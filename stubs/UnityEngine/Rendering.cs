// A plain stand-in for the Unity engine: rendering data only, as nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A name and the values set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public Material(string name)
        {
            this.name = name;
        }

        public void SetFloat(string property, float value) => values[property] = value;

        public void SetInt(string property, int value) => values[property] = value;

        public float GetFloat(string property) => values.TryGetValue(property, out float value) ? value : 0f;

        public int GetInt(string property) => (int)GetFloat(property);
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>The first material.</summary>
        public Material material
        {
            // Unlike Unity, whose getter gives this renderer its own copy of the first material,
            // this stub returns the stored object itself, so every holder shares it.
            get => materials.Length > 0 ? materials[0] : null;
            set
            {
                if (materials.Length == 0)
                {
                    materials = new Material[1];
                }
                materials[0] = value;
            }
        }
    }

    public class Camera : Behaviour
    {
    }
}

namespace UnityEngine.Animations
{
    public class ParentConstraint : Behaviour
    {
    }
}
