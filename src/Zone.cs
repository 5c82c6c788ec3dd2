using System.Collections.Generic;
using Common;
using Common.Math;

namespace Game
{
    /// <summary>
    /// A rectangle of tiles set aside for one kind of room, with the objects that stand in it and
    /// the parts that make it what it is (an office zone's Office). It can be used once every
    /// object its static data requires stands in it.
    /// </summary>
    public class Zone
    {
        private readonly List<IntVector2> positions = new List<IntVector2>();
        private readonly Dictionary<string, List<ObjectData>> objects = new Dictionary<string, List<ObjectData>>();
        private readonly List<object> components = new List<object>();

        public Zone(int id, ZoneStaticData staticData)
        {
            Id = id;
            StaticData = staticData;
        }

        public int Id { get; }

        public string Type => StaticData.Id;

        public ZoneStaticData StaticData { get; }

        public IReadOnlyList<IntVector2> Positions => positions;

        /// <summary>
        /// The smallest box that holds every tile of the zone.
        /// </summary>
        public IntAabb2 BoundingBox { get; } = new IntAabb2();

        /// <summary>
        /// The tile in the middle of the bounding box; it may lie outside a zone that is not a
        /// rectangle.
        /// </summary>
        public IntVector2 Center => new IntVector2((BoundingBox.Min.x + BoundingBox.Max.x) / 2, (BoundingBox.Min.y + BoundingBox.Max.y) / 2);

        /// <summary>
        /// Only the staff use it (a staff cafeteria or toilet), as its tool made it.
        /// </summary>
        public bool StaffOnly { get; set; }

        /// <summary>
        /// Who may use it (a toilet's gender), by the gender's index; anyone until it is set.
        /// </summary>
        public int GenderIndex { get; set; } = Gender.ANY.Index;

        public Gender Gender => GenderIndex == Gender.MALE.Index ? Gender.MALE : GenderIndex == Gender.FEMALE.Index ? Gender.FEMALE : Gender.ANY;

        public bool RequirementsCompleted { get; private set; }

        public bool IsUsable => RequirementsCompleted;

        /// <summary>
        /// The name the player gives the zone in its details panel; none until then.
        /// </summary>
        public string Name { get; set; }

        public int GetObjectCount(string objectName)
        {
            return objects.TryGetValue(objectName, out List<ObjectData> list) ? list.Count : 0;
        }

        /// <summary>
        /// The zone's objects of that kind; null when it has none.
        /// </summary>
        public IReadOnlyList<ObjectData> GetObjects(string objectName)
        {
            return objects.TryGetValue(objectName, out List<ObjectData> list) ? list : null;
        }

        /// <summary>
        /// The zone's objects of that kind, or nothing when it has none.
        /// </summary>
        public Maybe<IReadOnlyList<ObjectData>> GetObjectsSafely(string objectName)
        {
            return objects.TryGetValue(objectName, out List<ObjectData> list) ? new Maybe<IReadOnlyList<ObjectData>>(list) : Maybe<IReadOnlyList<ObjectData>>.Nothing;
        }

        public void AddPosition(IntVector2 position)
        {
            positions.Add(position);
            BoundingBox.AddToContain(position);
        }

        /// <summary>
        /// One of the zone's tiles, picked at random; the zone must have tiles.
        /// </summary>
        public IntVector2 GetRandomPosition()
        {
            Assertion.Assert(positions.Count > 0, "The zone has no tiles");
            return positions[UnityEngine.Random.Range(0, positions.Count)];
        }

        public bool Contains(IntVector2 position)
        {
            return positions.Contains(position);
        }

        public void AddObject(ObjectData objectData)
        {
            string name = objectData.TileData.Id;
            if (!objects.TryGetValue(name, out List<ObjectData> list))
            {
                list = new List<ObjectData>();
                objects[name] = list;
            }
            list.Add(objectData);
        }

        public void RemoveObject(ObjectData objectData)
        {
            if (objects.TryGetValue(objectData.TileData.Id, out List<ObjectData> list))
            {
                list.Remove(objectData);
            }
        }

        /// <summary>
        /// Gives the zone the part that makes it what it is, such as the Office of an office zone.
        /// </summary>
        public void AddComponent(object component)
        {
            components.Add(component);
        }

        public void RemoveComponent(object component)
        {
            components.Remove(component);
        }

        /// <summary>
        /// Null when the zone has no part of that type.
        /// </summary>
        public T GetComponent<T>() where T : class
        {
            foreach (object component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The zone's part of that type; none when it has no such part.
        /// </summary>
        public Option<T> GetComponentAsOption<T>() where T : class
        {
            return Option<T>.AsOption(GetComponent<T>());
        }

        public void CheckRequirements()
        {
            RequirementsCompleted = true;
            for (int i = 0; i < StaticData.RequirementsCount; i++)
            {
                ZoneObjectRequirement requirement = StaticData.GetRequirementAt(i);
                if (GetObjectCount(requirement.ObjectName) < requirement.Count)
                {
                    RequirementsCompleted = false;
                }
            }
        }
    }
}
