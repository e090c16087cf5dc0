/*
 * Adds a get-hit-on-shield voice event that goes through the same probability gate as the base
 * events.
 */
using UnityEngine;

public class Actor_Enemy_VO_Shield : Actor_Enemy_VO
{
    [Space(20)]
    [SerializeField] [FMODUnity.EventRef] protected string _getHitShieldEvent;
    [SerializeField] protected float _getHitShieldProbability;

    public void PlayGetHitShieldSound()
    {
        PlayFMODEventOneShot(_getHitShieldEvent, _getHitShieldProbability);
    }
}
