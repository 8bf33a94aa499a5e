// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, Mesh and MeshFilter (UnityEngine): materials, meshes and bounds, nothing drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Bounds m_Bounds;

        public Mesh()
        {
        }

        // Setting the vertices recalculates the bounds.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
                b.Encapsulate(v);
            m_Bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        // Unity would give an own copy here; the mesh is only kept, so it is the same one.
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        // Set from the prefab JSON as Resources paths; a renderer with none gets one blank material when asked.
        [SerializeField] Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        // The world box around the mesh's bounds; a point at the object without a mesh.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = RenderedMesh;
                if (mesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? local.max.x : local.min.x, (i & 2) != 0 ? local.max.y : local.min.y, (i & 4) != 0 ? local.max.z : local.min.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        internal virtual Mesh RenderedMesh { get { return null; } }

        #region Materials
        public Material sharedMaterial
        {
            get { return Slots.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] slots = m_Materials != null && m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                slots[0] = value;
                m_Materials = slots;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Slots.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // As in Unity, reading gives this renderer its own copy of a shared material.
        public Material material
        {
            get { return Slots.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] slots = Slots;
                Material[] result = new Material[slots.Length];
                for (int i = 0; i < slots.Length; i++)
                    result[i] = Own(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        Material[] Slots
        {
            get
            {
                if (m_Materials == null || m_Materials.Length == 0)
                {
                    Material blank = new Material((Shader)null);
                    blank.m_InstanceOf = this;
                    m_Materials = new Material[] { blank };
                }
                return m_Materials;
            }
        }

        Material Own(int _index)
        {
            Material m = m_Materials[_index];
            if (m == null || m.m_InstanceOf == this)
                return m;
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.m_InstanceOf = this;
            // A copied renderer may share the array with its original: write to a fresh one.
            m_Materials = (Material[])m_Materials.Clone();
            m_Materials[_index] = copy;
            return copy;
        }
        #endregion
    }

    public class MeshRenderer : Renderer
    {
        internal override Mesh RenderedMesh
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter != null ? filter.sharedMesh : null;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        internal override Mesh RenderedMesh { get { return m_Mesh; } }
    }
}
