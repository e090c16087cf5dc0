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
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public Avatar avatar { get; set; }
        public bool isInitialized { get { return _controller != null; } }
        public int layerCount { get { return _controller != null ? _controller.layers.Count : 0; } }

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.Get(name); }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { return _ints.Get(name); }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.Get(name); }
        public void SetTrigger(string name) { _bools[name] = true; }
        public void ResetTrigger(string name) { _bools[name] = false; }
        public static int StringToHash(string name)
        {
            int hash = 0;
            foreach (char c in name) hash = unchecked(hash * 31 + c);
            return hash;
        }

        public int GetLayerIndex(string layerName) { return _controller != null ? _controller.layers.IndexOf(layerName) : -1; }
        public string GetLayerName(int layerIndex) { return _controller.layers[layerIndex]; }
        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex.ToString()] = weight; }
        public float GetLayerWeight(int layerIndex) { return _layerWeights.TryGetValue(layerIndex.ToString(), out float w) ? w : (layerIndex == 0 ? 1f : 0f); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { _stateName = stateName; _stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { Play(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(_stateName, _stateTime, 1f); }
        public void Rebind() { _floats.Clear(); _ints.Clear(); _bools.Clear(); _stateName = ""; }
        public void Update(float deltaTime) { }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
}
