/*
 * Tests the checkpoint race and the mission timer on GameObjects built by hand, without the
 * mission log. Counted makes a fresh GameEventData channel whose listener appends each
 * GameEventInfo to a list, so a test counts raises by the list's length. Player makes an
 * initialised Actor carrying Actor_Player and is reused by MissionLogTests. Components are built
 * inactive with Inactive, have their private fields written by PlayerBuilder's Set, and are only
 * then activated.
 */
using System.Collections.Generic;
using PRIDETIX.Common.GameEvents;
using TMPro;
using UnityEngine;
using Xunit;
using static Example.PlayerBuilder;

namespace PRIDETIX.Tests
{
    /// <summary>Job 20, the parts that run without the mission log: checkpoint races and the mission timer.</summary>
    public class MissionTests : EngineTest
    {
        /// <summary>A trigger on a fresh channel, and a counter of its raises.</summary>
        internal static GameEventTrigger Counted(List<GameEventInfo> raised)
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            // raised.Add is the listener, so every raise on this channel adds exactly one entry.
            channel.AddListener(raised.Add);
            return new GameEventTrigger { gameEventData = channel };
        }

        internal static Actor Player()
        {
            var actor = new GameObject("Player", typeof(Actor), typeof(Actor_Player)).GetComponent<Actor>();
            actor.InitializeActor();
            return actor;
        }

        [Fact]
        public void CheckpointRaceGoesInOrderAndFiresWin()
        {
            Actor player = Player();
            Actor stranger = new GameObject("NPC", typeof(Actor)).GetComponent<Actor>();
            stranger.InitializeActor();
            var wins = new List<GameEventInfo>();
            // Built inactive so the checkpoints parent and win event are set before the race first
            // runs.
            GameObject race = Inactive("Race", typeof(Mission_CheckpointRace));
            var checkpoints = new TriggerObject_RaceCheckpoint[3];
            for (int i = 0; i < 3; i++)
            {
                checkpoints[i] = new GameObject("Checkpoint" + i, typeof(TriggerObject_RaceCheckpoint)).GetComponent<TriggerObject_RaceCheckpoint>();
                checkpoints[i].transform.SetParent(race.transform);
            }
            // The race's own transform is the checkpoint parent, so its three children, in
            // creation order, are the course.
            Set(race.GetComponent<Mission_CheckpointRace>(), "_checkpointsParent", race.transform);
            Set(race.GetComponent<Mission_CheckpointRace>(), "_winEvent", Counted(wins));
            race.SetActive(true);
            // One frame lets the race start; afterwards only checkpoint 0 is active.
            EngineHost.Frame();

            Assert.True(checkpoints[0].isActive);
            Assert.False(checkpoints[1].isActive);
            // Out of order, or by someone who is not a player, counts for nothing.
            checkpoints[1].Trigger(player);
            checkpoints[0].Trigger(stranger);
            Assert.True(checkpoints[0].isActive);

            // Each checkpoint is active when reached and goes inactive once passed, so the next
            // iteration also checks that passing one lit the next.
            foreach (TriggerObject_RaceCheckpoint checkpoint in checkpoints)
            {
                Assert.True(checkpoint.isActive);
                checkpoint.Trigger(player);
                Assert.False(checkpoint.isActive);
            }
            // Touching the last checkpoint again after the finish must not raise the win a second
            // time.
            checkpoints[2].Trigger(player);
            Assert.Single(wins);

            Object.Destroy(player.gameObject);
            EngineHost.Frame();
        }

        [Fact]
        public void MissionTimerCountsDownOnTheHUDAndRunsOutOnce()
        {
            var channel = ScriptableObject.CreateInstance<GameEventData>();
            GameObject hud = Inactive("HUD_MissionTimer", typeof(HUD_MissionTimer));
            var text = new GameObject("Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            // The HUD and the timer share this channel, which is how the countdown reaches the
            // text.
            Set(hud.GetComponent<HUD_MissionTimer>(), "_missionTimerEvent", channel);
            Set(hud.GetComponent<HUD_MissionTimer>(), "_timerText", text);
            hud.SetActive(true);
            EngineHost.Frame();

            var timeUp = new List<GameEventInfo>();
            GameObject timerObject = Inactive("Timer", typeof(Mission_Timer));
            Mission_Timer timer = timerObject.GetComponent<Mission_Timer>();
            // Starts from 65 seconds, so after 5 seconds the text reads one minute as "1:00".
            Set(timer, "_time", 65f);
            Set(timer, "_missionTimerEvent", channel);
            Set(timer, "_timeUpEvents", new List<GameEventTrigger> { Counted(timeUp) });
            timerObject.SetActive(true);

            EngineHost.Seconds(5f);
            Assert.InRange(timer.currentTime, 59.9f, 60.1f);
            Assert.Equal("1:00", text.text);

            // 61 more seconds overshoots zero; the time is held at 0 and the time-up event is
            // raised only once.
            EngineHost.Seconds(61f);
            Assert.Equal(0f, timer.currentTime);
            Assert.True(timer.timeUp);
            Assert.Single(timeUp);

            Object.Destroy(timerObject);
            // Two frames after the timer is destroyed, the HUD text is empty.
            EngineHost.Frames(2);
            Assert.Equal("", text.text);
        }
    }
}
