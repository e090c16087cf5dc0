/*
 * Marks a targetable point on an actor with a radius, drawn as a green circle when selected. valid
 * is false until Start runs and can then be toggled with SetValid.
 */
using UnityEngine;
using PRIDETIX.Common.Utility;

public class AttackTarget : MonoBehaviour
{
    public bool valid { get; private set; }
    [SerializeField]
    private float _radius;
    public float radius
    {
        get
        {
            return _radius;
        }
    }
    [SerializeField]
    private Actor _actor;

    public Actor actor
    {
        get
        {
            return _actor;
        }
    }

    private void OnDrawGizmosSelected()
    {
        DebugExtension.DrawCircle(transform.position, Color.green, _radius);
    }

    private void Start()
    {
        valid = true;
    }

    public void SetValid(bool newValid)
    {
        valid = newValid;
    }
}
