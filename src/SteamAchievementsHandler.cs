/*
 * Mirrors in-game achievement changes to Steam and answers queries about whether an achievement is
 * unlocked there. It destroys its own object when Steam is disabled, achievements are off, or
 * Steam isn't initialized.
 */
namespace Game {
	using System;
	using UnityEngine;
	using Common;
	using Steamworks;

	public class SteamAchievementsHandler : AcademiaComponent
	{
		private static readonly BoolGameVariable STEAM_ENABLED = new BoolGameVariable("SteamEnabled");

		[SerializeField]
		private AchievementsHandler achievementsHandler;

		private bool isUnlocked;

		void Awake() {
			if(!STEAM_ENABLED.Value || !achievementsHandler.IsAchievementsEnabled)
				Destroy(gameObject);

			if(!SteamManager.Initialized)
				Destroy(gameObject);

			GameSignals.STEAM_ACHIEVEMENT_SIGNAL.AddListener(ProcessAchievement);
			GameQueries.IS_ACHIEVEMENT_UNLOCKED_ON_STEAM.RegisterProvider(IsAchievementUnlocked);
		}

		void OnDestroy() {
			GameSignals.STEAM_ACHIEVEMENT_SIGNAL.RemoveListener(ProcessAchievement);
		}

		private void ProcessAchievement(AchievementConsoleParameter parameter) {
			// A progress value of 0 clears an unlocked achievement, 1 unlocks it, and any other
			// value is ignored. Every change is followed by StoreStats.
			switch(parameter.NewProgressValue) {
				case 0:
					if(IsAchievementUnlocked(parameter.AchievementIdToChange)) {
						SteamUserStats.ClearAchievement(parameter.AchievementIdToChange);
						SteamUserStats.StoreStats();
					}
					break;
				case 1:
					DoUnlockSteamAchievement(parameter.AchievementIdToChange);
					break;
			}
		}

		private void DoUnlockSteamAchievement(string id) {
			// Already unlocked achievements are skipped, so no redundant store is made.
			if (IsAchievementUnlocked(id)) return;

			SteamUserStats.SetAchievement(id);
			SteamUserStats.StoreStats();
		}

		public bool IsAchievementUnlocked(string id) {
			TestSteamAchievement(id);
			return isUnlocked;
		}

		public void TestSteamAchievement(string id) {
			try {
				// The result lands in the shared isUnlocked field, which IsAchievementUnlocked
				// then returns.
				SteamUserStats.GetAchievement(id, out isUnlocked);
			} catch (InvalidOperationException e) {
				Debug.Log("\"" + id + "\" NOT FOUND! Connection to Steam may have failed.\n" + e.Message + "\n" + e.StackTrace);
			}	
		}
	}
}
