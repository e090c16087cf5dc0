/*
 * Static registry from an FMOD event path to the live instances of that event, so code that knows
 * only a path can set parameters on every playing copy. Owners register after creating an instance
 * and deregister before releasing it, and a path's entry is dropped once its set is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class FMODEventManager
{
    private static Dictionary<string, HashSet<FMOD.Studio.EventInstance>> _events = new Dictionary<string, HashSet<FMOD.Studio.EventInstance>>();

    public static HashSet<FMOD.Studio.EventInstance> GetEventInstances(string eventPath)
    {
        if (_events.ContainsKey(eventPath))
        {
            return _events[eventPath];
        }

        // An unknown path yields a new empty set that is not stored, so adding to it registers
        // nothing.
        return new HashSet<FMOD.Studio.EventInstance>();
    }

    public static void RegisterEvent(string path, FMOD.Studio.EventInstance eventInstance)
    {
        if (!_events.ContainsKey(path))
        {
            _events.Add(path, new HashSet<FMOD.Studio.EventInstance>());
        }

        _events[path].Add(eventInstance);
    }

    public static void DeregisterEvent(string path, FMOD.Studio.EventInstance eventInstance)
    {
        if (_events.ContainsKey(path))
        {
            _events[path].Remove(eventInstance);

            if (_events[path].Count <= 0)
            {
                _events.Remove(path);
            }
        }
    }

    public static void SetParameterOnEvent(string path, string parameter, float value)
    {
        FMOD.Studio.ParameterInstance parameterInstance;

        foreach (FMOD.Studio.EventInstance instance in GetEventInstances(path))
        {
            // An instance whose event lacks the parameter is skipped, and the loop goes on to the
            // others.
            if (instance.getParameter(parameter, out parameterInstance) == FMOD.RESULT.OK)
            {
                parameterInstance.setValue(value);
            }
        }
    }
}
