using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GoapBrain
{
    /// <summary>
    /// Finds the shortest sequence of a domain's actions that makes a goal condition true. It
    /// searches back from the goal, breadth first (the fewest actions): the conditions still needed start as the goal;
    /// an action may be taken when one of its effects gives a needed condition and none undoes
    /// one, and then its preconditions are needed instead of what it gives. The search ends when
    /// all that is needed already holds in the world. The needs are checked in their order (a
    /// goal, then the preconditions as the domain lists them) and the check stops at the first
    /// that does not hold, so a condition is only resolved once those before it hold.
    /// </summary>
    internal static class GoapPlanner
    {
        /// <summary>
        /// The most states looked at before the goal is taken as out of reach.
        /// </summary>
        private const int MAX_NODES = 1000;

        /// <summary>
        /// A state of the search: what is needed, and the action taken back from the goal to get here.
        /// </summary>
        private sealed class Node
        {
            public List<KeyValuePair<int, bool>> needs;
            public Node parent;
            public GoapAction action;
            public int steps;
        }

        /// <summary>
        /// The actions in the order they are to run; empty when the goal already holds, null when
        /// no sequence of actions reaches it.
        /// </summary>
        public static List<GoapAction> Plan(GoapDomain domain, ConditionId goal, Func<ConditionId, bool> world)
        {
            var start = new Node { needs = new List<KeyValuePair<int, bool>> { new KeyValuePair<int, bool>(goal.Value, true) } };
            // Nodes of the same length are looked at in the order they were found.
            var open = new PriorityQueue<Node, (int, int)>();
            var closed = new HashSet<string>();
            int found = 0;
            open.Enqueue(start, (0, found++));
            while (open.Count > 0 && closed.Count < MAX_NODES)
            {
                Node node = open.Dequeue();
                if (!closed.Add(Key(node.needs)))
                {
                    continue;
                }
                if (AllHold(node.needs, world))
                {
                    return Path(node);
                }
                foreach (GoapAction action in domain.Actions)
                {
                    List<KeyValuePair<int, bool>> needs = Regress(node.needs, action);
                    if (needs != null)
                    {
                        var next = new Node { needs = needs, parent = node, action = action, steps = node.steps + 1 };
                        open.Enqueue(next, (next.steps, found++));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// What is needed before the action so that the needs hold after it; null when the action
        /// gives nothing needed, undoes a need, or needs the opposite of what is needed.
        /// </summary>
        private static List<KeyValuePair<int, bool>> Regress(List<KeyValuePair<int, bool>> needs, GoapAction action)
        {
            bool gives = false;
            foreach (KeyValuePair<ConditionId, bool> effect in action.Effects)
            {
                int index = IndexOf(needs, effect.Key.Value);
                if (index >= 0)
                {
                    if (needs[index].Value != effect.Value)
                    {
                        return null;
                    }
                    gives = true;
                }
            }
            if (!gives)
            {
                return null;
            }

            var result = new List<KeyValuePair<int, bool>>(needs);
            foreach (KeyValuePair<ConditionId, bool> effect in action.Effects)
            {
                int index = IndexOf(result, effect.Key.Value);
                if (index >= 0)
                {
                    result.RemoveAt(index);
                }
            }
            foreach (KeyValuePair<ConditionId, bool> precondition in action.Preconditions)
            {
                int index = IndexOf(result, precondition.Key.Value);
                if (index < 0)
                {
                    result.Add(new KeyValuePair<int, bool>(precondition.Key.Value, precondition.Value));
                }
                else if (result[index].Value != precondition.Value)
                {
                    return null;
                }
            }
            return result;
        }

        private static int IndexOf(List<KeyValuePair<int, bool>> needs, int condition)
        {
            for (int i = 0; i < needs.Count; i++)
            {
                if (needs[i].Key == condition)
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool AllHold(List<KeyValuePair<int, bool>> needs, Func<ConditionId, bool> world)
        {
            foreach (KeyValuePair<int, bool> need in needs)
            {
                if (world(new ConditionId(need.Key)) != need.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The same needs in any order make the same state.
        /// </summary>
        private static string Key(List<KeyValuePair<int, bool>> needs)
        {
            var key = new StringBuilder();
            foreach (KeyValuePair<int, bool> need in needs.OrderBy(need => need.Key))
            {
                key.Append(need.Key).Append(need.Value ? '+' : '-');
            }
            return key.ToString();
        }

        /// <summary>
        /// The node found was reached from the goal back, so its actions, from it to the goal, are
        /// in the order they run.
        /// </summary>
        private static List<GoapAction> Path(Node node)
        {
            var actions = new List<GoapAction>();
            for (Node current = node; current.action != null; current = current.parent)
            {
                actions.Add(current.action);
            }
            return actions;
        }
    }
}
