// Stand-in for namespace StarterAssets (outside code: Unity Starter Assets). Nothing of it is called.
namespace StarterAssets
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
