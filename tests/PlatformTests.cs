/*
 * Tests achievements and platform suspension. Boot resets the Steam user stats, boots the engine,
 * adds an achievement "ACH_SMASH" that tracks stat "smashes" and needs 3, then runs two frames for
 * the stats and database to load. Sends of progress add to the stat, and the achievement unlocks
 * once the total reaches the required value.
 */
using PRIDETIX.Common;
using PRIDETIX.Common.Platform;
using PRIDETIX.Common.Utility;
using Steamworks;
using UnityEngine;
using Xunit;

namespace PRIDETIX.Tests
{
    /// <summary>Jobs 25 and 33: achievements through PlatformAchievements_PC to the Steam stand-in; platform services.</summary>
    public class PlatformTests : EngineTest
    {
        private static AchievementData Boot()
        {
            SteamUserStats.ResetAllStats(true);
            EngineHost.Boot(typeof(Platform).Assembly, null);
            var data = ScriptableObject.CreateInstance<AchievementData>();
            data.id = "ACH_SMASH";
            data.statId = "smashes";
            data.requiredValue = 3;
            AchievementDatabase.instance.databaseEntries.Add(data);
            // Steam comes up, the stats arrive and the achievements are loaded from the database.
            EngineHost.Frames(2);
            return data;
        }

        [Fact]
        public void ProgressUnlocksAchievementOnSteam()
        {
            Boot();
            var sender = new AchievementSender();

            // 2 of 3 sets the stat to 2 without unlocking.
            sender.Send("ACH_SMASH", 2);
            SteamUserStats.GetAchievement("ACH_SMASH", out bool early);
            SteamUserStats.GetStat("smashes", out int stat);
            // One more brings the total to 3, equal to requiredValue, which unlocks.
            sender.Send("ACH_SMASH", 1);
            SteamUserStats.GetAchievement("ACH_SMASH", out bool unlocked);

            Assert.False(early);
            Assert.Equal(2, stat);
            Assert.True(unlocked);
        }

        [Fact]
        public void UnknownAchievementRaisesNothing()
        {
            Boot();
            int raised = 0;
            GlobalReferences.instance.progressAchievementEvent.AddListener(info => raised++);

            // An id missing from the database raises no progress event at all.
            new AchievementSender().Send("ACH_NONE", 1);

            Assert.Equal(0, raised);
        }

        [Fact]
        public void SuspendAndResumeRaiseEventsAndPopup()
        {
            Platform.Initialize();
            var popup = ScriptableObject.CreateInstance<PRIDETIX.Common.GameEvents.GameEventData>();
            GlobalReferences.instance.genericSuspendedPopupTrigger.gameEventData = popup;
            int suspended = 0, resumed = 0, popups = 0;
            popup.AddListener(info => popups++);
            Platform.suspension.platformSuspendedEvent.AddListener(() => suspended++);
            Platform.suspension.platformResumedEvent.AddListener(() => resumed++);

            // Suspending raises the suspended event and the popup once each; resuming raises the
            // resumed event once.
            Platform.suspension.GameSuspended();
            Platform.suspension.ResumeTest();

            Assert.Equal(1, suspended);
            Assert.Equal(1, popups);
            Assert.Equal(1, resumed);
        }
    }
}
