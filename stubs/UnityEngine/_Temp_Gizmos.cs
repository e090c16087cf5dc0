// TEMPORARY stand-in for UnityEngine.Gizmos (outside code: Unity engine), only so DebugExtension
// compiles on the events branch; the render branch holds the real stand-in. Delete at merge.
namespace UnityEngine
{
    /// <summary>Keeps the gizmo colour; draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
