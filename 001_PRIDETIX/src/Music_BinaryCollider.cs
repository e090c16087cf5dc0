/*
 * Trigger volume that sets one binary music parameter on through Music when its trigger action
 * runs and off when it resets. Music turns that region's other binary parameters off when this one
 * comes on.
 */
using PRIDETIX.Common.Utility;
using FMODUnity;
using UnityEngine;

public class Music_BinaryCollider : TriggerObject
{
    [EventRefAttribute]
    [SerializeField]
    private string _eventPath;
    [SerializeField]
    private string _parameterID;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        Music.UpdateBinaryParameter(_parameterID, true, _eventPath);
    }
    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);
        Music.UpdateBinaryParameter(_parameterID, false, _eventPath);
    }
}
