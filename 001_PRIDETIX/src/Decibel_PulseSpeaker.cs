/*
 * Beat-driven speaker. Once a DecibelPuzzle exists, it subscribes to the puzzle's beats. Three
 * repeating bool patterns decide, for each beat, whether to fire a Decibel_TrancePulse from
 * _spawnPoint, play the pulse sound and play the rumble sound. Each spawned pulse also bumps the
 * speaker's scale to 1.1, which then eases back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class Decibel_PulseSpeaker : MonoBehaviour
{
    [SerializeField] private GameObject         _pulsePrefab;
    [SerializeField] private Transform          _spawnPoint;
    [SerializeField] private List<bool>         _activeBeats;
    [SerializeField] private List<bool>         _pulseSoundBeats;
    [SerializeField] private List<bool>         _rumbleSoundBeats;
    [SerializeField, EventRef] private string   _pulseEvent;
    [SerializeField, EventRef] private string   _rumbleEvent;

    private float   _scale               = 1;
    private bool    _initialized         = false;
    /// <summary>
    /// These flags let empty sound patterns skip their lookups, which would otherwise take a modulo
    /// by zero; _activeBeats has no such guard and must not be empty.
    /// </summary>
    private bool    _hasPulseBeats       = false;
    private bool    _hasRumbleBeats      = false;

    private void Update()
    {
        if (DecibelPuzzle.inPuzzle && !_initialized && DecibelPuzzle.current != null)
        {
            Initialize();
            _initialized = true;
        }

        // Each frame closes a Time.deltaTime * 4 share of the gap to 1, so the 1.1 bump settles
        // within about a second.
        _scale  =   Mathf.Lerp(_scale, 1f, Time.deltaTime * 4);
        transform.localScale = Vector3.one * _scale;
    }

    protected virtual void Initialize()
    {
        if (_pulseSoundBeats.Count > 0)
        {
            _hasPulseBeats = true;
        }

        if (_rumbleSoundBeats.Count > 0)
        {
            _hasRumbleBeats = true;
        }

        DecibelPuzzle.current.beatEvent.AddListener(ReceiveBeat);
    }

    private void ReceiveBeat(int beatIndex)
    {
        if (_activeBeats[beatIndex % _activeBeats.Count])
        {
            SpawnPulse();
        }

        if (_hasPulseBeats && _pulseSoundBeats[beatIndex % _pulseSoundBeats.Count])
        {
            PlayPulseSound();
        }

        if (_hasRumbleBeats && _rumbleSoundBeats[beatIndex % _rumbleSoundBeats.Count])
        {
            PlayRumbleSound();
        }
    }

    public void SpawnPulse()
    {
        GameObject pulse = Instantiate(_pulsePrefab, _spawnPoint.transform.position, _spawnPoint.transform.rotation);
        Destroy(pulse, 5);

        // The prefab must carry Decibel_TrancePulse; this reference lets the pulse ignore this
        // speaker's collider and vanish when the speaker is destroyed.
        pulse.GetComponent<Decibel_TrancePulse>().Initialize(this);

        _scale = 1.1f;
    }

    private void PlayPulseSound()
    {
        PlayFMODEventOneShot(_pulseEvent);
    }

    private void PlayRumbleSound()
    {
        PlayFMODEventOneShot(_rumbleEvent);
    }

    protected void PlayFMODEventOneShot(string eventPath)
    {
        // Play a FMOD event, once. 
        if (!string.IsNullOrEmpty(eventPath)) {
            RuntimeManager.PlayOneShot(eventPath, _spawnPoint.position);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.2f, 0.2f, 1, 0.5f);
        // Draws the direction pulses travel: they spawn with _spawnPoint's rotation and move along
        // their own forward.
        Vector3 vector = _spawnPoint.TransformDirection(Vector3.forward) * 4;
        Gizmos.DrawRay(_spawnPoint.position, vector);
    }
}
