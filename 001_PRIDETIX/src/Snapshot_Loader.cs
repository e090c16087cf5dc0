/*
 * Keeps an FMOD snapshot active while this component is enabled: each enable creates and starts a
 * new instance, and each disable fades it out and releases it.
 */
using FMODUnity;
using UnityEngine;

public class Snapshot_Loader : MonoBehaviour
{
    [EventRefAttribute]
    [SerializeField]
    private string _snapshot;

    private FMOD.Studio.EventInstance _snapshotInstance;

    private void OnEnable()
    {
        _snapshotInstance = RuntimeManager.CreateInstance(_snapshot);
        _snapshotInstance.start();
    }
    private void OnDisable()
    {
        _snapshotInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _snapshotInstance.release();
    }
}
