/*
 * Asset holding one door's id, world position and mission zone.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DecibelDoor", menuName = "PRIDETIX/Decibel Door")]
public class DecibelDoorData : ScriptableObject
{
    public string id;
    public Vector3 worldPosition;
    public MissionData.MissionZone zone;
}
