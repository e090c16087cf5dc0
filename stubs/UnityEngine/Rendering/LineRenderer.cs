// Stand-in for UnityEngine.LineRenderer (outside code: Unity engine). Keeps its points and widths.
namespace UnityEngine
{
    /// <summary>Draws a line through its points.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount { get { return _positions.Length; } set { System.Array.Resize(ref _positions, value); } }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < _positions.Length; i++) _positions[i] = positions[i];
        }
    }
}
