/*
 * Fills one zone's panel of the stats page. It sets the header, then works out a total and a
 * completed count for the current zone in seven categories: main, side and passive missions,
 * trinkets, records, Decibel doors and upgrades. Each pair goes to a matching
 * GameMenu_StatsElement. The helpers share the _count and _complete scratch fields; each one
 * resets them, counts, and passes them on at once, so a helper's result lasts only until the next
 * helper runs. Populate must set _currentZone before calling them, since every count filters on
 * it.
 */
using PRIDETIX.Texto;
using PRIDETIX.Common.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using ExtraMath = PRIDETIX.Common.Utility.ExtraMath;
using Object = UnityEngine.Object;
using RectTransform = UnityEngine.RectTransform;
using Sprite = UnityEngine.Sprite;

public class GameMenu_StatZone : MonoBehaviour
{
    [SerializeField]
    private Image _headerImage;

    [SerializeField]
    private TextMeshProUGUI _headerText;

    [SerializeField]
    private GameMenu_StatsElement 
        _mainMissions, 
        _sideMissions, 
        _passiveMissions, 
        _trinkets, 
        _records,
        _decidel,
        _upgrades;

    /// <summary>
    /// Zone that every count filters on; Populate sets it before any helper runs.
    /// </summary>
    private MissionData.MissionZone _currentZone;

    /// <summary>
    /// Scratch totals shared by all helpers, valid only between a helper's counting and its call to
    /// the element's Populate.
    /// </summary>
    private int _count, _complete;

    public void Populate(MissionData.MissionZone zone, Sprite headerImage, string textoHeader)
    {
        _currentZone = zone;
        _headerImage.sprite = headerImage;
        _headerText.text = textoHeader;

        PopulateMainMissions();
        PopulateSideMissions();
        PopulatePassiveMissions();
        PopulateTrinkets();
        PopulateRecords();
        PopulateDecibel();
        PopulateUpgrades();
    }

    private void PopulateMainMissions()
    {
        GetissionCount(MissionData.MissionType.Main);
        _mainMissions.Populate(_count, _complete);
    }

    private void PopulateSideMissions()
    {
        GetissionCount(MissionData.MissionType.Side);
        _sideMissions.Populate(_count, _complete);
    }

    private void PopulatePassiveMissions()
    {
        GetissionCount(MissionData.MissionType.Passive);
        _passiveMissions.Populate(_count, _complete);
    }

    /// <summary>
    /// The total comes from mission database entries of this type and zone, but the completed
    /// number comes from Missions.missionLog, counting matching entries in the Complete state. The
    /// two numbers are drawn from different lists. Example: 4 main Forest missions in the database
    /// and 3 of them logged as Complete give 4 and 3.
    /// </summary>
    private void GetissionCount(MissionData.MissionType type)
    {
        ResetCount();
        foreach(var mission in ScriptableObjectSingleton<MissionDatabase>.instance.databaseEntries)
        {
            if (mission.missionData.missionType == type && mission.missionData.missionZone == _currentZone)
            {
                _count++;
            }
        }

        foreach(var mission in Missions.missionLog)
        {
            if(mission.missionData.missionType == type && mission.missionData.missionZone == _currentZone && mission.missionState == Missions.MissionState.Complete)
            {
                _complete++;
            }
        }
    }

    private void PopulateUpgrades()
    {
        ResetCount();
        // The upgrade total is fixed at 15 per zone. A zone other than Forest, City or Mountain
        // keeps _complete at 0 from ResetCount.
        _count = 15;
        if (_currentZone == MissionData.MissionZone.Forest)
        {
            _complete = Stats.statsInForest;
        }
        else if (_currentZone == MissionData.MissionZone.City)
        {
            _complete = Stats.statsInCity;
        }
        else if (_currentZone == MissionData.MissionZone.Mountain)
        {
            _complete = Stats.statsInMountain;
        }
        _upgrades.Populate(_count, _complete);
    }

    private void PopulateTrinkets()
    {
        ResetCount();
        // Only trinkets assigned to this zone count, and each owned one also adds to the completed
        // tally.
        foreach (var trinket in ScriptableObjectSingleton<TrinketDatabase>.instance.databaseEntries)
        {
            if(trinket.trinketData.trinketZone == _currentZone)
            {
                _count++;
                if (Trinkets.HasTrinket(trinket.trinketData))
                {
                    _complete++;
                }
            }
        }

        _trinkets.Populate(_count, _complete);

    }

    private void PopulateRecords()
    {
        ResetCount();
        foreach (var record in ScriptableObjectSingleton<RecordDatabase>.instance.databaseEntries)
        {
            if (record.RecordData.recordZone == _currentZone)
            {
                _count++;
                if (Records.HasRecord(record.RecordData))
                {
                    _complete++;
                }
            }
        }

        _records.Populate(_count, _complete);
    }

    private void PopulateDecibel()
    {
        ResetCount();
        // Both numbers come straight from Decibel for this zone, so no database walk is needed.
        _count = Decibel.DoorsInRegion(_currentZone);
        _complete = Decibel.DoorsCompleteInRegion(_currentZone);
        _decidel.Populate(_count, _complete);
    }

    private void ResetCount()
    {
        _count = 0;
        _complete = 0;
    }
}
