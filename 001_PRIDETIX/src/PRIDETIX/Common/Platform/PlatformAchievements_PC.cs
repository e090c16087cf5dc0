/*
 * Steam-backed achievement store. Its constructor hooks scene loading so that each load of the
 * scene named "Master" runs Initialize, which waits until Steam reports ready; the Initialized
 * hook then registers a handler for Steam's user-stats callback. Load asks Steam for stats, the
 * handler matches them against the local achievement database and raises loadedEvent, and
 * UpdateAchievement writes changes back to Steam.
 */
using System.Collections.Generic;
using PRIDETIX.Common.Utility;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PRIDETIX.Common.Platform
{
	public class PlatformAchievements_PC : PlatformAchievements
	{
		protected Callback<UserStatsReceived_t> _userStatsRecieved;

		public PlatformAchievements_PC()
		{
			SceneManager.sceneLoaded += delegate(Scene s, LoadSceneMode l)
			{
				if (s.name == "Master") Initialize();
			};

		}
		public override void Initialize()
		{
			// Set before base.Initialize so the wait routine polls Steam readiness instead of the
			// default always-false predicate.
			_initPredicate = () => SteamManager.Initialized;
			base.Initialize();
		}

		protected override void Initialized()
		{
			_userStatsRecieved = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		}

		protected override void Load()
		{
			if (SteamManager.Initialized)
			{
				// Only sends the request; the results come back later through OnUserStatsReceived.
				SteamUserStats.RequestCurrentStats();
			}
		}

		void OnUserStatsReceived(UserStatsReceived_t callback)
		{
			if (SteamManager.Initialized)
			{
				var playerAcheievements = new List<Achievement>();
				var numValues = SteamUserStats.GetNumAchievements();
				// Walks the local database rather than Steam's list, and adds an entry only when
				// GetAchievement succeeds for its id, so ids Steam does not know are dropped.
				for (var i = 0; i < AchievementDatabase.instance.databaseEntries.Count; i++)
				{
					var ach = new Achievement(AchievementDatabase.FindAchievementByID(AchievementDatabase.instance.databaseEntries[i].id));
					var unlocked = false;


					if (SteamUserStats.GetAchievement(ach.achievementData.id.ToString(), out unlocked))
					{
						if (!unlocked)
						{
							// A locked achievement takes progress from its linked stat, so a stat
							// read as 7 passes 7 to LoadCurrentValue; with no statId or a failed
							// read, no value is loaded.
							var progress = 0;

							if (!string.IsNullOrEmpty(ach.achievementData.statId))
							{
								var success = SteamUserStats.GetStat(ach.achievementData.statId, out progress);
								if (success) ach.LoadCurrentValue(progress);
							}
						}
						else
						{
							ach.LoadValue(100);
						}
						playerAcheievements.Add(ach);
					}
				}

				loadedEvent?.Invoke(playerAcheievements);
			}
		}

		public override void UpdateAchievement(Achievement achievement)
		{
			if (SteamManager.Initialized)
			{
				base.UpdateAchievement(achievement);
				if (achievement.complete)
				{
					SteamUserStats.SetAchievement(achievement.achievementData.id);
				}
				else
				{
					SteamUserStats.IndicateAchievementProgress(achievement.achievementData.id, (uint) achievement.currentValue, (uint) achievement.achievementData.requiredValue);
					SteamUserStats.SetStat(achievement.achievementData.statId, achievement.currentValue);
				}

				// SetAchievement and SetStat change only the local copy; StoreStats sends the
				// changes to Steam.
				SteamUserStats.StoreStats();
			}
		}
	}
}
