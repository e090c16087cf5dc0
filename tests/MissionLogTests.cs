/*
 * Exercises the static mission log through its public calls and the global start and complete
 * event channels. Each test calls Boot first, which boots the engine, clears the missions and
 * makes an inactive holder for templates. Mission then builds a one-step MissionData whose single
 * goal reads a custom value and needs 2, with a waypoint at (10, 0, 20). Raise sends a mission
 * down an event channel the way a level trigger would. The tests drive giving, selecting,
 * starting, completing, failing and quitting, and check markers, the waypoint, save counts and the
 * objectives HUD.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 20 through the mission log: give, select, start, steps and goals, complete, fail and quit; markers; the rules.</summary>
    public class MissionLogTests : EngineTest
    {
        /// <summary>
        /// Created by Boot, so Mission must only be called after Boot, since it parents both
        /// prefabs under this holder.
        /// </summary>
        private GameObject _prefabs;

        private void Boot()
        {
            EngineHost.Boot(typeof(Missions).Assembly, null);
            // The log and the selected mission are static, so entries from an earlier test would
            // otherwise still be there.
            Missions.ClearMissions();
            // Templates sit under an inactive holder, so only their clones run.
            _prefabs = new GameObject("Prefabs");
            _prefabs.SetActive(false);
        }

        /// <summary>
        /// goalValue is the custom value key the goal watches; passing a different key, as the
        /// passive test does with "Other", keeps a second mission from sharing the first one's
        /// progress.
        /// </summary>
        private MissionData Mission(MissionData.MissionType type, string goalValue = "Test.Goal")
        {
            var step = ScriptableObject.CreateInstance<MissionStepData>();
            // valueNeeded of 2 gives two checkable states: at 1 the goal reads "1/2" and is
            // incomplete, and at 2 it is complete.
            step.goals.Add(new MissionStepData.MissionGoal { customValueID = goalValue, valueNeeded = 2 });
            step.missionStepPrefab = new GameObject("Step", typeof(MissionStepInstance));
            step.missionStepPrefab.transform.SetParent(_prefabs.transform);
            var mission = ScriptableObject.CreateInstance<MissionData>();
            mission.missionType = type;
            mission.missionSteps.Add(step);
            mission.missionPrefab = new GameObject("Mission", typeof(MissionInstance));
            mission.missionPrefab.transform.SetParent(_prefabs.transform);
            mission.missionWaypointPosition = ScriptableObject.CreateInstance<PositionData>();
            // The first test expects the selected mission's waypoint to sit at exactly this
            // position.
            mission.missionWaypointPosition.position = new Vector3(10, 0, 20);
            return mission;
        }

        /// <summary>
        /// The mission travels as the trigger's object payload under the id "Mission".
        /// </summary>
        private static void Raise(GameEventData channel, MissionData mission)
        {
            var trigger = new GameEventTrigger { gameEventData = channel };
            trigger.objects.Add(new GameEventTrigger.ObjectIDPair { id = "Mission", value = mission });
            trigger.Trigger(true);
        }

        [Fact]
        public void GiveSelectStartCompleteMovesToEndOfLog()
        {
            Boot();
            int given = 0;
            // The listener is kept in a variable so the same delegate can be removed once the
            // gives are counted.
            UnityEngine.Events.UnityAction<MissionData> count = m => given++;
            Missions.missionGiveEvent.AddListener(count);
            MissionData main = Mission(MissionData.MissionType.Main);
            MissionData side = Mission(MissionData.MissionType.Side);

            Missions.GiveMission(main);
            // Giving the same mission a second time is expected to raise no give event, which is
            // why the count below is 2 for three calls.
            Missions.GiveMission(main);
            Missions.GiveMission(side);
            Missions.missionGiveEvent.RemoveListener(count);
            Missions.MissionLogEntry entry = Missions.GetMissionLogEntry(main);

            Assert.Equal(2, given);
            // Side is expected first in the log even though it was given after main.
            Assert.Same(side, Missions.missionLog[0].missionData);
            // The first mission given is the target; its waypoint and large markers follow it.
            Assert.Same(main, Missions.selectedMission);
            Assert.Contains(Missions.selectedMissionWaypoint, Waypoints.waypoints);
            Assert.Equal(new Vector3(10, 0, 20), Missions.selectedMissionWaypoint.position);
            Assert.Contains(entry.mapMarker, MapMarker.allMapMarkers);
            Assert.Contains(entry.minimapMarker, Minimap.markers);
            // The selected mission's map marker is drawn at 50, twice the 25 of an unselected one.
            Assert.Equal(50f, entry.mapMarker.spriteSize);
            Assert.Equal(25f, Missions.GetMissionLogEntry(side).mapMarker.spriteSize);

            // Starts through the global channel rather than StartMission, so the channel's
            // receiver is covered too.
            Raise(GlobalReferences.instance.missionStartEvent, main);
            Assert.Equal(Missions.MissionState.InProgress, entry.missionState);
            Assert.True(Missions.InMission());
            MissionStepInstance step = entry.missionInstance.GetComponentInChildren<MissionStepInstance>();
            Assert.Same(main.missionSteps[0], step.missionStepData);
            // Starting clears the target, and the started mission's map and minimap markers are
            // taken down.
            Assert.Null(Missions.selectedMission);
            Assert.DoesNotContain(entry.mapMarker, MapMarker.allMapMarkers);
            Assert.DoesNotContain(entry.minimapMarker, Minimap.markers);

            CustomValues.SetCustomValue("Test.Goal", 1);
            // With the custom value at 1 and valueNeeded at 2, the progress and the need format to
            // "1/2".
            Assert.Equal("1/2", string.Format("{0}/{1}", Missions.GetGoalProgress(step.missionStepData, 0), step.missionStepData.goals[0].valueNeeded));
            Assert.False(Missions.IsGoalComplete(step.missionStepData, 0));
            CustomValues.SetCustomValue("Test.Goal", 2);
            Assert.True(Missions.IsGoalComplete(step.missionStepData, 0));

            Raise(GlobalReferences.instance.missionCompleteEvent, main);
            // Unity destroys objects at the end of a frame, so one frame must pass before the
            // instance reads as gone.
            EngineHost.Frame();
            Assert.Equal(Missions.MissionState.Complete, entry.missionState);
            // Completing moves the entry to the end of the log, index 1 of the two entries.
            Assert.Same(entry, Missions.missionLog[1]);
            // Uses == null rather than Assert.Null, because a destroyed Unity object only compares
            // equal to null through Unity's overloaded ==.
            Assert.True(entry.missionInstance == null);
            Assert.False(Missions.InMission());
            // A completed mission cannot become the target again.
            Missions.SetSelectedMission(main);
            Assert.Null(Missions.selectedMission);
        }

        [Fact]
        public void QuitToMenuTakesTheMarkersOfMissionsNotStartedOffTheMaps()
        {
            Boot();
            Missions.GiveMission(Mission(MissionData.MissionType.Main));
            Missions.GiveMission(Mission(MissionData.MissionType.Side));
            // Takes a copy so the entries can still be checked after QuitToMenu, whatever quitting
            // does to the log itself.
            var entries = new List<Missions.MissionLogEntry>(Missions.missionLog);

            Quitting.QuitToMenu();

            Assert.All(entries, e => Assert.DoesNotContain(e.mapMarker, MapMarker.allMapMarkers));
            Assert.All(entries, e => Assert.DoesNotContain(e.minimapMarker, Minimap.markers));
        }

        [Fact]
        public void TimeRunningOutFailsAndQuitResetTheMissionToNotStarted()
        {
            Boot();
            var heard = new List<string>();
            UnityEngine.Events.UnityAction<MissionData> failed = m => heard.Add("fail"), quit = m => heard.Add("quit");
            Missions.missionFailEvent.AddListener(failed);
            Missions.missionQuitEvent.AddListener(quit);
            MissionData main = Mission(MissionData.MissionType.Main);
            // Set writes the private "_time" field; the timer on the step template is cloned into
            // every started step, so each run counts down from 1 second.
            Set(main.missionSteps[0].missionStepPrefab.AddComponent<Mission_Timer>(), "_time", 1f);

            // The step's timer running out fails the mission.
            Missions.StartMission(main);
            // 1.1 seconds takes the 1-second timer past zero, so the mission fails and its entry
            // goes back to NotStarted with no instance.
            EngineHost.Seconds(1.1f);
            Missions.MissionLogEntry entry = Missions.GetMissionLogEntry(main);
            Assert.Equal(Missions.MissionState.NotStarted, entry.missionState);
            Assert.Null(entry.missionInstance);

            Missions.StartMission(main);
            // The second run, started again after the failure, is ended by quitting instead.
            Missions.QuitCurrentMission();
            // The Overworld load that ending the mission started finishes, so RegionLoading holds no pending region into the next test.
            EngineHost.Frame();
            Missions.missionFailEvent.RemoveListener(failed);
            Missions.missionQuitEvent.RemoveListener(quit);
            Assert.Equal(Missions.MissionState.NotStarted, entry.missionState);
            Assert.False(Missions.InMission());
            // Fail is heard before quit, once each.
            Assert.Equal(new[] { "fail", "quit" }, heard);
        }

        [Fact]
        public void PassiveIsNeverSelectedAndNoSaveWhileAMissionRuns()
        {
            Boot();
            int saves = 0;
            var chunk = new SaveChunk("missionTest");
            // Counts every save of this chunk, since the chunk is registered with Saving for the
            // whole test.
            chunk.chunkSaveEvent.AddListener(() => saves++);
            Saving.AddSaveChunk(chunk);
            MissionData passive = Mission(MissionData.MissionType.Passive);
            MissionData main = Mission(MissionData.MissionType.Main);
            MissionData side = Mission(MissionData.MissionType.Side);

            Missions.GiveMission(passive);
            Assert.Null(Missions.selectedMission);
            // Two seconds of simulated time let the save that giving triggers actually happen, so
            // giving the passive mission counts one save.
            EngineHost.Seconds(2f);
            Assert.Equal(1, saves);

            Missions.StartMission(main);
            Missions.GiveMission(Mission(MissionData.MissionType.Passive, "Other"));
            EngineHost.Seconds(2f);
            // Starting gives the mission (one save); the passive one given during it is not saved.
            Assert.Equal(2, saves);
            // The target is frozen while a mission runs.
            Missions.GiveMission(side);
            Missions.SetSelectedMission(side);
            Assert.Null(Missions.selectedMission);

            // Unregisters the chunk so saves in later tests do not call this test's listener.
            Saving.RemoveSaveChunk(chunk);
        }

        [Fact]
        public void ObjectivesHUDListsTheCurrentStepGoals()
        {
            Boot();
            // The goal's description line is read in the current language, so English is set
            // before any text is built.
            PRIDETIX.Texto.Texto.SetLanguage(PRIDETIX.Texto.TextoLanguage.English);
            MissionData main = Mission(MissionData.MissionType.Main);
            var line = ScriptableObject.CreateInstance<PRIDETIX.Texto.TextoData>();
            // Overwrites the private "_lines" with one format line whose placeholders take the
            // goal's progress and its valueNeeded.
            JsonUtility.FromJsonOverwrite("{\"_lines\":[\"Gems {0}/{1}\"]}", line);
            main.missionSteps[0].goals[0].descriptionTexto = line;
            Actor player = MissionTests.Player();
            GameObject hud = new GameObject("HUD", typeof(HUD));
            GameObject box = new GameObject("Objectives", typeof(HUD_MissionObjectives));
            box.transform.SetParent(hud.transform);
            var row = new GameObject("Row", typeof(CanvasGroup));
            var check = new GameObject("Check");
            var text = new GameObject("Text", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            HUD_MissionObjectives objectives = box.GetComponent<HUD_MissionObjectives>();
            // One row, one check and one text field: the HUD has room for exactly the single goal
            // that Mission builds.
            Set(objectives, "_objectiveObjects", new List<GameObject> { row });
            Set(objectives, "_checkObjects", new List<GameObject> { check });
            Set(objectives, "_objectiveTexts", new List<TMPro.TextMeshProUGUI> { text });
            Set(objectives, "_headerCG", new GameObject("Header", typeof(CanvasGroup)).GetComponent<CanvasGroup>());
            Set(objectives, "_headerNewCG", new GameObject("HeaderNew", typeof(CanvasGroup)).GetComponent<CanvasGroup>());
            // The HUD is initialised with the player after its fields are set, so it starts with
            // the objective rows in place.
            hud.GetComponent<HUD>().Initialize(player);

            Missions.StartMission(main);
            CustomValues.SetCustomValue("Test.Goal", 1);
            EngineHost.Frame();
            // At 1 of 2 the line reads "Gems 1/2" and the check mark stays hidden.
            Assert.Equal("Gems 1/2", text.text);
            Assert.False(check.activeSelf);
            Assert.True(objectives.CanDisplay());

            CustomValues.SetCustomValue("Test.Goal", 2);
            EngineHost.Frame();
            Assert.Equal("Gems 2/2", text.text);
            // Reaching 2 of 2 completes the goal, and the check mark is shown.
            Assert.True(check.activeSelf);

            Missions.CompleteMission(main);
            EngineHost.Frame();
            Assert.False(objectives.CanDisplay());
            // The player is destroyed and a frame run so it does not linger into later tests.
            Object.Destroy(player.gameObject);
            EngineHost.Frame();
        }
    }
}
