/*
 * Xbox Live achievement store tied to the signed-in user. Initialize starts the data platform
 * plugin and the achievements manager and waits for any sign-in, and Subscribe listens for user
 * changes. Each new user is stored, marks the feature initialized and triggers Load, while a
 * sign-out clears the user so Load and UpdateAchievement do nothing. Load fetches the title's
 * achievements asynchronously, and AchievementSnapshotReady converts them and raises loadedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataPlatform;
using PRIDETIX.Common.Utility;
using UnityAOT;
using UnityPlugin;
using Users;

namespace PRIDETIX.Common.Platform
{
    public class PlatformAchievements_Xbox : PlatformAchievements
    {
        User _currentUser;

        public override void Initialize()
        {
            DataPlatformPlugin.InitializePlugin(0);

            AchievementsManager.Create();
            _initPredicate = () => UsersManager.IsSomeoneSignedIn;

            base.Initialize();
        }

        protected override void Subscribe()
        {
            base.Subscribe();

            AchievementsManager.OnUnlockNotifications += AchievementUnlocked;
            // AchievementUnlocked only logs, so an unlock notification changes no state here.
            NotificationManager.SetNotificationPositionHint(NotificationPositionHint.TopCenter);

            PlatformUserEngagement_Xbox.currentUserChangedEvent.AddListener(NewUser);
            PlatformUserEngagement_Xbox.noUserSignedIn.AddListener(NoUser);
        }

        /// <summary>
        /// On every user change the feature is marked initialized directly and reloads that user's
        /// achievements.
        /// </summary>
        void NewUser(User user)
        {
            _currentUser = user;
            _initialized = true;
            Load();
        }

        void NoUser()
        {
            _currentUser = null;
        }

        void AchievementUnlocked(AchievementUnlockedEventArgs payload)
        {
            Logster.Log("Achievements", "Unlocked");
        }
        
        protected override void Load()
        {
            if (_currentUser == null) return;

			AchievementsManager.GetAchievementsForTitleIdAsync(
				_currentUser.Id,
				_currentUser.UID,
				ConsoleUtils.ConsoleUtilsManager.TitleIdInt(),
				AchievementType.All,
				false,
				AchievementOrderBy.TitleId,
				0,
				0,
				AchievementSnapshotReady);
        }

		private void AchievementSnapshotReady(AchievementsResult achievements, GetObjectAsyncOp<AchievementsResult> op)
        {
            // Checked again because the user can sign out between the request and this callback; a
            // failed request raises nothing.
            if (_currentUser == null) return;
			if (!op.Success)
				return;

            var playerAchievements = new List<Achievement>();
			for (var i = 0; i < achievements.Items.Length; ++i)
			{
				var achievement = achievements.Items[i];
                var ach = new Achievement(AchievementDatabase.FindAchievementByID(achievement.Id));

                if (achievement.ProgressState != AchievementProgressState.Achieved)
                {
                    // Only the first requirement's progress is read, so "45" loads 45; int.Parse
                    // throws on a non-integer string, which ends the callback before loadedEvent
                    // fires.
                    var progress = int.Parse(achievement.Progression.Requirements[0].CurrentProgressValue);

                    ach.LoadValue(progress);
                }
                else if (achievement.ProgressState == AchievementProgressState.Achieved)
                {
                    ach.LoadValue(100);
                }
				
				playerAchievements.Add(ach);
			}

			loadedEvent?.Invoke(playerAchievements);
		}

		public override void UpdateAchievement(Achievement achievement)
		{
			if (_currentUser == null)
			{
				Logster.Log("Achievements", "No User Signedin");
				return;
			}

			Debug.LogError(string.Format("UserEngagement \t\t Update Achievement {0}   {1} ", achievement, _currentUser.OnlineID));

			// Xbox gets percentCompleted, cast to uint, not the raw current value;
			// UpdateAchievementCallback only logs the outcome.
			AchievementsManager.UpdateAchievementAsync(_currentUser.Id, _currentUser.UID, achievement.achievementData.id, (uint)achievement.percentCompleted, UpdateAchievementCallback);
		}

        void UpdateAchievementCallback(AsyncStatus status, ActionAsyncOp op)
        {
			Debug.LogError(string.Format("UserEngagement \t\t Update Achievement {0}   {1} ", status, op.IsComplete));

			Logster.Log("Achievements", this + " CALLBACK " + status + " " + op.IsComplete);

		}

        protected override void Initialized()
        {
        }
    }
}
