/*
 * Asset that defines one mission: its type, zone, name and description text, prefabs, waypoint and
 * quit positions, an ordered list of steps, and lists of event triggers for when the mission is
 * given, started, completed or quit. The description accessor prefers the localised Texto asset
 * over the plain string. The context-menu entries pass the mission to the static Missions calls,
 * but only in play mode; in the editor they just log a message.
 */
using System;
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using PRIDETIX.Texto;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Mission", menuName = "PRIDETIX/Mission")]
public class MissionData : ScriptableObject
{
    public MissionType missionType;
    public MissionZone missionZone;
    public string missionName;
    public TextoData missionNameTexto;
    [TextArea(3,10)]
    public String description;
    public TextoData descriptionTexto;

    public GameObject missionPrefab;
    public GameObject selectedMissionPrefab;
    public PositionData missionWaypointPosition;
    public PositionData overrideQuitPosition;
    public List<MissionStepData> missionSteps;
    public List<GameEventTrigger> eventsOnGive;
    public List<GameEventTrigger> eventsOnStart;
    public List<GameEventTrigger> eventsOnComplete;
    public List<GameEventTrigger> eventsOnQuit;
    public bool canQuit = true;

    public enum MissionType
    {
        Main,
        Side,
        Passive
    }

    public enum MissionZone
    {
        Neutral,
        Forest,
        Mountain,
        City,
        Tutorial
    }

    /// <summary>
    /// Returns only the Texto asset and never falls back to the plain missionName string.
    /// </summary>
    public TextoData GetMissionName()
    {
        return missionNameTexto;
    }
    
    /// <summary>
    /// Fills the given text component and returns it. With no Texto asset assigned, the plain
    /// description is used as is. Otherwise the Texto is converted to the text string and the
    /// component is passed through TextoData.EnableRtl.
    /// </summary>
    public TextMeshProUGUI GetMissionDescription(TextMeshProUGUI tmp)
    {
        if (!descriptionTexto)
        {
            tmp.text = description;
            return tmp;
        }
        tmp.text = descriptionTexto;
        
        return TextoData.EnableRtl(tmp);
    }
    
    [ContextMenu("Give Mission")]
    private void Debug_Give()
    {
        if (Application.isPlaying)
        {
            Missions.GiveMission(this);
        }
        else
        {
            Logster.Log("Editor", "Only use this in playmode!");
        }
    }
    [ContextMenu("Start Mission")]
    private void Debug_Start()
    {
        if (Application.isPlaying)
        {
            Missions.StartMission(this);
        }
        else
        {
            Logster.Log("Editor", "Only use this in playmode!");
        }
    }
    [ContextMenu("Complete Mission")]
    private void Debug_Complete()
    {
        if (Application.isPlaying)
        {
            // The mission is started before it is completed, so completion is applied to a mission
            // that has just been started.
            Missions.StartMission(this);
            Missions.CompleteMission(this);
        }
        else
        {
            Logster.Log("Editor", "Only use this in playmode!");
        }
    }
}
