// Stand-in for UnityEngine.AnimatorOverrideController (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A controller that replaces clips of another controller by the original clip's name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private ValueTable<AnimationClip> _overrides = new ValueTable<AnimationClip>();

        public AnimatorOverrideController() { }

        public AnimationClip this[string name] { get { return _overrides.Get(name); } set { _overrides[name] = value; } }
    }
}
