/*
 * Inspector-editable record pairing a Transform with a jump height and a stop flag.
 */
using UnityEngine;

[System.Serializable]
public class CatPoint
{
    public Transform point;
    public float jumpHeight;
    public bool stopPoint;
}
