// Stand-in for FMOD.Studio.EventInstance (outside code: FMOD).
using System.Collections.Generic;

namespace FMOD.Studio
{
    /// <summary>
    /// A handle to a playing event. Copies share one state, as copies of a real handle do. Keeps its
    /// path, playback state, parameters and 3D attributes; no sound is made. A default handle is
    /// invalid and every call on it answers ERR_INVALID_HANDLE.
    /// </summary>
    public struct EventInstance
    {
        internal sealed class State
        {
            public string path;
            public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
            public bool released;
            public ATTRIBUTES_3D attributes;
            public float volume = 1f;
            public readonly List<string> parameterNames = new List<string>();
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            // The parameters the event is declared with, or null when any name is accepted.
            public HashSet<string> declared;
        }

        internal readonly State state;

        internal EventInstance(string path)
        {
            state = new State { path = path };
            if (FMODUnity.RuntimeManager.eventParameters.TryGetValue(path, out string[] names))
            {
                state.declared = new HashSet<string>(names);
                foreach (string name in names)
                {
                    state.parameterNames.Add(name);
                    state.parameters[name] = 0f;
                }
            }
        }

        /// <summary>True until the instance is released and stopped.</summary>
        public bool isValid()
        {
            return state != null && !(state.released && state.playbackState == PLAYBACK_STATE.STOPPED);
        }

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.playbackState = PLAYBACK_STATE.PLAYING;
            FMODUnity.RuntimeManager.startedEvents.Add(state.path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.playbackState = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        /// <summary>Marks the instance to be freed once it has stopped.</summary>
        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
        {
            playbackState = isValid() ? state.playbackState : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription(isValid() ? state.path : null);
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>
        /// Finds a parameter by name. An event declared in RuntimeManager.eventParameters has only
        /// those; any other event takes any name, starting at 0.
        /// </summary>
        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = default(ParameterInstance);
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (!state.parameters.ContainsKey(name))
            {
                if (state.declared != null) return RESULT.ERR_EVENT_NOTFOUND;
                state.parameterNames.Add(name);
                state.parameters[name] = 0f;
            }
            instance = new ParameterInstance(this, name);
            return RESULT.OK;
        }

        public RESULT getParameterCount(out int count)
        {
            count = isValid() ? state.parameterNames.Count : 0;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getParameterByIndex(int index, out ParameterInstance instance)
        {
            instance = default(ParameterInstance);
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            if (index < 0 || index >= state.parameterNames.Count) return RESULT.ERR_INVALID_PARAM;
            instance = new ParameterInstance(this, state.parameterNames[index]);
            return RESULT.OK;
        }

        public override bool Equals(object obj)
        {
            return obj is EventInstance other && ReferenceEquals(state, other.state);
        }

        public override int GetHashCode()
        {
            return state == null ? 0 : state.GetHashCode();
        }
    }
}
