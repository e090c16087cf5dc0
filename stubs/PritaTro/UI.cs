// Stand-in for namespace PritaTro.UI (outside code: a UI package). Nothing of it is called.
namespace PritaTro.UI
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
