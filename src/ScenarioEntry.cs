/*
 * List-row UI for one scenario, with a translated name label, a row of pooled difficulty
 * indicators and a toggle that broadcasts the selection. Init must run before the other methods,
 * because it stores the prefab pool and scenario data they rely on. Init also builds one indicator
 * per difficulty level, choosing the CompletedCheck or DifficultyStar prefab by completion state.
 * Each rebuild of the indicators recycles the previous ones first. The row itself returns to its
 * pool through its SwarmItem.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ScenarioEntry : AcademiaComponent
    {
        [SerializeField] private Text nameLabel;
        [SerializeField] private RectTransform difficultyStarsParent;

        [SerializeField] private Toggle toggle;

        private SwarmItem swarm;
        private PrefabManager pool;

        private ScenarioData data;

        private const string COMPLETED_INDICATOR_PREFAB = "CompletedCheck";
        private const string INCOMPLETE_INDICATOR_PREFAB = "DifficultyStar";

        private void Awake()
        {
            Assertion.AssertNotNull(nameLabel);
            Assertion.AssertNotNull(difficultyStarsParent);
            Assertion.AssertNotNull(toggle);

            // Cached once so Recycle can return this row to its pool.
            swarm = this.GetRequiredComponent<SwarmItem>();
        }

        public void Init(PrefabManager pool, ScenarioData data, ToggleGroup group, bool completed)
        {
            this.pool = pool;
            this.data = data;

            UpdateLabel();

            // Value is read directly, so data.Difficulty must be 1, 2 or 3 for the conversion to
            // yield a difficulty.
            ScenarioDifficulty difficulty = ScenarioDifficulty.ConvertFromValue(data.Difficulty).Value;
            string prefabName = completed ? COMPLETED_INDICATOR_PREFAB : INCOMPLETE_INDICATOR_PREFAB;
            GenerateDifficultyIndicators(difficulty, prefabName);

            toggle.group = group;
        }

        public void UpdateLabel()
        {
            // The translation key is "Scenario/" followed by the scenario id; the method is public
            // so the label can be refreshed after Init.
            nameLabel.text = LocalizationCenter.GetTranslation("Scenario/" + data.Id);
        }

        private void GenerateDifficultyIndicators(ScenarioDifficulty difficulty, string prefabName)
        {
            ClearDifficultyIndicators();
            // One indicator per difficulty level: HARD, with value 3, produces three.
            for (var i = 0; i < difficulty.value; i++)
            {
                var starObj = pool.Request(prefabName);
                var starTransform = starObj.transform;
                // SetParent keeps world scale by default, so the local scale is reset to one
                // afterwards.
                starTransform.SetParent(difficultyStarsParent);
                starTransform.localScale = VectorUtils.ONE;

                var star = starObj.GetRequiredComponent<SwarmItem>();
                difficultyIndicators.Add(star);
            }
        }

        /// <summary>
        /// The initial capacity of 3 matches the largest difficulty value.
        /// </summary>
        readonly SimpleList<SwarmItem> difficultyIndicators = new SimpleList<SwarmItem>(3);

        private void ClearDifficultyIndicators()
        {
            for (var i = 0; i < difficultyIndicators.Count; i++)
            {
                // Each indicator is returned to its pool before the list is emptied, so a rebuild
                // does not leave old indicators behind.
                difficultyIndicators[i].Recycle();
            }

            difficultyIndicators.Clear();
        }

        public void ShowAsCompleted()
        {
            // Rebuilds the whole indicator row with the completed prefab instead of changing
            // indicators in place.
            ScenarioDifficulty difficulty = ScenarioDifficulty.ConvertFromValue(data.Difficulty).Value;
            GenerateDifficultyIndicators(difficulty, COMPLETED_INDICATOR_PREFAB);
        }

        public void ShowAsIncomplete()
        {
            ScenarioDifficulty difficulty = ScenarioDifficulty.ConvertFromValue(data.Difficulty).Value;
            GenerateDifficultyIndicators(difficulty, INCOMPLETE_INDICATOR_PREFAB);
        }

        public void Recycle()
        {
            swarm.Recycle();
        }

        public void Select()
        {
            // With a toggle group assigned, turning this toggle on also turns off the others in
            // the group.
            toggle.isOn = true;
        }

        public bool ToggleValue
        {
            set
            {
                // Only a true value dispatches SELECT_SCENARIO; setting false does nothing.
                if (value)
                {
                    var signal = GameSignals.SELECT_SCENARIO;
                    // The signal object is shared, so old parameters are cleared before this row's
                    // data is attached under the key "ScenarioData".
                    signal.ClearParameters();
                    signal.AddParameter("ScenarioData", data);
                    signal.Dispatch();
                }
            }
        }
    }
}
