// Stand-in for the UnityEngine.Animations namespace (outside code: Unity engine): imported, nothing used
// from it. A namespace only exists in a compiled assembly if it holds a type, hence the marker.
namespace UnityEngine.Animations
{
    internal static class NamespaceMarker { }
}
