using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using UnityEngine;

/// <summary>
/// A pickup that a player collects by touching it, once: it collects the stat orb, trinket or
/// record it holds, runs its events, lets the voice lines react through collectableCollectedEvent
/// and hides itself.
/// </summary>
public class TriggerObject_Collectable : TriggerObject
{
    /// <summary>
    /// Raised for any collectable that wants a voice line, coins included.
    /// </summary>
    public static SecureEvent collectableCollectedEvent { get; private set; } = new SecureEvent();

    [SerializeField] private StatOrbData _statOrb;
    [SerializeField] private Stats.StatType _statType;
    [SerializeField] private TrinketData _trinket;
    [SerializeField] private RecordData _record;
    [SerializeField] private List<GameEventTrigger> _collectedEvents;
    [SerializeField] private bool _triggerVOClip = true;

    public bool collected { get; private set; }

    public override bool CanTrigger(Actor actor)
    {
        return base.CanTrigger(actor) && !collected && actor.GetBehaviour<Actor_Player>() != null;
    }

    protected override void TriggerAction(Actor actor)
    {
        base.TriggerAction(actor);
        collected = true;
        if (_statOrb != null) Stats.GainStat(_statType, _statOrb);
        if (_trinket != null) Trinkets.CollectTrinket(_trinket);
        if (_record != null) Records.CollectRecord(_record);
        GameEventManager.Execute(_collectedEvents);
        if (_triggerVOClip) collectableCollectedEvent.Invoke();
        gameObject.SetActive(false);
    }
}
