/*
 * Keeps the game's mission log as static state and moves each mission through NotStarted,
 * InProgress and Complete. Game events from GlobalReferences are routed to the public Give,
 * SetSelected, Start, SetStep, Complete and Quit methods, which update log entries, spawn or
 * destroy mission prefabs, raise this class's own events and run the mission's configured
 * GameEvents. The selected mission gets a world waypoint or a dedicated prefab, and
 * UpdateMapMarker rebuilds map and minimap markers from the log after each change. Passive
 * missions never count as being in a mission, so they neither block selection nor trigger saves
 * mid-mission. Saves are deferred by a short coroutine delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIDETIX.Common.GameEvents;
using PRIDETIX.Common.Utility;
using PRIDETIX.Common;
using PRIDETIX.OpenWorld;
using RegionLoading = PRIDETIX.OpenWorld.RegionLoading;

public class Missions
{
	#region Lists and events

	/// <summary>
	/// Runtime record of one mission; missionInstance holds the spawned prefab while the mission is
	/// started, and the markers are created lazily by CreateMapIcons and reused across refreshes.
	/// </summary>
	public class MissionLogEntry
	{
		public MissionData missionData;
		public MissionState missionState;
		public MissionInstance missionInstance;
		public bool isNew;

		public MapMarker mapMarker;
		public MinimapMarker minimapMarker;
	}

	/// <summary>
	/// Ordered list: GiveMission inserts new entries at the front and CompleteMission moves
	/// finished ones to the end, so open missions come first.
	/// </summary>
	public static List<MissionLogEntry> missionLog { get; private set; } = new List<MissionLogEntry>();

	public static MissionData selectedMission { get; private set; } = null;
	/// <summary>
	/// Object spawned from the selected mission's selectedMissionPrefab; destroyed whenever the
	/// selection changes.
	/// </summary>
	private static GameObject _selectedMissionInstance;

	public static Waypoint selectedMissionWaypoint { get; private set; }

	/// <summary>
	/// Events this class raises for other systems, each carrying the affected MissionData or step.
	/// </summary>
	public static MissionEvent missionGiveEvent { get; private set; } = new MissionEvent();
	public static MissionEvent missionSetSelectedEvent { get; private set; } = new MissionEvent();
	public static MissionEvent missionStartEvent { get; private set; } = new MissionEvent();
	public static MissionStepEvent missionSetStepEvent { get; private set; } = new MissionStepEvent();
	public static MissionEvent missionCompleteEvent { get; private set; } = new MissionEvent();
	public static MissionEvent missionQuitEvent { get; private set; } = new MissionEvent();
	public static MissionEvent missionQuitCurrentEvent { get; private set; } = new MissionEvent();
	public static MissionEvent missionFailEvent { get; private set; } = new MissionEvent();
	public static MissionStepEvent stepUpdatedEvent { get; private set; } = new MissionStepEvent();
	public static SecureEvent missionsReplacedEvent { get; private set; } = new SecureEvent();

	/// <summary>
	/// Runs after the first scene loads, wiring the shared GameEvent channels in GlobalReferences
	/// to the handlers below; quitting to the menu clears the whole log.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	private static void AddListeners()
	{
		GlobalReferences.instance.missionGiveEvent.AddListener(MissionGiveReceived);
		GlobalReferences.instance.missionSetSelectedEvent.AddListener(MissionSetSelectedReceived);
		GlobalReferences.instance.missionStartEvent.AddListener(MissionStartReceived);
		GlobalReferences.instance.missionSetStepEvent.AddListener(MissionSetStepReceived);
		GlobalReferences.instance.missionCompleteEvent.AddListener(MissionCompleteReceived);
		GlobalReferences.instance.missionQuitEvent.AddListener(MissionQuitReceived);
		GlobalReferences.instance.missionQuitCurrentEvent.AddListener(MissionQuitCurrentReceived);
		Quitting.quitToMenuEvent.AddListener(QuitReceived);
	}

	#endregion

	#region Mission Functions

	/// <summary>
	/// Adds a mission to the log once, as NotStarted and new; a repeat call returns before any
	/// event fires.
	/// </summary>
	public static void GiveMission(MissionData missionData)
	{
		if (missionLog.Find(x => x.missionData == missionData) != null) return;
		missionLog.Insert(0, new MissionLogEntry {
			missionData = missionData,
			missionState = MissionState.NotStarted,
			isNew = true
		});

		missionGiveEvent.Invoke(missionData);
		GameEventManager.Execute(missionData.eventsOnGive);
		UpdateMapMarker();

		// A passive mission skips the save while a non-passive mission runs; other types become
		// the selection when nothing is selected yet and always schedule a save.
		if (missionData.missionType == MissionData.MissionType.Passive)
		{
			if (InMission())
			{
				return;
			}
			else
			{
				TriggerSave();
			}
		} else
		{
			if (selectedMission == null) SetSelectedMission(missionData);
			TriggerSave();
		}
	}

	/// <summary>
	/// Gives the mission first if it is unknown, then starts it only from NotStarted; calls for an
	/// InProgress or Complete mission just refresh the markers.
	/// </summary>
	public static void StartMission(MissionData missionData)
	{
		MissionLogEntry logEntry = missionLog.Find(x => x.missionData == missionData);

		if (logEntry == null)
		{
			GiveMission(missionData);
			logEntry = missionLog.Find(x => x.missionData == missionData);
		}

		if (logEntry.missionState == MissionState.NotStarted)
		{
			// Clearing the selection removes its waypoint and prefab, and must happen before the
			// state becomes InProgress, because SetSelectedMission returns early once InMission()
			// is true for a non-passive mission.
			if (selectedMission != null) SetSelectedMission(null);

			logEntry.missionState = MissionState.InProgress;
			logEntry.isNew = false;
			// The prefab must carry a MissionInstance; it is stored on the entry before the first
			// step is set, because SetMissionStep looks the instance up through this entry.
			MissionInstance missionInstance = GameObject.Instantiate(missionData.missionPrefab).GetComponent<MissionInstance>();
			missionInstance.Initialize(missionData);
			logEntry.missionInstance = missionInstance;
			missionStartEvent.Invoke(missionData);
			GameEventManager.Execute(missionData.eventsOnStart);

			// Setting step 0 here raises no missionSetStepEvent, since SetMissionStep skips the
			// event for a mission's first step.
			if (missionData.missionSteps.Count > 0)
			{
				SetMissionStep(missionData.missionSteps[0]);
			}

			// The passive-mission tutorial popup shows once: the custom value flips from 0 to 1 on
			// the first passive start.
			if (missionData.missionType == MissionData.MissionType.Passive && CustomValues.GetCustomValue("Tutorial.PassiveMissions") == 0)
			{
				CustomValues.SetCustomValue("Tutorial.PassiveMissions", 1);
				GlobalReferences.instance.passiveMissionTutorialPopupTrigger.Trigger(true);
			}
		}

		UpdateMapMarker();
	}

	/// <summary>
	/// Changes the highlighted mission; ignored while a non-passive mission runs or when the target
	/// is Complete, and null clears the selection.
	/// </summary>
	public static void SetSelectedMission(MissionData missionData)
	{
		if (InMission()) return;
		MissionLogEntry logEntry = GetMissionLogEntry(missionData);
		if (logEntry != null && logEntry.missionState == MissionState.Complete) return;

		selectedMission = missionData;
		missionSetSelectedEvent.Invoke(missionData);

		// The previous selection's prefab and waypoint are torn down first, so only one selection
		// marker exists at a time.
		if (_selectedMissionInstance != null)
		{
			GameObject.Destroy(_selectedMissionInstance);
		}

		if (selectedMissionWaypoint != null)
		{
			Waypoints.RemoveWaypoint(selectedMissionWaypoint);
			selectedMissionWaypoint = null;
		}

		if (missionData != null)
		{
			// A selection prefab takes precedence; a waypoint is built only when there is no
			// prefab but a waypoint position exists.
			if (missionData.selectedMissionPrefab != null)
			{
				_selectedMissionInstance = GameObject.Instantiate(missionData.selectedMissionPrefab);
			}
			else if (missionData.missionWaypointPosition != null)
			{
				selectedMissionWaypoint = new Waypoint(missionData.missionWaypointPosition.position);

				// Main, Side and Passive each use their own waypoint sprite, arrow sprite and text
				// gradient from GlobalReferences.
				if (missionData.missionType == MissionData.MissionType.Main)
				{
					selectedMissionWaypoint.overrideSprite = GlobalReferences.instance.mainMissionWaypointSprite;
					selectedMissionWaypoint.overrideArrowSprite = GlobalReferences.instance.mainMissionArrowSprite;
					selectedMissionWaypoint.overrideVertexGradient = GlobalReferences.instance.mainMissionVertexGradient;
					Waypoints.AddWaypoint(selectedMissionWaypoint);
				}
				else if (missionData.missionType == MissionData.MissionType.Side)
				{
					selectedMissionWaypoint.overrideSprite = GlobalReferences.instance.sideMissionWaypointSprite;
					selectedMissionWaypoint.overrideArrowSprite = GlobalReferences.instance.sideMissionArrowSprite;
					selectedMissionWaypoint.overrideVertexGradient = GlobalReferences.instance.sideMissionVertexGradient;
					Waypoints.AddWaypoint(selectedMissionWaypoint);
				}
				else if (missionData.missionType == MissionData.MissionType.Passive)
				{
					selectedMissionWaypoint.overrideSprite = GlobalReferences.instance.activityMissionWaypointSprite;
					selectedMissionWaypoint.overrideArrowSprite = GlobalReferences.instance.activityMissionArrowSprite;
					selectedMissionWaypoint.overrideVertexGradient = GlobalReferences.instance.activityMissionVertexGradient;

					// A passive mission's waypoint is shown only while it has not been started.
					if (logEntry.missionState == MissionState.NotStarted)
						Waypoints.AddWaypoint(selectedMissionWaypoint);
				}
			}
		}

		UpdateMapMarker();
	}

	/// <summary>
	/// Rebuilds markers for every entry with a waypoint position: its markers are removed, then
	/// re-added only while NotStarted. The selected mission gets its type's sprite at size 50 and
	/// sticks to the minimap edge; other unstarted Main and Side missions get the not-started
	/// sprite at size 25 without edge sticking. Unselected passive, started and completed missions
	/// end up with no markers.
	/// </summary>
	private static void UpdateMapMarker()
	{
		foreach (MissionLogEntry logEntry in missionLog)
		{
			if (logEntry.missionData.missionWaypointPosition != null)
			{
				RemoveMapIcon(logEntry);

				if (logEntry.missionState == MissionState.NotStarted)
				{
					if (logEntry.missionData == selectedMission)
					{
						CreateMapIcons(logEntry.missionData, logEntry);

						if (logEntry.missionData.missionType == MissionData.MissionType.Main)
						{
							logEntry.mapMarker.sprite = GlobalReferences.instance.mainMissionMapMarkerSprite;
							logEntry.minimapMarker.sprite = GlobalReferences.instance.mainMissionMapMarkerSprite;
						} else if (logEntry.missionData.missionType == MissionData.MissionType.Side)
						{
							logEntry.mapMarker.sprite = GlobalReferences.instance.sideMissionMapMarkerSprite;
							logEntry.minimapMarker.sprite = GlobalReferences.instance.sideMissionMapMarkerSprite;
						} else if (logEntry.missionData.missionType == MissionData.MissionType.Passive)
						{
							logEntry.mapMarker.sprite = GlobalReferences.instance.activityMissionMapMarkerSprite;
							logEntry.minimapMarker.sprite = GlobalReferences.instance.activityMissionMapMarkerSprite;
						}

						logEntry.mapMarker.spriteSize = 50f;
						logEntry.minimapMarker.stickToEdge = true;

						AddMapIcons(logEntry);
					} else if (logEntry.missionData.missionType == MissionData.MissionType.Main || logEntry.missionData.missionType == MissionData.MissionType.Side)
					{
						CreateMapIcons(logEntry.missionData, logEntry);
						logEntry.mapMarker.sprite = GlobalReferences.instance.missionNotStartedSprite;
						logEntry.minimapMarker.sprite = GlobalReferences.instance.missionNotStartedSprite;
						logEntry.minimapMarker.stickToEdge = false;
						logEntry.mapMarker.spriteSize = 25f;

						AddMapIcons(logEntry);
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates each marker once per entry at the mission's waypoint position; the default sprite
	/// set here is overwritten by UpdateMapMarker right after.
	/// </summary>
	private static void CreateMapIcons(MissionData missionData, MissionLogEntry missionLogEntry)
	{
		if (missionLogEntry.mapMarker == null)
		{
			missionLogEntry.mapMarker = new MapMarker();
			missionLogEntry.mapMarker.worldPosition = missionData.missionWaypointPosition.position;
			missionLogEntry.mapMarker.sprite = GlobalReferences.instance.mainMissionWaypointSprite;
			missionLogEntry.mapMarker.useRotation = false;
		}

		if (missionLogEntry.minimapMarker == null)
		{
			missionLogEntry.minimapMarker = new MinimapMarker {
				stickToEdge = true,
				worldPosition = missionData.missionWaypointPosition.position,
				useRotation = false,
				sprite = GlobalReferences.instance.mainMissionWaypointSprite,
				scale = 2f
			};
		}
	}

	/// <summary>
	/// The Contains check keeps the shared map list from holding one marker twice across refreshes.
	/// </summary>
	private static void AddMapIcons(MissionLogEntry missionLogEntry)
	{
		if (!MapMarker.allMapMarkers.Contains(missionLogEntry.mapMarker)) MapMarker.allMapMarkers.Add(missionLogEntry.mapMarker);
		Minimap.AddMarker(missionLogEntry.minimapMarker);
	}

	/// <summary>
	/// The Contains check makes map removal a no-op for markers that are not listed.
	/// </summary>
	private static void RemoveMapIcon(MissionLogEntry missionLogEntry)
	{
		if (MapMarker.allMapMarkers.Contains(missionLogEntry.mapMarker)) MapMarker.allMapMarkers.Remove(missionLogEntry.mapMarker);
		Minimap.RemoveMarker(missionLogEntry.minimapMarker);
	}

	/// <summary>
	/// Clears the new flag; unknown missions are ignored.
	/// </summary>
	public static void SetMissionNotNew(MissionData missionData)
	{
		MissionLogEntry logEntry = missionLog.Find(x => x.missionData == missionData);
		if (logEntry != null) logEntry.isNew = false;
	}

	/// <summary>
	/// Finds the entry whose mission lists this step and forwards the step to its live
	/// MissionInstance, so the mission must already be started. missionSetStepEvent fires for every
	/// step but the first: setting steps[0] on start stays silent, steps[1] raises it.
	/// </summary>
	public static void SetMissionStep(MissionStepData missionStep)
	{
		MissionInstance missionInstance = missionLog.Find(x => x.missionData.missionSteps.Contains(missionStep)).missionInstance;

		missionInstance.SetCurrentStep(missionStep);

		if (missionInstance.missionData.missionSteps.Count > 0 && missionInstance.missionData.missionSteps[0] != missionStep) missionSetStepEvent.Invoke(missionStep);
	}

	/// <summary>
	/// Marks a mission Complete, giving it first if unknown. The selection is cleared directly
	/// rather than through SetSelectedMission, so missionSetSelectedEvent does not fire; the
	/// completion work runs only once, and repeat calls just refresh markers.
	/// </summary>
	public static void CompleteMission(MissionData missionData)
	{
		MissionLogEntry logEntry = missionLog.Find(x => x.missionData == missionData);

		if (logEntry == null)
		{
			GiveMission(missionData);
			logEntry = missionLog.Find(x => x.missionData == missionData);
		}

		if (selectedMission == missionData)
		{
			if (selectedMissionWaypoint != null)
			{
				Waypoints.RemoveWaypoint(selectedMissionWaypoint);
				selectedMissionWaypoint = null;
			}

			selectedMission = null;
		}

		if (logEntry.missionState != MissionState.Complete)
		{
			logEntry.missionState = MissionState.Complete;
			logEntry.isNew = false;

			if (logEntry.missionInstance != null)
			{
				GameObject.Destroy(logEntry.missionInstance.gameObject);
				logEntry.missionInstance = null;
			}

			// Moving the entry to the end keeps completed missions after open ones.
			missionLog.Remove(logEntry);
			missionLog.Add(logEntry);

			GameEventManager.Execute(missionData.eventsOnComplete);

			// Side missions report to the achievement system with a fixed ID and a count of 1.
			if (missionData.missionType == MissionData.MissionType.Side)
			{
				AchievementSender sender = new AchievementSender();
				sender.Send("20", 1);
			}

			missionCompleteEvent.Invoke(missionData);

			// Passive completions save only when no non-passive mission runs; other types always
			// schedule a save.
			if (missionData.missionType == MissionData.MissionType.Passive)
			{
				if (!InMission())
					TriggerSave();
			} else
			{
				TriggerSave();
			}
		}

		UpdateMapMarker();
	}

	/// <summary>
	/// Resets an InProgress mission to NotStarted so it can be retried, destroying its instance and
	/// running its quit events. Outside the Overworld scene it loads the Overworld at the mission's
	/// waypoint position.
	/// </summary>
	public static void FailMission(MissionData missionData)
	{
		MissionLogEntry logEntry = missionLog.Find(x => x.missionData == missionData);

		if (logEntry == null)
		{
			GiveMission(missionData);
			logEntry = missionLog.Find(x => x.missionData == missionData);
		}

		if (logEntry.missionState == MissionState.InProgress)
		{
			logEntry.missionState = MissionState.NotStarted;
			logEntry.isNew = false;

			if (logEntry.missionInstance != null)
			{
				GameObject.Destroy(logEntry.missionInstance.gameObject);
				logEntry.missionInstance = null;
			}

			missionFailEvent.Invoke(missionData);
			GameEventManager.Execute(missionData.eventsOnQuit);

			if (RegionLoading.RegionLoading.currentRegionScene != "Overworld")
			{
				RegionLoading.RegionLoading.ChangeToScene("Overworld", missionData.missionWaypointPosition);
			}
		}

		UpdateMapMarker();

		// Runs whatever the mission's state was, calling EnableAllAliens on the first player.
		if (Actor_Player.players != null && Actor_Player.players.Count > 0) Actor_Player.players[0].GetBehaviour<Actor_Transformation>().EnableAllAliens();
	}

	/// <summary>
	/// Like FailMission, but it also clears the selection and returns the players: in the Overworld
	/// each player with a teleport behaviour is moved to the quit position, elsewhere the Overworld
	/// is loaded there.
	/// </summary>
	public static void QuitMission(MissionData missionData)
	{
		MissionLogEntry logEntry = missionLog.Find(x => x.missionData == missionData);

		if (logEntry == null)
		{
			GiveMission(missionData);
			logEntry = missionLog.Find(x => x.missionData == missionData);
		}

		if (logEntry.missionState == MissionState.InProgress)
		{
			logEntry.missionState = MissionState.NotStarted;
			logEntry.isNew = false;

			if (logEntry.missionInstance != null)
			{
				GameObject.Destroy(logEntry.missionInstance.gameObject);
				logEntry.missionInstance = null;
			}

			// Runs after the state reset so that, with no other non-passive mission InProgress,
			// InMission does not block clearing the selection.
			SetSelectedMission(null);
			missionQuitEvent.Invoke(missionData);
			GameEventManager.Execute(missionData.eventsOnQuit);

			// overrideQuitPosition, when set, replaces the waypoint position as the return point.
			PositionData startingPosition = missionData.missionWaypointPosition;
			if (missionData.overrideQuitPosition != null) startingPosition = missionData.overrideQuitPosition;

			if (RegionLoading.RegionLoading.currentRegionScene == "Overworld")
			{
				foreach (Actor player in Actor_Player.players)
				{
					Actor_Teleport teleport = player.GetBehaviour<Actor_Teleport>();
					if (teleport != null && startingPosition != null)
					{
						Vector3 spawnPos = startingPosition.position;
						// Each player lands offset along the direction derived from the saved
						// angle rather than exactly on the point.
						spawnPos += startingPosition.angle.AngleToVector3Direction();
						teleport.Teleport(spawnPos, startingPosition.angle, false, true);
					}
				}
			} else
			{
				RegionLoading.RegionLoading.ChangeToScene("Overworld", startingPosition);
			}
		}

		UpdateMapMarker();

		if (Actor_Player.players != null && Actor_Player.players.Count > 0) Actor_Player.players[0].GetBehaviour<Actor_Transformation>().EnableAllAliens();
	}

	/// <summary>
	/// Quits the first InProgress non-passive mission; when none runs it only clears the selection.
	/// </summary>
	public static void QuitCurrentMission()
	{
		if (InMission())
		{
			MissionLogEntry logEntry = missionLog.Find(x => x.missionState == MissionState.InProgress && x.missionData.missionType != MissionData.MissionType.Passive);
			QuitMission(logEntry.missionData);
		} else
		{
			SetSelectedMission(null);
		}
	}

	/// <summary>
	/// Tears down runtime mission state on return to the menu: destroys live mission and selection
	/// objects, removes the selection waypoint and every marker, then empties the log.
	/// </summary>
	public static void ClearMissions()
	{
		foreach (MissionLogEntry logEntry in missionLog)
		{
			if (logEntry.missionInstance != null)
			{
				GameObject.Destroy(logEntry.missionInstance.gameObject);
				logEntry.missionInstance = null;
				UpdateMapMarker();
			}
		}

		if (_selectedMissionInstance != null)
		{
			GameObject.Destroy(_selectedMissionInstance);
		}

		if (selectedMissionWaypoint != null)
		{
			Waypoints.RemoveWaypoint(selectedMissionWaypoint);
			selectedMissionWaypoint = null;
		}

		foreach (MissionLogEntry logEntry in missionLog)
		{
			RemoveMapIcon(logEntry);
		}

		missionLog.Clear();
		selectedMission = null;
	}

	/// <summary>
	/// Adopts a loaded log as given, then respawns a MissionInstance for each InProgress entry and
	/// reruns its start events. Restored missions resume at their first step through SetCurrentStep
	/// directly, so no step event fires; other entries get no per-mission events.
	/// </summary>
	public static void ReplaceAllMissions(List<MissionLogEntry> newMissionLog)
	{
		missionLog = newMissionLog;

		foreach (MissionLogEntry logEntry in missionLog)
		{
			if (logEntry.missionState == MissionState.InProgress)
			{
				MissionInstance missionInstance = GameObject.Instantiate(logEntry.missionData.missionPrefab).GetComponent<MissionInstance>();
				missionInstance.Initialize(logEntry.missionData);
				logEntry.missionInstance = missionInstance;

				GameEventManager.Execute(logEntry.missionData.eventsOnStart);

				if (logEntry.missionData.missionSteps.Count > 0)
				{
					missionInstance.SetCurrentStep(logEntry.missionData.missionSteps[0]);
				}
			}
		}

		missionsReplacedEvent.Invoke();
	}

	/// <summary>
	/// Called by MissionStepInstance when its watched goal value changes; it only re-broadcasts the
	/// step.
	/// </summary>
	public static void UpdateStep(MissionStepData stepData)
	{
		stepUpdatedEvent.Invoke(stepData);
	}

	/// <summary>
	/// True while any non-passive mission is InProgress; passive missions never count.
	/// </summary>
	public static bool InMission()
	{
		return missionLog.Find(x => x.missionState == MissionState.InProgress && x.missionData.missionType != MissionData.MissionType.Passive) != null;
	}

	public enum MissionState
	{
		NotStarted,
		InProgress,
		Complete
	}

	/// <summary>
	/// Progress is the raw custom value, not clamped to valueNeeded.
	/// </summary>
	public static int GetGoalProgress(MissionStepData missionStepData, int goalIndex)
	{
		return CustomValues.GetCustomValue(missionStepData.goals[goalIndex].customValueID);
	}

	/// <summary>
	/// Complete once the value reaches or passes valueNeeded, e.g. 3 of 3 or 4 of 3.
	/// </summary>
	public static bool IsGoalComplete(MissionStepData missionStepData, int goalIndex)
	{
		return CustomValues.GetCustomValue(missionStepData.goals[goalIndex].customValueID) >= missionStepData.goals[goalIndex].valueNeeded;
	}

	/// <summary>
	/// Formats goal text with {0} as the current value and {1} as valueNeeded, using the UI tooltip
	/// when set and the description otherwise; Arabic runs the format text through ReverseText
	/// first. A description of "{0}/{1}" with value 2 and need 5 gives "2/5".
	/// </summary>
	public static string GetGoalTooltip(MissionStepData missionStepData, int goalIndex)
	{
		string customValueID = missionStepData.goals[goalIndex].customValueID;
		if (string.IsNullOrEmpty(missionStepData.goals[goalIndex].GetUITooltip()))
		{
			if (PRIDETIX.Texto.Texto.currentLanguage == PRIDETIX.Texto.TextoLanguage.Arabic)
			{
				return string.Format(PRIDETIX.Texto.TextoData.ReverseText(missionStepData.goals[goalIndex].GetDescription()), CustomValues.GetCustomValue(customValueID), missionStepData.goals[goalIndex].valueNeeded);
			} else
			{
				return string.Format(missionStepData.goals[goalIndex].GetDescription(), CustomValues.GetCustomValue(customValueID), missionStepData.goals[goalIndex].valueNeeded);
			}
		}
		else
		{
			if (PRIDETIX.Texto.Texto.currentLanguage == PRIDETIX.Texto.TextoLanguage.Arabic)
			{
				return string.Format(PRIDETIX.Texto.TextoData.ReverseText(missionStepData.goals[goalIndex].GetUITooltip()), CustomValues.GetCustomValue(customValueID), missionStepData.goals[goalIndex].valueNeeded);
			}
			else
			{
				return string.Format(missionStepData.goals[goalIndex].GetUITooltip(), CustomValues.GetCustomValue(customValueID), missionStepData.goals[goalIndex].valueNeeded);
			}
		}
	}

	/// <summary>
	/// Returns the description TextoData, not the tooltip.
	/// </summary>
	public static PRIDETIX.Texto.TextoData GetGoalTooltipTexto(MissionStepData missionStepData, int goalIndex)
	{
		return missionStepData.goals[goalIndex].GetDescription();
	}

	public static MissionLogEntry GetMissionLogEntry(MissionData missionData)
	{
		return missionLog.Find(x => x.missionData == missionData);
	}

	/// <summary>
	/// Handlers read the "Mission" object from the event and ignore events without one.
	/// </summary>
	private static void MissionGiveReceived(GameEventInfo gameEventInfo)
	{
		MissionData missionData = (MissionData)gameEventInfo.GetObject("Mission");
		if (missionData != null) GiveMission(missionData);
	}

	/// <summary>
	/// No null check here, so an event without a mission clears the selection.
	/// </summary>
	private static void MissionSetSelectedReceived(GameEventInfo gameEventInfo)
	{
		SetSelectedMission((MissionData)gameEventInfo.GetObject("Mission"));
	}

	private static void MissionStartReceived(GameEventInfo gameEventInfo)
	{
		MissionData missionData = (MissionData)gameEventInfo.GetObject("Mission");
		if (missionData != null) StartMission(missionData);
	}

	private static void MissionSetStepReceived(GameEventInfo gameEventInfo)
	{
		MissionStepData missionStepData = (MissionStepData)gameEventInfo.GetObject("MissionStep");
		if (missionStepData != null) SetMissionStep(missionStepData);
	}

	private static void MissionCompleteReceived(GameEventInfo gameEventInfo)
	{
		MissionData missionData = (MissionData)gameEventInfo.GetObject("Mission");
		if (missionData != null) CompleteMission(missionData);
	}

	private static void MissionQuitReceived(GameEventInfo gameEventInfo)
	{
		MissionData missionData = (MissionData)gameEventInfo.GetObject("Mission");
		if (missionData != null) QuitMission(missionData);
	}

	private static void MissionQuitCurrentReceived(GameEventInfo gameEventInfo)
	{
		QuitCurrentMission();
	}

	private static void QuitReceived()
	{
		ClearMissions();
	}

	/// <summary>
	/// Saves the active slot 1.5 seconds later on a coroutine runner, since this plain class cannot
	/// start coroutines; each call starts its own delayed save.
	/// </summary>
	private static void TriggerSave()
	{
		CoroutineRunner.RunCoroutine(SaveRoutine());
	}

	private static IEnumerator SaveRoutine()
	{
		yield return new WaitForSeconds(1.5f);
		Saving.SaveActiveSlot();
	}
	#endregion
}
