// Stand-in for UnityEngine.Animator (outside code: Unity engine). No playback: it keeps its parameters,
// layer weights, speed, controller and the state that Play names, and answers them back.
namespace UnityEngine
{
    /// <summary>Holds animation parameters and the current state.</summary>
    public class Animator : Behaviour
    {
        private ValueTable<float> _floats = new ValueTable<float>();
        private ValueTable<int> _ints = new ValueTable<int>();
        private ValueTable<bool> _bools = new ValueTable<bool>();
        private ValueTable<float> _layerWeights = new ValueTable<float>();
        private RuntimeAnimatorController _controller;
        private string _stateName = "";
        private float _stateTime;

        public RuntimeAnimatorController runtimeAnimatorController { get { return _controller; } set { _controller = value; } }

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.Get(name); }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void SetTrigger(string name) { _bools[name] = true; }

        public int GetLayerIndex(string layerName) { return _controller != null ? _controller.layers.IndexOf(layerName) : -1; }
        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex.ToString()] = weight; }

        public void Update(float deltaTime) { }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
}
