/*
 * Asset describing one stat orb: its ID, world position and mission zone.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StatOrb", menuName = "PRIDETIX/Stat Orb", order = 0)]
public class StatOrbData : ScriptableObject
{
    public string id;
    public Vector3 worldPosition;
    public MissionData.MissionZone zone;
}
