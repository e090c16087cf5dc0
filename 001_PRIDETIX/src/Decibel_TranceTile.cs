/*
 * Beat-gated tile. After it subscribes, once a DecibelPuzzle exists, every beat enables or
 * disables the collider and _beatActiveObject together, following the repeating _activeBeats
 * pattern. From the first beat on, Lord Decibel is sent into a trance only on active beats.
 */
using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whenever something enters this trigger volume, makes it dance! 
/// </summary>
public class Decibel_TranceTile : TriggerObject
{
    [SerializeField] private Collider       _collider;
    [SerializeField] private GameObject     _beatActiveObject;
    [SerializeField] private List<bool>     _activeBeats;

    private bool    _initialized         = false;

    private void Update()
    {
        if (DecibelPuzzle.inPuzzle && !_initialized && DecibelPuzzle.current != null)
        {
            Initialize();
            _initialized = true;
        }
    }

    protected virtual void Initialize()
    {
        DecibelPuzzle.current.beatEvent.AddListener(ReceiveBeat);
    }

    private void ReceiveBeat(int beatIndex)
    {
        // With the pattern [true, false], odd beats switch the tile off and even beats switch it
        // on; an empty pattern makes the modulo throw.
        if (_activeBeats[beatIndex % _activeBeats.Count])
        {
            _collider.enabled = true;
            _beatActiveObject.SetActive(true);
        }
        else
        {
            _collider.enabled = false;
            _beatActiveObject.SetActive(false);
        }
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        Actor_LordDecibel lordDecibel = actor.GetBehaviour<Actor_LordDecibel>();

        if (lordDecibel != null)
        {
            lordDecibel.StartTrance();
        }
    }
}
