// Stand-in for the Unity engine: renderers, materials, shaders and meshes keep their data and draw nothing
// (the skinned mesh renderer of a blank model, whose art is missing, has an empty mesh).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        Shader() { }
        public static Shader Find(string name) { return (Shader)Assets.Blank("Shaders/" + name, typeof(Shader)); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        /// <summary>
        /// Copies the shader, main texture, colors and name, but not the floats set by SetFloat,
        /// which start empty. Unity's copy constructor copies every property of the source
        /// material.
        /// </summary>
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; m_Colors = new Dictionary<string, Color>(source.m_Colors); name = source.name; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
        public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        // Renders nothing; counts as seen by a camera while it is enabled on an active object.
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
        /// <summary>
        /// Returns a copy of the array, but it holds the very same Material objects. Unity's
        /// materials getter instead gives this renderer its own instanced copies of the materials.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        /// <summary>
        /// This is the same object as sharedMaterial here. In Unity, reading material first
        /// replaces the shared material with an instance owned by this renderer.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        Mesh m_SharedMesh;
        public Mesh sharedMesh { get { return m_SharedMesh ?? (gameObject.m_Blank ? m_SharedMesh = new Mesh() : null); } set { m_SharedMesh = value; } }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles; mesh.uv = sharedMesh.uv; mesh.colors = sharedMesh.colors;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, and creates an empty one when none is set. Unity's mesh
        /// getter instead duplicates the shared mesh for this filter on first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int subMeshCount { get; set; } = 1;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        // Appends the meshes' vertices (moved by each instance's matrix when useMatrices) and triangles.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>(); List<int> t = new List<int>(); List<Vector2> uvs = new List<Vector2>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                foreach (Vector3 p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                foreach (int i in ci.mesh.triangles) t.Add(i + offset);
                uvs.AddRange(ci.mesh.uv);
            }
            vertices = v.ToArray(); triangles = t.ToArray(); uv = uvs.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
        }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        /// <summary>
        /// Always 0 here, whereas Unity reports the clip's duration in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
    }

    // Animation clips are art and don't exist here: an Animation holds no states and plays nothing.
    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get { return false; } }
        public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
        public bool Play() { return false; }
        public bool Play(string animation) { return false; }
        public void CrossFade(string animation, float fadeLength) { }
        public System.Collections.IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }
    }
}
