// Stand-in for namespace XInputDotNetPure (outside code: XInputDotNetPure). Nothing of it is called.
namespace XInputDotNetPure
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
