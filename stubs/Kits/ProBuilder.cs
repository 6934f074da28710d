// Stand-in for the ProBuilder 2 kit (ProBuilder2.Common): editable meshes of quad faces with per-face material and colour, and a plane generator.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis { Right, Left, Up, Down, Forward, Backward }

    /// <summary>A face: its triangles as indices into the object's vertices, its material and colour.</summary>
    [Serializable]
    public class pb_Face
    {
        [SerializeField] private int[] m_DistinctIndices = new int[0];
        public Material material;
        public Color color = Color.white;

        public pb_Face() { }

        public pb_Face(int[] indices)
        {
            m_DistinctIndices = indices.Distinct().ToArray();
        }

        public int[] distinctIndices { get { return m_DistinctIndices; } }
    }

    public class pb_Object : MonoBehaviour
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private pb_Face[] m_Faces = new pb_Face[0];
        [SerializeField] private Color[] m_Colors = new Color[0];

        public Vector3[] vertices { get { return m_Vertices; } }
        public pb_Face[] faces { get { return m_Faces; } }
        /// <summary>Per-vertex colours, written from the face colours by RefreshColors.</summary>
        public Color[] colors { get { return m_Colors; } }

        internal void SetGeometry(Vector3[] vertices, pb_Face[] faces)
        {
            m_Vertices = vertices;
            m_Faces = faces;
            m_Colors = Enumerable.Repeat(Color.white, vertices.Length).ToArray();
        }

        public void SetFaceMaterial(pb_Face[] faces, Material material)
        {
            foreach (pb_Face face in faces) face.material = material;
        }

        public void SetFaceColor(pb_Face face, Color color)
        {
            face.color = color;
        }

        /// <summary>Copies each face's colour to its vertices.</summary>
        public void RefreshColors()
        {
            if (m_Colors.Length != m_Vertices.Length) m_Colors = new Color[m_Vertices.Length];
            foreach (pb_Face face in m_Faces)
            {
                foreach (int i in face.distinctIndices) m_Colors[i] = face.color;
            }
        }

        /// <summary>Builds the Mesh (vertices, triangles) on a MeshFilter and gives the MeshRenderer the faces' materials.</summary>
        public void ToMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null) filter = gameObject.AddComponent<MeshFilter>();
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            if (renderer == null) renderer = gameObject.AddComponent<MeshRenderer>();
            Mesh mesh = filter.sharedMesh;
            if (mesh == null)
            {
                mesh = new Mesh();
                mesh.name = "pb_Mesh" + GetInstanceID();
                filter.sharedMesh = mesh;
            }
            // Only the vertices are copied into the mesh. No triangles, submeshes, UVs or colours
            // are written, so the mesh draws nothing. ProBuilder's ToMesh builds the faces into
            // one submesh per material.
            mesh.vertices = (Vector3[])m_Vertices.Clone();
            renderer.sharedMaterials = m_Faces.Select(f => f.material).Where(m => m != null).Distinct().ToArray();
        }

        public void Refresh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) filter.sharedMesh.RecalculateBounds();
            // The colours go into this object's colors array only and never reach the mesh.
            // ProBuilder's Refresh writes colours to the mesh, along with UVs, normals and
            // tangents, none of which are updated here.
            RefreshColors();
        }
    }

    public static class pb_Constant
    {
        private static Material s_DefaultMaterial;

        public static Material DefaultMaterial
        {
            get
            {
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material(Shader.Find("Standard"));
                    s_DefaultMaterial.name = "Default_Prototype";
                }
                return s_DefaultMaterial;
            }
        }
    }

    public static class pb_ShapeGenerator
    {
        /// <summary>A new object holding a flat width x height grid of widthCuts x heightCuts quads, centred on its origin, facing axis.</summary>
        public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            int columns = Math.Max(1, widthCuts);
            int rows = Math.Max(1, heightCuts);
            var vertices = new List<Vector3>();
            var faces = new List<pb_Face>();
            bool flip = axis == Axis.Down || axis == Axis.Left || axis == Axis.Backward;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    float u0 = width * ((float)column / columns - 0.5f), u1 = width * ((float)(column + 1) / columns - 0.5f);
                    float v0 = height * ((float)row / rows - 0.5f), v1 = height * ((float)(row + 1) / rows - 0.5f);
                    int a = vertices.Count;
                    vertices.Add(Point(u0, v0, axis));
                    vertices.Add(Point(u1, v0, axis));
                    vertices.Add(Point(u0, v1, axis));
                    vertices.Add(Point(u1, v1, axis));
                    faces.Add(new pb_Face(flip
                        ? new[] { a, a + 1, a + 2, a + 1, a + 3, a + 2 }
                        : new[] { a, a + 2, a + 1, a + 1, a + 2, a + 3 }));
                }
            }
            var go = new GameObject("Plane");
            pb_Object pb = go.AddComponent<pb_Object>();
            // Only the geometry is stored, and the new object gets no MeshFilter, mesh or
            // renderer. ProBuilder's generator returns an object whose mesh is already built; here
            // ToMesh has to be called to add those components.
            pb.SetGeometry(vertices.ToArray(), faces.ToArray());
            return pb;
        }

        private static Vector3 Point(float u, float v, Axis axis)
        {
            switch (axis)
            {
                case Axis.Right:
                case Axis.Left:
                    return new Vector3(0f, v, u);
                case Axis.Forward:
                case Axis.Backward:
                    return new Vector3(u, v, 0f);
                default:
                    return new Vector3(u, 0f, v);
            }
        }
    }
}
