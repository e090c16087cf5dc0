/*
 * Tracks the indoor trigger volumes the actor is registered in, and counts the actor as indoors
 * while any remain. A volume added twice needs only one removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor_Indoors : ActorBehaviour {
    public bool indoors => _indoorVolumes.Count > 0;

    private HashSet<TriggerObject_IndoorVolume> _indoorVolumes = new HashSet<TriggerObject_IndoorVolume>();

    public void AddIndoorsVolume(TriggerObject_IndoorVolume indoorVolume) {
        _indoorVolumes.Add(indoorVolume);
    }

    public void RemoveIndoorsVolume(TriggerObject_IndoorVolume indoorVolume) {
        _indoorVolumes.Remove(indoorVolume);
    }

    public override void UpdateBehaviour() {
        base.UpdateBehaviour();

        // Clears a null entry each frame so it cannot keep indoors true.
        if (_indoorVolumes.Contains(null)) {
            _indoorVolumes.Remove(null);
        }
    }
}
