// Stand-in for FMODUnity.RuntimeManager (outside code: FMOD Unity integration).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>Thrown by CreateInstance for an event path that names no event.</summary>
    public class EventNotFoundException : Exception
    {
        public EventNotFoundException(string path) : base("FMOD event not found: " + path) { }
    }

    /// <summary>
    /// Creates event instances, plays one-shots and hands out VCAs. No sound is made: every started
    /// event and every set parameter is kept in a list that a run or test can read.
    /// </summary>
    public static class RuntimeManager
    {
        /// <summary>One parameter value set on an instance of an event.</summary>
        public struct ParameterChange
        {
            public readonly string path;
            public readonly string name;
            public readonly float value;

            public ParameterChange(string path, string name, float value)
            {
                this.path = path;
                this.name = name;
                this.value = value;
            }
        }

        /// <summary>Paths of the started events, in start order.</summary>
        public static readonly List<string> startedEvents = new List<string>();

        /// <summary>Every parameter value set, in order.</summary>
        public static readonly List<ParameterChange> parameterChanges = new List<ParameterChange>();

        /// <summary>
        /// The parameters an event is declared with, as the banks would say (filled by a run or test).
        /// Instances of an event not listed here accept any parameter name.
        /// </summary>
        public static readonly Dictionary<string, string[]> eventParameters = new Dictionary<string, string[]>();

        private static readonly Dictionary<string, FMOD.Studio.VCA.State> _vcas = new Dictionary<string, FMOD.Studio.VCA.State>();

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new EventNotFoundException(path);
            }

            return new FMOD.Studio.EventInstance(path);
        }

        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            FMOD.Studio.EventInstance instance = CreateInstance(path);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        /// <summary>The VCA at the path; every call with one path shares its volume, which starts at 1.</summary>
        public static FMOD.Studio.VCA GetVCA(string path)
        {
            if (!_vcas.TryGetValue(path, out FMOD.Studio.VCA.State state))
            {
                state = new FMOD.Studio.VCA.State { path = path };
                _vcas.Add(path, state);
            }

            return new FMOD.Studio.VCA(state);
        }
    }
}
