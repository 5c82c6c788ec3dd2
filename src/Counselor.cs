using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// A counselor: office staff who holds counselling sessions with the delinquents of the
    /// counselling group in its office, one student at a time (the patient, NO_PATIENT when none).
    /// </summary>
    public class Counselor : AcademiaComponent, IRecyclable, IntIdentifiable
    {
        public const int NO_PATIENT = -1;

        private static readonly CharacterSerializer SERIALIZER = new CharacterSerializer(typeof(Counselor));

        private Character character;
        private OfficeOccupant officeOccupant;
        private Schedule schedule;
        private SwarmItem swarm;

        private void Awake()
        {
            character = GetRequiredComponent<Character>();
            officeOccupant = GetRequiredComponent<OfficeOccupant>();
            schedule = GetRequiredComponent<Schedule>();
            swarm = GetRequiredComponent<SwarmItem>();
        }

        public override void ResetStates()
        {
            Id = -1;
            PatientStudentId = NO_PATIENT;
        }

        [Persist(-1)]
        public int Id { get; set; } = -1;

        public int IntId
        {
            get => Id;
            set => Id = value;
        }

        /// <summary>
        /// The student in session with it.
        /// </summary>
        [Persist(NO_PATIENT)]
        public int PatientStudentId { get; set; } = NO_PATIENT;

        /// <summary>
        /// Its office zone's id (OfficeOccupant.NO_OFFICE for none), kept with the save: a loaded
        /// counselor takes that office back, as the zones are loaded before it.
        /// </summary>
        [Persist(OfficeOccupant.NO_OFFICE)]
        public int OfficeZoneId
        {
            get => officeOccupant.OfficeZoneId;
            set
            {
                Zone office = ZoneUtils.GetZoneWithId(ZoneType.OFFICE.Id, value);
                if (office != null)
                {
                    officeOccupant.TakeOffice(office);
                }
            }
        }

        public Character Character => character;

        public OfficeOccupant OfficeOccupant => officeOccupant;

        public Schedule Schedule => schedule;

        public bool HasOfficeZone => officeOccupant.HasOffice;

        /// <summary>
        /// Whether its schedule has it at work now.
        /// </summary>
        public bool IsWorking => schedule.ResolveCurrentSchedule()?.SubjectId == "Work";

        public void Recycle()
        {
            swarm.Recycle();
        }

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
