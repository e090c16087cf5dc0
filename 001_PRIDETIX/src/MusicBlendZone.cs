/*
 * Holds a zone id and a collider for each object, with a static list typed to gather such zones.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.Utility;

public class MusicBlendZone : MonoBehaviour
{
    [SerializeField]
    private string _id;
    [SerializeField]
    private Collider _zoneCollider;

    public static List<MusicBlendZone> musicBlendZones { get; private set; } = new List<MusicBlendZone>();
}
