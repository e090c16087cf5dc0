// Stand-in for namespace UltimateSurvival (outside code: Ultimate Survival). Nothing of it is called.
namespace UltimateSurvival
{
    // A referenced assembly shows a namespace only through a type in it, so it holds one.
    internal static class NamespaceHolder { }
}
