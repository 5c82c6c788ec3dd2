/*
 * Rebuilds the goals list panel. Each refresh recycles the previous rows, then requests one pooled
 * row per scenario goal in goal order and fills it with the sprite looked up by the goal's icon id
 * and the goal's selection text. Rows are kept in a list so the next refresh can return them.
 */
using Common;
using UnityEngine;

namespace Game
{
    public class ScenarioGoalsDisplayHandler : SignalHandlerAcademiaComponent
    {
        [UnityEngine.SerializeField]
        private global::PrefabManager objectPool;
        [UnityEngine.SerializeField]
        private UnityEngine.Transform entriesParent;
        [UnityEngine.SerializeField]
        private Common.SpriteDictionary iconDictionary;
        private readonly Common.SimpleList<ScenarioGoalItem> items = new Common.SimpleList<ScenarioGoalItem>();
        protected override void Awake()
        {
            base.Awake();
            Common.Assertion.AssertNotNull(this.objectPool, null);
            Common.Assertion.AssertNotNull(this.entriesParent, null);
            Common.Assertion.AssertNotNull(this.iconDictionary, null);
        }
        public void UpdateDisplay(ScenarioInstance scenario)
        {
            this.Clear();
            for (int i = 0; i < scenario.GoalCount; i++)
            {
                ScenarioGoal goal = scenario.GetGoalAt(i);
                GameObject instance = this.objectPool.Request("ScenarioGoalItem");
                instance.transform.SetParent(this.entriesParent);
                // SetParent keeps the world transform by default, which can leave a pooled row
                // scaled, so forcing local scale to one keeps each row at the parent's size.
                instance.transform.localScale = Common.VectorUtils.ONE;
                ScenarioGoalItem item = Common.GameObjectExtensions.GetRequiredComponent<ScenarioGoalItem>(instance);
                UnityEngine.Sprite iconSprite = this.iconDictionary.Get(goal.IconId);
                item.UpdateDisplay(iconSprite, goal.SelectionText);
                this.items.Add(item);
            }
        }
        private void Clear()
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                this.items[i].Recycle();
            }
            this.items.Clear();
        }
    }
}
