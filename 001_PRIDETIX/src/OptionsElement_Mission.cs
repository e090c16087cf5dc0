/*
 * Row for one mission in the debug list: SetMissionData fills it and its title. Activating it
 * stores the mission in the static selectedMission for other rows to read, then moves to subpage
 * 9.
 */
using TMPro;
using UnityEngine;

public class OptionsElement_Mission : OptionsElement_Activate
{
    [SerializeField] private MissionData _missionData;
    [SerializeField] private TextMeshProUGUI _title;

    public static MissionData selectedMission { get; private set; }

    public void SetMissionData(MissionData newMissionData)
    {
        _missionData = newMissionData;
        _title.text = newMissionData.missionNameTexto;
    }

    protected override void Activate()
    {
        base.Activate();

        selectedMission = _missionData;

        _parentOptionsMenu.SetSubpage(9);
    }
}
