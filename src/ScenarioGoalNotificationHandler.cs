using System.Collections.Generic;
using System.Xml;
using Common.Xml;

namespace Game
{
    public class ScenarioGoalNotificationHandler : IAcademiaSerializable
    {
        private const string GOAL_NOTIFICATION = "GoalNotification";
        private const string ENTRY = "Entry";
        private const string KEY = "Key";
        private const string VALUE = "Value";
        private readonly Dictionary<int, bool> completedNotificationMap = new Dictionary<int, bool>();
        private readonly INotificationFocusResolver openTodoFocusResolver = new DispatchSignalFocusResolver(GameSignals.OPEN_TODO_PANEL);
        public void Clear()
        {
            this.completedNotificationMap.Clear();
        }
        public void Reset(ScenarioInstance instance)
        {
            this.completedNotificationMap.Clear();
            for (int i = 0; i < instance.GoalCount; i++)
            {
                ScenarioGoal goal = instance.GetGoalAt(i);
                this.completedNotificationMap[goal.TodoId.GetHashCode()] = false;
            }
        }
        public void MarkGoalAsMet(string todoId)
        {
            int id = todoId.GetHashCode();
            bool completed;
            // An id absent from the map counts as a change, so an unknown goal still triggers the
            // notification and is then added. For example, after Reset a first call for a goal
            // posts and stores true, and a second call returns early.
            if (this.completedNotificationMap.TryGetValue(id, out completed))
            {
                if (completed)
                {
                    return;
                }
            }
            NotificationManager.AddNotification("Scenario/CompletedScenarioGoal", null, true, this.openTodoFocusResolver);
            this.completedNotificationMap[id] = true;
        }
        public void MarkGoalAsUnmet(string todoId)
        {
            int id = todoId.GetHashCode();
            bool completed;
            if (this.completedNotificationMap.TryGetValue(id, out completed))
            {
                if (!completed)
                {
                    return;
                }
            }
            // Only a flag stored as true, or an id not in the map, reaches this point, so an
            // unknown id also posts an incomplete notice.
            NotificationManager.AddNotification("Scenario/ScenarioGoalBecameIncomplete", null, false, this.openTodoFocusResolver);
            this.completedNotificationMap[id] = false;
        }
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(GOAL_NOTIFICATION);
            foreach (KeyValuePair<int, bool> entry in this.completedNotificationMap)
            {
                writer.WriteStartElement(ENTRY);
                writer.WriteAttributeString(KEY, entry.Key.ToString());
                writer.WriteAttributeString(VALUE, entry.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        public void Deserialize(SimpleXmlNode node)
        {
            // A missing element leaves the map as it is. Entries that are found are merged over
            // existing keys rather than replacing the map, and children other than Entry are
            // skipped.
            SimpleXmlNode node1 = node.FindFirstNodeInChildren(GOAL_NOTIFICATION);
            if (node1 == null)
            {
                return;
            }
            int count = node1.Children.Count;
            for (int i = 0; i < count; i++)
            {
                SimpleXmlNode child = node1.Children[i];
                if (!Common.StringExtensions.EqualsFast(ENTRY, child.TagName))
                {
                    continue;
                }
                int key = child.GetAttributeAsInt(KEY);
                bool value = child.GetAttributeAsBool(VALUE);
                this.completedNotificationMap[key] = value;
            }
        }
    }
}
