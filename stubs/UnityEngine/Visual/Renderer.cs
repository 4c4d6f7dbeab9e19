// Stand-in for Unity's Material, Shader, Renderer, MeshRenderer, MeshFilter, Mesh and
// ParticleSystem: they keep what they are given and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Shader: a name.</summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        /// <summary>The shader of that name (every name exists here).</summary>
        public static Shader Find(string name)
        {
            if (!s_Shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    /// <summary>Stand-in for Unity's Material: a shader, a main texture and named colours.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of source (its shader, texture and colours).</summary>
        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            name = source.name;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color value) => m_Colors[name] = value;
    }

    /// <summary>Stand-in for Unity's Renderer: enabled flag and materials; reading material makes this renderer's own copy, as Unity does.</summary>
    public class Renderer : Component
    {
        [SerializeField]
        private Material m_SharedMaterial;

        [SerializeField]
        private bool m_Enabled = true;

        [System.NonSerialized]
        private bool m_OwnMaterial;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        /// <summary>This renderer's own material: a copy of the shared one (or a new one) on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material(Shader.Find("Standard"));
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
        }
    }

    /// <summary>Stand-in for Unity's MeshRenderer.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Stand-in for Unity's Mesh: vertices, colours and triangles.</summary>
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Color[] colors { get; set; } = new Color[0];

        public int[] triangles { get; set; } = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            colors = new Color[0];
            triangles = new int[0];
        }
    }

    /// <summary>Stand-in for Unity's MeshFilter: the mesh a renderer would draw.</summary>
    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        /// <summary>The filter's mesh, created empty on first use.</summary>
        public Mesh mesh => m_Mesh != null ? m_Mesh : (m_Mesh = new Mesh());
    }

    /// <summary>Stand-in for Unity's ParticleSystem: Play emits nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
