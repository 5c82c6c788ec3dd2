/*
 * Tracks whether each scenario has been completed, storing the whole object as JSON in
 * PlayerPrefs. Load restores the list, and completion changes go through Resolve, which finds the
 * scenario's record or appends one, then save at once. Marking a scenario complete also counts all
 * completed records and dispatches that count as an achievement requirement. ScenarioResearchData
 * is a separate serializable record holding an id and two flags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class ScenarioPlayerDataHandler
    {
        private const string PLAYER_PREFS_ID = "Academia.ScenarioPlayerDataHandler";

        [SerializeField]
        private List<ScenarioPlayerData> list = new List<ScenarioPlayerData>();

        /// <summary>
        /// With no saved key this returns early and leaves the list untouched; otherwise
        /// JsonUtility writes the saved fields over this instance in place.
        /// </summary>
        public void Load()
        {
            if (!PlayerPrefs.HasKey(PLAYER_PREFS_ID))
            {
                return;
            }

            var json = PlayerPrefs.GetString(PLAYER_PREFS_ID);
            JsonUtility.FromJsonOverwrite(json, this);
        }

        /// <summary>
        /// Saving comes before the achievement check, so the stored state already includes this
        /// scenario when the count is dispatched.
        /// </summary>
        public void MarkCompleted(int scenarioId)
        {
            Resolve(scenarioId).Completed = true;
            Save();
            CheckAchievements();

        }

        /// <summary>
        /// An unseen scenario gets a new record stored as incomplete, and no achievement check
        /// follows.
        /// </summary>
        public void MarkIncomplete(int scenarioId)
        {
            Resolve(scenarioId).Completed = false;
            Save();
        }

        /// <summary>
        /// Counts every completed record: e.g. three records with two completed dispatch a count of
        /// 2.
        /// </summary>
        public void CheckAchievements()
        {
            var count = 0;
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].Completed)
                {
                    count++;
                }
            }

            var achievementParams = new AchievementRequirementParams("CompletedScenarios");
            achievementParams.AddIntParameter("CompletedScenarioCount", count);
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(achievementParams);
        }

        private void Save()
        {
            var json = JsonUtility.ToJson(this);
            PlayerPrefs.SetString(PLAYER_PREFS_ID, json);
        }

        /// <summary>
        /// Lookup only. An unknown scenario reports false and gets no record, unlike Resolve.
        /// </summary>
        public bool IsCompleted(int scenarioId)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].ScenarioId == scenarioId)
                {
                    return list[i].Completed;
                }
            }
            return false;
        }

        /// <summary>
        /// The first matching record wins. On a miss, a new record is appended, and it stays only
        /// in memory until the caller saves.
        /// </summary>
        private ScenarioPlayerData Resolve(int scenarioId)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].ScenarioId == scenarioId)
                {
                    return list[i];
                }
            }

            var data = new ScenarioPlayerData(scenarioId);
            list.Add(data);
            return data;
        }
    }

    [System.Serializable]
    public class ScenarioResearchData
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private bool enabled;

        [SerializeField]
        private bool researchCompleted;

        /// <summary>
        /// A new record starts enabled, with research marked completed.
        /// </summary>
        public ScenarioResearchData(string id)
        {
            this.id = id;
            enabled = true;
            researchCompleted = true;
        }

        public string Id => id;

        public bool Enabled { get => enabled; set => enabled = value; }
        public bool ResearchCompleted { get => researchCompleted; set => researchCompleted = value; }
    }
}
