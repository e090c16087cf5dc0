// Stand-in for FMODUnity.EmitterGameEvent and ParamRef (outside code: FMOD Unity integration).
using System;

namespace FMODUnity
{
    /// <summary>The object events on which an emitter plays or stops.</summary>
    public enum EmitterGameEvent
    {
        None,
        ObjectStart,
        ObjectDestroy,
        TriggerEnter,
        TriggerExit,
        TriggerEnter2D,
        TriggerExit2D,
        CollisionEnter,
        CollisionExit,
        CollisionEnter2D,
        CollisionExit2D,
        ObjectEnable,
        ObjectDisable
    }

    /// <summary>A parameter name and the value to set it to.</summary>
    [Serializable]
    public class ParamRef
    {
        public string Name;
        public float Value;
    }
}
