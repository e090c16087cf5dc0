// Stand-in for namespace XboxOne.Common.Gaming (outside code: Xbox One SDK). Nothing of it is called.
namespace XboxOne.Common.Gaming
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
