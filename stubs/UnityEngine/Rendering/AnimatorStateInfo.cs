// Stand-in for UnityEngine.AnimatorStateInfo (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>The state an Animator is in.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string _name;

        public float length { get; }
    }
}
