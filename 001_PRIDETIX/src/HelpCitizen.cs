/*
 * Random citizen-rescue encounter. When an actor triggers it outside peaceful mode and outside
 * missions, it spawns an enemy group and shows the NPC. This happens either by chance or always on
 * the very first time, and the first-time triggers run only then. While tracked actors exist,
 * Update resets the encounter once none of them is within the reset radius. When the group is
 * defeated, it adds one to the rescue counter for its zone.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class HelpCitizen : TriggerObject
{
    [SerializeField, Range(0f, 1f)]
    private float _probability;

    [SerializeField]
    private float _resetRadius;

    [SerializeField]
    private List<GameEventTrigger> _triggersOnEnter;

    [SerializeField]
    private EnemySpawnGroup _enemySpawnGroup;

    [SerializeField]
    private GameObject _npc;

    [SerializeField]
    private MissionData.MissionZone _zone;

    private List<Actor> _actorsInRange = new List<Actor>();

    private bool _winTriggered;

    private void Start()
    {
        _npc.SetActive(false);
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);

        if (PeacefulMode.enabled)
            return;

        if (Missions.InMission())
            return;

        bool firstTime = false;

        // A stored value of 0 means no encounter has happened yet. Setting it to 1 below makes the
        // first-time path run only once.
        if (CustomValues.GetCustomValue("HelpCitizens.FirstTime") == 0)
            firstTime = true;

        // Example: a _probability of 0.25 spawns on about a quarter of entries, and the first
        // entry spawns regardless.
        if (Random.value < _probability | firstTime)
        {
            if (firstTime)
            {
                GameEventManager.Execute(_triggersOnEnter);
                CustomValues.SetCustomValue("HelpCitizens.FirstTime", 1);
            }

            _enemySpawnGroup.Spawn();
            // Cleared on each spawn so that defeating this new group counts again.
            _winTriggered = false;
            _npc.SetActive(true);
        }

        // The actor is tracked even when nothing spawned, so leaving the radius still resets the
        // encounter.
        if (!_actorsInRange.Contains(actor))
            _actorsInRange.Add(actor);
    }

    protected override void ResetAction(Actor actor)
    {
        base.ResetAction(actor);

        _actorsInRange.Clear();
        _npc.SetActive(false);
        _enemySpawnGroup.Despawn();
    }

    private void Update()
    {
        if (_actorsInRange.Count > 0)
        {
            bool inResetRadius = false;

            // Null actors are skipped, so ForceReset runs only when no remaining tracked actor is
            // within _resetRadius.
            foreach (Actor actor in _actorsInRange)
            {
                if (actor != null && Vector3.Distance(actor.transform.position, transform.position) < _resetRadius)
                {
                    inResetRadius = true;
                    break;
                }
            }

            if (!inResetRadius)
                ForceReset();
        }


        // _winTriggered limits the counter to one increment for each defeat while the group stays
        // in the Defeated state.
        if (_enemySpawnGroup.spawnGroupState == EnemySpawnGroup.SpawnGroupState.Defeated && !_winTriggered)
        {
            _winTriggered = true;

            // Zones other than Forest, City and Mountain add to no counter.
            if (_zone == MissionData.MissionZone.Forest)
                CustomValues.AddToCustomValue("HelpCitizens.Forest", 1);

            else if (_zone == MissionData.MissionZone.City)
                CustomValues.AddToCustomValue("HelpCitizens.City", 1);

            else if (_zone == MissionData.MissionZone.Mountain)
                CustomValues.AddToCustomValue("HelpCitizens.Mountain", 1);
        }
    }

    private void OnDrawGizmosSelected()
    {
        DebugExtension.DrawCircle(transform.position, Color.magenta, _resetRadius);
    }
}
