// Stand-in for UnityEngine.StateMachineBehaviour (outside code: Unity engine).
namespace UnityEngine
{
    /// <summary>A script on an animator state; the engine calls it as states are entered and left.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
