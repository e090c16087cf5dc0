/*
 * Marks an area where a carried object can be thrown, exposing the world positions of the throw
 * target and of the button prompt.
 */
using UnityEngine;

public class HeavyPickUp_ThrowZone : TriggerObject
{
    public Vector3 throwPoint { get { return _throwPoint.position; } }
    [SerializeField] private Transform _throwPoint = default;

    public Vector3 buttonPromptPoint { get { return _buttonPromptPoint.position; } }
    [SerializeField] private Transform _buttonPromptPoint = default;
}
