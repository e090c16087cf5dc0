/*
 * Translates the object each frame by _motion per second, along its local axes or world axes
 * depending on _space.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    [SerializeField]
    private Vector3 _motion;
    [SerializeField]
    private Space _space;

    void Update()
    {
        if (_space == Space.Self)
            transform.position += transform.TransformDirection(_motion * Time.deltaTime);
        else
            transform.position += _motion * Time.deltaTime;
    }
}
