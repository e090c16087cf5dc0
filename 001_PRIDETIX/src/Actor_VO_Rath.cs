/*
 * Voices a free-running exertion whenever the actor leaves a free-run element, passing the event
 * and its probability setting to the base one-shot player.
 */
using UnityEngine;
using FMODUnity;

public class Actor_VO_Rath : Actor_VO
{
    [EventRef, SerializeField] private string _freeRunExertEvent;
    [SerializeField] private float _freeRunExertProbability = 1f;

    private Actor_FreeRunning _freeRunning;

    public override void AssignActorReferences(Actor newActor)
    {
        // makes this.actor safe
        base.AssignActorReferences(newActor);
        _freeRunning = GetBehaviour<Actor_FreeRunning>();

        // subscribes to freerunning behaviours
        if (_freeRunning != null)
        {
            // Leave events arrive for every element type, so the exertion is not limited to poles
            // or wall points.
            _freeRunning.leaveElementEvent.AddListener(JumpOffElementReceived);
        }
    }

    private void JumpOffElementReceived(FreeRunElement element)
    {
        PlayFMODEventOneShot(_freeRunExertEvent, _freeRunExertProbability, false);
    }
}
