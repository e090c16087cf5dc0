// Stand-in for UnityEngine.RuntimeAnimatorController (outside code: Unity engine).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An animator controller asset: its layer names and clips.</summary>
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private List<string> _layers = new List<string>();
        [SerializeField] private List<AnimationClip> _animationClips = new List<AnimationClip>();

        /// <summary>The controller's layer names, in order (stand-in: the Animator answers layer queries from them).</summary>
        internal List<string> layers { get { return _layers; } }
    }
}
