// Stand-in for the Unity Entities package: system groups, which update their systems in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    /// <summary>
    /// Updates its systems in order: first those placed with OrderFirst, then the rest, then those
    /// with OrderLast, each part sorted by [UpdateBefore] and [UpdateAfter] between systems of the
    /// same part, by type name where no attribute orders two systems. An exception in one system
    /// is logged and the others still update.
    /// </summary>
    public abstract class ComponentSystemGroup : ComponentSystem
    {
        private readonly List<ComponentSystemBase> systems = new List<ComponentSystemBase>();
        private bool sorted = true;

        public void AddSystemToUpdateList(ComponentSystemBase system)
        {
            if (!systems.Contains(system))
            {
                systems.Add(system);
                sorted = false;
            }
        }

        public void SortSystems()
        {
            var parts = systems.ToLookup(Placement);
            systems.Clear();
            systems.AddRange(SortPart(parts[-1]));
            systems.AddRange(SortPart(parts[0]));
            systems.AddRange(SortPart(parts[1]));
            sorted = true;
        }

        protected override void OnUpdate()
        {
            if (!sorted)
            {
                SortSystems();
            }
            foreach (ComponentSystemBase system in systems.ToArray())
            {
                try
                {
                    system.Update();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>-1 for OrderFirst, 1 for OrderLast, 0 otherwise.</summary>
        private int Placement(ComponentSystemBase system)
        {
            foreach (UpdateInGroupAttribute attribute in system.GetType().GetCustomAttributes<UpdateInGroupAttribute>(true))
            {
                if (attribute.GroupType == GetType())
                {
                    return attribute.OrderFirst ? -1 : attribute.OrderLast ? 1 : 0;
                }
            }
            return 0;
        }

        private List<ComponentSystemBase> SortPart(IEnumerable<ComponentSystemBase> part)
        {
            List<ComponentSystemBase> pending = part.OrderBy(system => system.GetType().FullName, StringComparer.Ordinal).ToList();
            var predecessors = pending.ToDictionary(system => system, system => new HashSet<ComponentSystemBase>());
            foreach (ComponentSystemBase system in pending)
            {
                Type type = system.GetType();
                foreach (UpdateBeforeAttribute before in type.GetCustomAttributes<UpdateBeforeAttribute>(true))
                {
                    // A named system that is not in this part (another group, or the OrderFirst,
                    // middle or OrderLast part other than this one) is skipped silently in this
                    // stub, where Unity logs a warning that it ignores the attribute; the same
                    // holds for [UpdateAfter] below.
                    ComponentSystemBase later = pending.Find(other => other.GetType() == before.SystemType);
                    if (later != null)
                    {
                        predecessors[later].Add(system);
                    }
                }
                foreach (UpdateAfterAttribute after in type.GetCustomAttributes<UpdateAfterAttribute>(true))
                {
                    ComponentSystemBase earlier = pending.Find(other => other.GetType() == after.SystemType);
                    if (earlier != null)
                    {
                        predecessors[system].Add(earlier);
                    }
                }
            }

            var result = new List<ComponentSystemBase>();
            while (pending.Count > 0)
            {
                ComponentSystemBase next = pending.Find(system => predecessors[system].All(result.Contains));
                if (next == null)
                {
                    string cycle = string.Join(", ", pending.Select(system => system.GetType().Name));
                    throw new InvalidOperationException($"The systems of {GetType().Name} order each other in a circle: {cycle}");
                }
                pending.Remove(next);
                result.Add(next);
            }
            return result;
        }
    }

    public class InitializationSystemGroup : ComponentSystemGroup
    {
    }

    public class SimulationSystemGroup : ComponentSystemGroup
    {
    }

    public class PresentationSystemGroup : ComponentSystemGroup
    {
    }
}
