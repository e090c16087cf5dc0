/*
 * Plays Fourarms voice lines through the inherited Actor_VO one-shot call when the actor smashes,
 * moves a push block or picks up a heavy object. Each call passes that line's probability field
 * along with its event path.
 */
using UnityEngine;

public class Actor_VO_Fourarms : Actor_VO
{

    [FMODUnity.EventRef]
    [SerializeField]
    private string _smashEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _pushPullEvent;

    [FMODUnity.EventRef]
    [SerializeField]
    private string _heavyPickUpEvent;

    /// <summary>
    /// The probabilities default to 1. How they are applied depends on the base
    /// PlayFMODEventOneShot.
    /// </summary>
    [SerializeField]
    private float _smashProbability = 1;

    [SerializeField]
    private float _pushPullProbability = 1;

    [SerializeField]
    private float _heavyPickUpProbability = 1;



    private Actor_Smashing _smashing;
    private Actor_PushPull _pushPull;
    private Actor_HeavyPickUp _heavyPickUp;


    /// <summary>
    /// Each listener is added only when its behaviour exists on the actor, so a missing behaviour
    /// leaves its line silent.
    /// </summary>
    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _smashing = GetBehaviour<Actor_Smashing>();
        _pushPull = GetBehaviour<Actor_PushPull>();
        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();

        if (_smashing != null)
        {
            _smashing.smashSmashEvent.AddListener(SmashReceived);
        }

        if (_pushPull != null)
        {
            _pushPull.moveBoxEvent.AddListener(MoveBoxReceived);
        }

        if (_heavyPickUp != null)
        {
            _heavyPickUp.pickUpEvent.AddListener(HeavyPickUpReceived);
        }
    }

    void SmashReceived()
    {
        PlayFMODEventOneShot(_smashEvent, _smashProbability);
    }

    void MoveBoxReceived(PushPullBox.MoveType moveType)
    {
        PlayFMODEventOneShot(_pushPullEvent, _pushPullProbability);
    }

    void HeavyPickUpReceived(HeavyPickUp heavyPickUp)
    {
        PlayFMODEventOneShot(_heavyPickUpEvent, _heavyPickUpProbability);
    }
}
