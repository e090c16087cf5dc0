// Stand-in for UnityEngine.AnimatorStateInfo (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>The state an Animator is in.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            _name = name ?? "";
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return Animator.StringToHash(_name); } }
        public bool IsName(string name) { return _name == name; }
    }
}
