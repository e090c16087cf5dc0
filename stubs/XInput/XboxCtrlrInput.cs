// Stand-in for namespace XboxCtrlrInput (outside code: XboxCtrlrInput). Nothing of it is called.
namespace XboxCtrlrInput
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
