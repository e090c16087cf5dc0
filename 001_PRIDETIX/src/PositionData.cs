using UnityEngine;

/// <summary>
/// A place in the world and the yaw to face there, kept as an asset so missions, fast travel and
/// events can send players to it.
/// </summary>
[CreateAssetMenu(fileName = "PositionData", menuName = "PRIDETIX/Position Data", order = 0)]
public class PositionData : ScriptableObject
{
    public Vector3 position;
    public float angle;
}
