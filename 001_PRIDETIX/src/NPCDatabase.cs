using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// The NPC body prefabs that ambient characters pick from.
/// </summary>
[CreateAssetMenu(fileName = "NPCDatabase", menuName = "PRIDETIX/Singletons/NPC Database", order = 0)]
public class NPCDatabase : ScriptableObjectSingleton<NPCDatabase>
{
    public List<GameObject> prefabs;
}
