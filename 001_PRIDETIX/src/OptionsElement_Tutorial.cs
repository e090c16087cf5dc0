/*
 * Option that, when activated, marks every listed tutorial mission complete through Missions and
 * then executes the listed game event triggers, in that order.
 */
using UnityEngine;

using PRIDETIX.Common.GameEvents;
using System.Collections.Generic;

public class OptionsElement_Tutorial : OptionsElement_Activate
{
    #region Values

    [SerializeField]
    private List<MissionData> _tutorialMissions;

    [SerializeField]
    private List<GameEventTrigger> _triggers;

    #endregion

    #region Unity

    protected override void Activate()
    {
        base.Activate();
        foreach (var mission in _tutorialMissions)
        {
            Missions.CompleteMission(mission);
        }

        GameEventManager.Execute(_triggers);
    }

    #endregion
}
