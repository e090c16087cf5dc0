/*
 * Exposes a serialized FMOD event path read-only; it is separate from Music's private nested
 * region class.
 */
using UnityEngine;
using FMODUnity;

public class MusicRegion : MonoBehaviour
{
    [EventRefAttribute]
    [SerializeField]
    private string _fmodEvent;
    public string fmodEvent { get { return _fmodEvent; } }
}
