// Stand-in for namespace BansheeGz.BGDatabase (outside code: BGDatabase). Nothing of it is called.
namespace BansheeGz.BGDatabase
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
