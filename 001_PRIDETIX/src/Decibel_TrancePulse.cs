/*
 * Pulse fired by a Decibel_PulseSpeaker. It moves along its forward at _moveSpeed and puts a
 * touching Lord Decibel actor into a trance. It destroys itself once its speaker is gone, or once
 * it overlaps a Ground-layer collider other than its speaker and itself.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class Decibel_TrancePulse : TriggerObject
{
    [SerializeField] private float _moveSpeed;
    [SerializeField] private BoxCollider _boxCollider;

    private Decibel_PulseSpeaker _parentPulseSpeaker;

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        Actor_LordDecibel lordDecibel = actor.GetBehaviour<Actor_LordDecibel>();

        if (lordDecibel != null)
        {
            lordDecibel.StartTrance();
        }
    }

    public void Initialize(Decibel_PulseSpeaker pulseSpeaker)
    {
        _parentPulseSpeaker = pulseSpeaker;
    }

    private void Update()
    {
        // Unity's null check also matches a destroyed speaker, and a pulse never given a speaker
        // through Initialize is removed on its first Update.
        if (_parentPulseSpeaker == null)
        {
            Destroy(gameObject);
            return;
        }

        transform.position += transform.forward * _moveSpeed * Time.deltaTime;

        Collider[] hitColliders = _boxCollider.OverlapBox(1 << LayerMask.NameToLayer("Ground"));

        foreach (Collider hitCollider in hitColliders)
        {
            if (hitCollider.gameObject != _parentPulseSpeaker.gameObject && hitCollider != _boxCollider)
            {
                Destroy(gameObject);
            }
        }
    }
}
