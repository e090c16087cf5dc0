/*
 * An empty trigger type that CheckPointSet finds among its children and treats as a respawn
 * trigger.
 */
using UnityEngine;

public class TriggerObject_DeathBox : TriggerObject
{
}
