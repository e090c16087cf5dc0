// Stand-in for FMOD.Studio.ParameterInstance (outside code: FMOD).
namespace FMOD.Studio
{
    /// <summary>A handle to one named parameter of an event instance; its value lives in the instance.</summary>
    public struct ParameterInstance
    {
        private readonly EventInstance _event;
        private readonly string _name;

        internal ParameterInstance(EventInstance eventInstance, string name)
        {
            _event = eventInstance;
            _name = name;
        }

        public bool isValid()
        {
            return _name != null && _event.isValid();
        }

        /// <summary>Sets the value and records the change in RuntimeManager.parameterChanges.</summary>
        public RESULT setValue(float value)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            _event.state.parameters[_name] = value;
            FMODUnity.RuntimeManager.parameterChanges.Add(new FMODUnity.RuntimeManager.ParameterChange(_event.state.path, _name, value));
            return RESULT.OK;
        }
    }
}
