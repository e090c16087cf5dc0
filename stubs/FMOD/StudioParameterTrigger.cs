// Stand-in for FMODUnity.StudioParameterTrigger and EmitterRef (outside code: FMOD Unity integration).
using System;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>An emitter and the parameter values a trigger sets on it.</summary>
    [Serializable]
    public class EmitterRef
    {
        public StudioEventEmitter Target;
        public ParamRef[] Params = new ParamRef[0];
    }

    /// <summary>Sets parameter values on the playing events of its emitters.</summary>
    public class StudioParameterTrigger : MonoBehaviour
    {
        public EmitterRef[] Emitters = new EmitterRef[0];

        public void TriggerParameters()
        {
            foreach (EmitterRef emitter in Emitters)
            {
                if (emitter.Target != null && emitter.Target.EventInstance.isValid())
                {
                    foreach (ParamRef param in emitter.Params)
                    {
                        emitter.Target.SetParameter(param.Name, param.Value);
                    }
                }
            }
        }
    }
}
