// Stand-in for UnityEngine renderers, meshes, materials, shaders and sprites (Unity engine): data only, nothing is drawn.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) { b.Encapsulate(v); }
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        private bool m_Instanced;

        // For the host's screen dump: the colour of the material as it was given (white with none).
        public Color materialColor { get; private set; } = Color.white;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0) { sharedMaterials = new Material[1]; }
                sharedMaterials[0] = value;
                m_Instanced = false;
                materialColor = value != null ? value.color : Color.white;
            }
        }

        // As in the engine, the first use of material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!m_Instanced)
                {
                    Material shared = sharedMaterial;
                    Material own = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null) { name = "Default (Instance)" };
                    sharedMaterial = own;
                    m_Instanced = true;
                }
                return sharedMaterials[0];
            }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        // World box of the MeshFilter's mesh, or of a unit cube on the object's transform.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return mesh != null ? Collider.LocalBoxToWorld(transform, mesh.bounds.center, mesh.bounds.size)
                                    : Collider.LocalBoxToWorld(transform, Vector3.zero, Vector3.one);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
