/*
 * Loads achievement definitions from an XML file in the streaming assets on Awake, seeds each
 * one's progress from PlayerPrefs, then listens on three game signals until destroyed. A
 * requirement update advances each matching, unfinished achievement, either by one or to the
 * larger of its stored progress and a named int value, and skips any whose named string value does
 * not match. Every progress change goes through SetProgress, which writes PlayerPrefs and
 * dispatches the Steam signal only on the step that crosses the target. Console commands print,
 * reset, delete, set or complete achievements by id.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's achievements, read from BaseGame/Data/Achievements.xml in the streaming assets.
    /// Each counts the progress of its requirement from UPDATE_ACHIEVEMENT_REQUIREMENT: by one a
    /// dispatch, or the value of the sender's int parameter that it names; a string parameter it
    /// names must hold its value. One that reaches its target is earned and unlocked on Steam. The
    /// progress is kept in PlayerPrefs. The scene sets whether they can be earned; the tutorial
    /// turns them off while it runs.
    /// </summary>
    public class AchievementsHandler : AcademiaComponent
    {
        public const string FILE = "BaseGame/Data/Achievements.xml";
        /// <summary>
        /// Each achievement's progress is stored under this prefix plus its id, so an achievement
        /// with id Foo is kept as Achievement.Foo.
        /// </summary>
        private const string PREFS_KEY = "Achievement.";

        /// <summary>
        /// Set in the scene; when false, requirement updates are ignored, though console commands
        /// still run.
        /// </summary>
        [SerializeField]
        private bool achievementsEnabled;

        private readonly List<Achievement> achievements = new List<Achievement>();
        /// <summary>
        /// Toggled by SET_ALLOW_ACHIEVEMENTS and starts true; both this and achievementsEnabled
        /// must be true for requirement updates to count.
        /// </summary>
        private bool allowed = true;

        public bool IsAchievementsEnabled => achievementsEnabled;

        private void Awake()
        {
            var document = new XmlDocument();
            // If the file is missing or malformed, this throws and the listeners below are never
            // added.
            document.Load(Path.Combine(Application.streamingAssetsPath, FILE));
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Achievement"))
            {
                // GetAttribute returns an empty string for an absent attribute, which is why later
                // checks test Length > 0; a missing or non-numeric target makes int.Parse throw.
                var achievement = new Achievement
                {
                    id = element.GetAttribute("id"),
                    requirementId = element.GetAttribute("requirement"),
                    target = int.Parse(element.GetAttribute("target")),
                    intParameter = element.GetAttribute("intParameter"),
                    stringParameter = element.GetAttribute("stringParameter"),
                    stringValue = element.GetAttribute("stringValue"),
                };
                achievement.progress = PlayerPrefs.GetInt(PREFS_KEY + achievement.id);
                achievements.Add(achievement);
            }

            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.AddListener(UpdateRequirement);
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.AddListener(ProcessCommand);
            GameSignals.SET_ALLOW_ACHIEVEMENTS.AddListener(SetAllowed);
        }

        private void OnDestroy()
        {
            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.RemoveListener(UpdateRequirement);
            GameSignals.ACHIEVEMENT_CONSOLE_COMMAND.RemoveListener(ProcessCommand);
            GameSignals.SET_ALLOW_ACHIEVEMENTS.RemoveListener(SetAllowed);
        }

        private void SetAllowed(bool allowed)
        {
            this.allowed = allowed;
        }

        private void UpdateRequirement(AchievementRequirementParams requirement)
        {
            if (!achievementsEnabled || !allowed)
            {
                return;
            }

            foreach (Achievement achievement in achievements)
            {
                if (achievement.requirementId != requirement.RequirementId || achievement.IsDone)
                {
                    continue;
                }
                // When a string filter is named, the event must carry that key with exactly the
                // stored value; a missing key yields null, and the achievement is skipped.
                if (achievement.stringParameter.Length > 0 && requirement.GetStringParameter(achievement.stringParameter) != achievement.stringValue)
                {
                    continue;
                }
                // With an int parameter, progress is a high-water mark: stored 3 and event value 5
                // gives 5, while event value 2 keeps 3. Without one, each matching event adds one,
                // so a target of 10 needs ten events.
                int progress = achievement.intParameter.Length > 0
                    ? Mathf.Max(achievement.progress, requirement.GetIntParameter(achievement.intParameter))
                    : achievement.progress + 1;
                SetProgress(achievement, progress);
            }
        }

        /// <summary>Keeps the progress; an achievement that reaches its target is unlocked on Steam.</summary>
        private static void SetProgress(Achievement achievement, int progress)
        {
            // Reading IsDone before the write makes the unlock fire only on the crossing: going
            // from 9 to 10 with a target of 10 dispatches once, and a later move from 10 to 11
            // does not.
            bool wasDone = achievement.IsDone;
            achievement.progress = progress;
            PlayerPrefs.SetInt(PREFS_KEY + achievement.id, progress);
            if (!wasDone && achievement.IsDone)
            {
                Debug.Log("Achievement earned: " + achievement.id);
                GameSignals.STEAM_ACHIEVEMENT_SIGNAL.Dispatch(new AchievementConsoleParameter(achievement.id, 1));
            }
        }

        private void ProcessCommand(AchievementConsoleParameter parameter)
        {
            switch (parameter.Command)
            {
                case "PrintAllAchievements":
                    foreach (Achievement achievement in achievements)
                    {
                        Print(achievement);
                    }
                    break;
                case "PrintAchievementProgress":
                    Find(parameter.AchievementIdToChange, Print);
                    break;
                case "ResetAchievements":
                    foreach (Achievement achievement in achievements)
                    {
                        SetProgress(achievement, 0);
                    }
                    break;
                // Unlike ResetAchievements, this removes the stored keys and skips SetProgress, so
                // nothing is written back until progress changes again.
                case "DeleteAchievements":
                    foreach (Achievement achievement in achievements)
                    {
                        PlayerPrefs.DeleteKey(PREFS_KEY + achievement.id);
                        achievement.progress = 0;
                    }
                    break;
                case "SetAchievement":
                    Find(parameter.AchievementIdToChange, achievement => SetProgress(achievement, parameter.NewProgressValue));
                    break;
                case "IsAchievementDone":
                    // Only logs the Steam query's answer; local progress is not consulted.
                    Debug.Log(parameter.AchievementIdToChange + " done: " + GameQueries.IS_ACHIEVEMENT_UNLOCKED_ON_STEAM.Execute(parameter.AchievementIdToChange));
                    break;
                case "PrintFinishedAchievementsCount":
                    Debug.Log("Finished achievements: " + achievements.FindAll(achievement => achievement.IsDone).Count);
                    break;
                case "ResetSingleAchievement":
                    Find(parameter.AchievementIdToChange, achievement => SetProgress(achievement, 0));
                    break;
                case "CompleteAllAchievements":
                    // Those done before are unlocked on Steam too, in case Steam lost them.
                    foreach (Achievement achievement in achievements)
                    {
                        // Mathf.Max keeps progress that is already above the target instead of
                        // lowering it to the target.
                        SetProgress(achievement, Mathf.Max(achievement.progress, achievement.target));
                        GameSignals.STEAM_ACHIEVEMENT_SIGNAL.Dispatch(new AchievementConsoleParameter(achievement.id, 1));
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs the action on the first achievement with a matching id, or logs and does nothing
        /// when none matches.
        /// </summary>
        private void Find(string id, System.Action<Achievement> action)
        {
            Achievement achievement = achievements.Find(candidate => candidate.id == id);
            if (achievement == null)
            {
                Debug.Log("No achievement " + id);
                return;
            }
            action(achievement);
        }

        private static void Print(Achievement achievement)
        {
            Debug.Log(achievement.id + ": " + achievement.progress + "/" + achievement.target + (achievement.IsDone ? " (done)" : string.Empty));
        }

        private class Achievement
        {
            public string id;
            public string requirementId;
            public int target;
            public string intParameter;
            public string stringParameter;
            public string stringValue;
            public int progress;

            /// <summary>
            /// A target of 0 or less counts as done from the start, so such an achievement never
            /// receives requirement updates.
            /// </summary>
            public bool IsDone => progress >= target;
        }
    }
}
