// Stand-in for namespace Misc (outside code: a third-party Unity package). Nothing of it is called.
namespace Misc
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
