/*
 * Plays the four-armed form's ability particle effects. After references are assigned, it listens
 * for the heavy pick-up spawn event and the push-pull box move event, then plays the matching
 * serialized particle system, skipping any effect left unassigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class Actor_FX_Fourarms : Actor_FX
{
    #region Fields

    [Header("Heavy Pick Ups")] [SerializeField]
    private ParticleSystem _pullRockFromGround;

    [Header("PushBlocks")] [SerializeField]
    private ParticleSystem _movePushBlockForward;

    [SerializeField] private ParticleSystem _movePushBlockBack;
    
    private Actor_HeavyPickUp _heavyPickUp;
    private Actor_PushPull _pushPull;

    #endregion

    #region Behaviours

    public override void AssignActorReferences(Actor newActor)
    {
        base.AssignActorReferences(newActor);

        _heavyPickUp = GetBehaviour<Actor_HeavyPickUp>();
        _pushPull = GetBehaviour<Actor_PushPull>();

        if (_heavyPickUp != null)
        {
            _heavyPickUp.spawnPickUpEvent.AddListener(SpawnPickUpReceived);
        }

        if (_pushPull != null)
        {
            _pushPull.moveBoxEvent.AddListener(MoveBoxReceived);
        }
    }

    #endregion

    #region Heavy Pick Up

    /// <summary>
    /// This fires only for rocks spawned from the ground through spawnPickUpEvent, not for lifting
    /// an object that already lies nearby.
    /// </summary>
    private void SpawnPickUpReceived(HeavyPickUp heavyPickUp)
    {
        if (_pullRockFromGround != null)
        {
            _pullRockFromGround.Play();
        }
    }

    #endregion
    
    #region Push Pull

    /// <summary>
    /// Push plays the forward effect and pull plays the back one; any other move type plays
    /// nothing.
    /// </summary>
    void MoveBoxReceived(PushPullBox.MoveType moveType)
    {
        if (moveType == PushPullBox.MoveType.Push)
        {
            if (_movePushBlockForward != null) { _movePushBlockForward.Play(); }
        }
        else if (moveType == PushPullBox.MoveType.Pull)
        {
            if (_movePushBlockBack != null) { _movePushBlockBack.Play(); }
        }
    }

    #endregion
}
