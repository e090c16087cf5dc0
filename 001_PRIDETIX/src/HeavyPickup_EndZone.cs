/*
 * Fires per-type game events when heavy pickup objects end up inside this zone's box. Each frame
 * it overlaps the box collider against the Ground layer. Each HeavyPickUp found for the first time
 * is recorded, so it fires at most once.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

public class HeavyPickup_EndZone : MonoBehaviour
{
    [System.Serializable]
    public class TriggerOutcome
    {
        public HeavyPickUpType type = default;
        public List<GameEventTrigger> triggers = default;
    }

    [SerializeField] private BoxCollider _collider = default;
    [SerializeField] private List<TriggerOutcome> _triggerOutcomes = default;

    /// <summary>
    /// Holds every pickup already counted, so an object resting in the zone is not counted again on
    /// later frames.
    /// </summary>
    private HashSet<HeavyPickUp> _triggeredObjects = new HashSet<HeavyPickUp>();

    private void Update()
    {
        // The mask is the single Ground layer bit.
        Collider[] overlapResults = _collider.OverlapBox(1 << LayerMask.NameToLayer("Ground"));
        foreach(Collider c in overlapResults)
        {
            HeavyPickUp heavyPickUp = c.GetComponent<HeavyPickUp>();
            if(heavyPickUp != null && _triggeredObjects.Contains(heavyPickUp) == false)
            {
                _triggeredObjects.Add(heavyPickUp);
                // Only the first outcome whose type matches is used. A type with no outcome is
                // recorded but fires nothing.
                TriggerOutcome outcome = _triggerOutcomes.Find(x => x.type == heavyPickUp.type);
                if(outcome != null)
                {
                    GameEventManager.Execute(outcome.triggers);
                }
            }
        }
    }
}
