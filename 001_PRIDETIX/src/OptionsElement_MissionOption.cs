/*
 * Applies the configured Give, Start or Complete action to OptionsElement_Mission.selectedMission,
 * doing nothing when no mission has been chosen, then returns to subpage 7 in every case.
 */
using UnityEngine;

public class OptionsElement_MissionOption : OptionsElement_Activate
{
    private enum MissionAction { Give, Start, Complete }
    [SerializeField] private MissionAction _missionAction;

    protected override void Activate()
    {
        base.Activate();

        // selectedMission is static, so it keeps the last activated mission until another row is
        // activated.
        if (OptionsElement_Mission.selectedMission != null)
        {
            if (_missionAction == MissionAction.Give)
            {
                Missions.GiveMission(OptionsElement_Mission.selectedMission);
            }
            else if (_missionAction == MissionAction.Start)
            {
                Missions.StartMission(OptionsElement_Mission.selectedMission);
            }
            else if (_missionAction == MissionAction.Complete)
            {
                Missions.CompleteMission(OptionsElement_Mission.selectedMission);
            }
        }

        _parentOptionsMenu.SetSubpage(7);
    }
}
