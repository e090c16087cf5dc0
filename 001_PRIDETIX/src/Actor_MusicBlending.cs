/*
 * Holds a height range and a blend distance, with no behaviour of its own.
 */
using UnityEngine;

public class Actor_MusicBlending : ActorBehaviour
{
    [SerializeField] private Vector2 _heightRange;
    [SerializeField] private float _blendDistance;
}
