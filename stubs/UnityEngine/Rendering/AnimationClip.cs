// Stand-in for UnityEngine.AnimationClip (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>An animation asset: its length and frame rate.</summary>
    public class AnimationClip : Object
    {
        [SerializeField] private float _length;
        [SerializeField] private float _frameRate = 30f;

        public float length { get { return _length; } set { _length = value; } }
        public float frameRate { get { return _frameRate; } set { _frameRate = value; } }
        public bool isLooping { get; set; }
    }
}
