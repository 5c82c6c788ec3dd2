using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a kind of zone needs, read from BaseGame/Data/Zones.xml: the objects that must stand in
    /// it before it can be used, and the colour it is drawn in.
    /// </summary>
    public class ZoneStaticData
    {
        private readonly List<ZoneObjectRequirement> requirements = new List<ZoneObjectRequirement>();

        public ZoneStaticData(string id, Color color)
        {
            Id = id;
            Color = color;
        }

        public string Id { get; }

        public Color Color { get; }

        public int RequirementsCount => requirements.Count;

        public ZoneObjectRequirement GetRequirementAt(int index)
        {
            return requirements[index];
        }

        public void AddRequirement(ZoneObjectRequirement requirement)
        {
            requirements.Add(requirement);
        }
    }

    public class ZoneObjectRequirement
    {
        public ZoneObjectRequirement(string objectName, int count)
        {
            ObjectName = objectName;
            Count = count;
        }

        public string ObjectName { get; }

        public int Count { get; }
    }
}
