/*
 * Trigger volume that stores only an FMOD parameter name and an integer priority.
 */
using UnityEngine;

public class MusicZone : TriggerObject
{
    [SerializeField]
    private string _fmodParameterName;
    [SerializeField]
    private int _priority;
}
