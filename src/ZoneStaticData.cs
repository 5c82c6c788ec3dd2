using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// What a kind of zone needs, read from BaseGame/Data/Zones.xml: the objects that must stand in
    /// it before it can be used.
    /// </summary>
    public class ZoneStaticData
    {
        private readonly List<ZoneObjectRequirement> requirements = new List<ZoneObjectRequirement>();

        public ZoneStaticData(string id)
        {
            Id = id;
        }

        public string Id { get; }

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
