/*
 * Component on a pooled lawyer character that holds its numeric id and, in Awake, caches the
 * Schedule, GoalSelector and SwarmItem components on the same object. Saving and loading go
 * through one CharacterSerializer shared by all lawyers. Id and IntId read and write the same
 * field.
 */
using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    public class Lawyer : AcademiaComponent, IRecyclable, IntIdentifiable
    {
        /// <summary>
        /// One serializer for the Lawyer type, shared by every instance.
        /// </summary>
        private static readonly CharacterSerializer SERIALIZER = new CharacterSerializer(typeof(Lawyer));

        private int id;

        private Schedule schedule;
        private GoalSelector goalSelector;
        private SwarmItem swarm;

        private void Awake()
        {
            schedule = gameObject.GetRequiredComponent<Schedule>();
            goalSelector = gameObject.GetRequiredComponent<GoalSelector>();
            swarm = gameObject.GetRequiredComponent<SwarmItem>();
        }

        public override void ResetStates()
        {
            base.ResetStates();
            // -1 marks an id that has not been assigned yet. LawyerManager assigns a new id on
            // hire or restores one from saved data.
            id = -1;
        }

        public void Recycle()
        {
            // Recycling is handed to the SwarmItem cached in Awake.
            swarm.Recycle();
        }

        /// <summary>
        /// The persisted default of -1 matches the value set in ResetStates.
        /// </summary>
        [Persist(-1)]
        public int Id
        {
            get => id;
            set => id = value;
        }

        public int IntId
        {
            get => id;
            set => id = value;
        }

        public Schedule Schedule => schedule;

        public override void Serialize(XmlWriter writer)
        {
            SERIALIZER.Serialize(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            SERIALIZER.Deserialize(node, this);
        }
    }
}
