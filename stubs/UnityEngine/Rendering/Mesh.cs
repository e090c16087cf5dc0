// Stand-in for UnityEngine.Mesh (outside code: Unity engine). Keeps its vertices, triangles and colours.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Geometry: vertices, triangles per submesh, vertex colours.</summary>
    public class Mesh : Object
    {
        [SerializeField] private Vector3[] _vertices = new Vector3[0];
        private List<int[]> _triangles = new List<int[]>();
        private Color[] _colors = new Color[0];

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }

        public void SetVertices(List<Vector3> inVertices) { _vertices = inVertices.ToArray(); }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }
        /// <summary>
        /// Any submesh index grows the list here, and indices are not checked; Unity rejects a
        /// submesh past subMeshCount or out-of-range indices.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            while (_triangles.Count <= submesh) _triangles.Add(new int[0]);
            _triangles[submesh] = (int[])triangles.Clone();
        }
        public void SetColors(List<Color> inColors) { _colors = inColors.ToArray(); }
        public void Clear() { _vertices = new Vector3[0]; _triangles.Clear(); _colors = new Color[0]; }
    }
}
