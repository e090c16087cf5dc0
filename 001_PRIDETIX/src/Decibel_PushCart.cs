/*
 * Cart that is pushed or pulled along its forward axis through two Decibel_PushCartEdge handles.
 * Each frame it box-casts forward and backward against the Ground layer, ignoring triggers and
 * itself, and blocks pushing or pulling towards nearby obstacles. It then adds each unblocked
 * edge's forward, or the negative of it when pulling, into a velocity capped at length 1. While
 * any edge moves, an FMOD instance plays and follows the cart.
 */
using System.Collections.Generic;
using UnityEngine;

public class Decibel_PushCart : MonoBehaviour
{
    /// <summary>
    /// Index 0 is tested against the forward cast and index 1 against the backward cast, so at
    /// least two edges are needed and their order must match those directions.
    /// </summary>
    [SerializeField] private List<Decibel_PushCartEdge> _pushCartEdges;
    [SerializeField] private float _moveSpeed;

    [SerializeField, FMODUnity.EventRefAttribute] private string _cartPushEvent;
    private FMOD.Studio.EventInstance _cartPushInstance;
    private bool _cartPushSoundPlaying;

    private Vector3 _currentVelocity;

    private void Update()
    {
        bool[] pushingBlocked = new bool[2];
        bool[] pullingBlocked = new bool[2];

        for (int i = 0; i < 2; i++)
        {
            Vector3 pushDir = transform.forward;
            if (i == 1)
            {
                pushDir = -transform.forward;
            }

            pushingBlocked[i] = false;

            RaycastHit[] raycastHits = Physics.BoxCastAll(transform.position, Vector3.one * 0.49f, pushDir, transform.rotation, 10, 1 << LayerMask.NameToLayer("Ground"), QueryTriggerInteraction.Ignore);
            foreach (RaycastHit raycastHit in raycastHits)
            {
                if (raycastHit.collider.gameObject != gameObject)
                {
                    float pushingDist = 1.25f;
                    if (raycastHit.distance < pushingDist)
                    {
                        pushingBlocked[i] = true;
                    }

                    float magnetDist = 2.25f;
                    if (raycastHit.distance < magnetDist)
                    {
                        // Pulling an edge moves the cart against that edge's forward, so the cast
                        // in direction i blocks pulling on edge 1 - i. With an obstacle 2 units
                        // ahead, pushing edge 0 still works (2 ≥ 1.25), but pulling edge 1 is
                        // blocked (2 < 2.25).
                        pullingBlocked[1 - i] = true;
                    }
                }
            }
        }

        Vector3 newVelocity = Vector3.zero;

        bool anyEdgesMoving = false;
        for (int i = 0; i < 2; i++)
        {
            Decibel_PushCartEdge pushCartEdge = _pushCartEdges[i];
            if (pushCartEdge.pushing && !pushingBlocked[i])
            {
                newVelocity += pushCartEdge.transform.forward;
                anyEdgesMoving = true;
            }
            else if (pushCartEdge.pulling && !pullingBlocked[i])
            {
                newVelocity -= pushCartEdge.transform.forward;
                anyEdgesMoving = true;
            }
        }

        EnableCartPushAudio(anyEdgesMoving);

        // Two edges pushing the same way sum to length 2 and are scaled back to 1; opposing edges
        // cancel to zero.
        if (newVelocity.magnitude > 1)
        {
            newVelocity = newVelocity.normalized;
        }

        if (anyEdgesMoving)
        {
            _currentVelocity = newVelocity;
        }
        else
        {
            // With no edge moving, the cart coasts to a stop, losing up to 4 units of normalised
            // speed per second, so full speed drops to zero in 0.25 s.
            _currentVelocity = Vector3.MoveTowards(_currentVelocity, newVelocity, Time.deltaTime / 0.25f);
        }

        transform.position += _currentVelocity * _moveSpeed * Time.deltaTime;
    }

    private void OnDestroy()
    {
        if (_cartPushSoundPlaying)
        {
            _cartPushSoundPlaying = false;
            _cartPushInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            _cartPushInstance.release();
        }
    }

    private void EnableCartPushAudio(bool isPushing)
    {
        if (!string.IsNullOrEmpty(_cartPushEvent))
        {
            if (isPushing && !_cartPushSoundPlaying)
            {
                _cartPushSoundPlaying = true;
                _cartPushInstance = FMODUnity.RuntimeManager.CreateInstance(_cartPushEvent);
                _cartPushInstance.start();
                
            }

            else if (!isPushing && _cartPushSoundPlaying)
            {
                _cartPushSoundPlaying = false;
                _cartPushInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                _cartPushInstance.release();
            }

            if (_cartPushSoundPlaying)
            {
                _cartPushInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
            }
        }
        
    }
}
