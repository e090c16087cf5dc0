/*
 * Moves its region to the front of Music's priority order on Start and to the back when destroyed,
 * so the most recently started region's event is chosen.
 */
using PRIDETIX.Common.Utility;
using FMODUnity;
using UnityEngine;

public class Music_Region : MonoBehaviour
{
    [EventRefAttribute]
    [SerializeField]
    private string _eventPath;

    private void Start()
    {
        Music.EnterRegion(_eventPath);
    }

    private void OnDestroy()
    {
        Music.ExitRegion(_eventPath);
    }
}
