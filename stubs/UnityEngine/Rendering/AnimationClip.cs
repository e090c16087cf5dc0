// Stand-in for UnityEngine.AnimationClip (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>An animation asset: its length and frame rate.</summary>
    public class AnimationClip : Object
    {
        [SerializeField] private float _length;
        [SerializeField] private float _frameRate = 30f;
    }
}
