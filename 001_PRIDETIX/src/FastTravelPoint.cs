using System.Collections;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using PRIDETIX.OpenWorld.RegionLoading;
using UnityEngine;

/// <summary>
/// Scene object that runs a masked, paused teleport when chosen from the fast-travel map; each
/// instance registers itself in a shared static set.
/// </summary>
public class FastTravelPoint : MonoBehaviour
{
    [SerializeField] private GameEventTrigger _fadeToBlackTrigger;
    [SerializeField] private GameEventTrigger _fadeFromBlackTrigger;
    [SerializeField] private GameEventTrigger _teleportTrigger;
    [SerializeField] private GameEventTrigger _pauseTrigger;
    [SerializeField] private GameEventTrigger _unpauseTrigger;
    [SerializeField] private GameEventTrigger _awardAchievementTrigger;

    /// <summary>
    /// Static, so it outlives scenes; the map UI reads it and skips entries that have been
    /// destroyed.
    /// </summary>
    public static HashSet<FastTravelPoint> fastTravelPoints { get; private set; } = new HashSet<FastTravelPoint>();

    public static void RegisterFastTravelPoint(FastTravelPoint fastTravelPoint)
    {
        fastTravelPoints.Add(fastTravelPoint);
    }

    private void Start()
    {
        RegisterFastTravelPoint(this);
    }

    private void OnDestroy()
    {
        // Removes only this point from the set; other registered points stay.
        fastTravelPoints.Remove(this);
    }
    
    public void TravelToPoint()
    {
        StartCoroutine(TravelToPointRoutine());
    }

    /// <summary>
    /// Timing uses realtime waits because the game is paused for the whole sequence; scaled-time
    /// waits would stall.
    /// </summary>
    private IEnumerator TravelToPointRoutine()
    {
        // Pause the game
        _pauseTrigger.Trigger();

        // Let's mask the travel with a fade to black
        _fadeToBlackTrigger.Trigger();
        // Wait for the transition to happen before teleporting.
        yield return new WaitForSecondsRealtime(0.75f);

        // Fires only after the 0.75 s fade so the jump happens behind a black screen.
        _teleportTrigger.Trigger();

        // Let's wait a frame to let the teleport starge take effect on MonoBehaviours.
        yield return 0;

        // Wait for all region loading requests to complete before attempting to load the entire level.
        yield return new WaitWhile(() => RegionLoading.regionsCurrentlyLoading.Count > 0);

        // One more frame after loading settles before unpausing.
        yield return 0;
        
        // Once teleport is complete, resume the game.
        _unpauseTrigger.Trigger();
        
        // Let's reverse the mask over all this.
        yield return new WaitForSecondsRealtime(0.25f);
        // Fade back in 0.25 s after unpausing, so the game is already running under the fade.
        _fadeFromBlackTrigger.Trigger();
        
        // Optional trigger; a point with no achievement assigned skips it.
        _awardAchievementTrigger?.Trigger();
    }
    
}
