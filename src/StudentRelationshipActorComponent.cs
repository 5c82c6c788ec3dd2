using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A student's part in the school's relationships: its role, the other party (the one it has a
    /// crush on, or its partner; kept by id too, which survives a load), whether it will confess
    /// its crush, and whom it may have a crush on.
    /// </summary>
    public class StudentRelationshipActorComponent : AcademiaComponent
    {
        public const int NO_OTHER_PARTY = -1;

        private static readonly FloatGameVariable NEED_DANGER_LEVEL = new FloatGameVariable("NeedDangerLevel");
        private static readonly FloatGameVariable GAY_CHANCE = new FloatGameVariable("GayChance");

        private Student student;

        private void Awake()
        {
            student = GetRequiredComponent<Student>();
        }

        public override void ResetStates()
        {
            Role = StudentRelationshipRole.LOVESTRUCK;
            OtherParty = null;
            OtherPartyId = NO_OTHER_PARTY;
            WillConfess = false;
            SexualOrientation = Random.value < GAY_CHANCE.Value ? SexualOrientation.GAY : SexualOrientation.STRAIGHT;
        }

        public StudentRelationshipRole Role { get; private set; } = StudentRelationshipRole.LOVESTRUCK;

        public int OtherPartyId { get; private set; } = NO_OTHER_PARTY;

        public StudentRelationshipActorComponent OtherParty { get; private set; }

        public bool HasOtherParty => OtherParty != null;

        public bool WillConfess { get; set; }

        public SexualOrientation SexualOrientation { get; set; }

        public bool IsGay => SexualOrientation == SexualOrientation.GAY;

        public bool IsHeartBroken => Role == StudentRelationshipRole.HEART_BROKEN;

        public Student Student => student;

        public Schedule Schedule => student.Schedule;

        public Health Health => student.Health;

        /// <summary>
        /// Whether one of its needs is so unmet that it cannot think of love.
        /// </summary>
        public bool HasNeedInDangerLevel
        {
            get
            {
                for (int i = 0; i < student.Needs.Count; i++)
                {
                    if (student.Needs.GetNeedAt(i).Value <= NEED_DANGER_LEVEL.Value)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void SetLoveInterest(StudentRelationshipActorComponent other)
        {
            Role = StudentRelationshipRole.CRUSH;
            Link(other);
        }

        /// <summary>
        /// The two are a couple.
        /// </summary>
        public static void SetRelationship(StudentRelationshipActorComponent a, StudentRelationshipActorComponent b)
        {
            a.Role = StudentRelationshipRole.COUPLE;
            a.Link(b);
            b.Role = StudentRelationshipRole.COUPLE;
            b.Link(a);
        }

        /// <summary>
        /// Its love is over; a partner left behind is heartbroken too (a break up).
        /// </summary>
        public void MarkAsHeartBroken()
        {
            StudentRelationshipActorComponent other = OtherParty;
            bool wasCouple = Role == StudentRelationshipRole.COUPLE;
            Role = StudentRelationshipRole.HEART_BROKEN;
            Link(null);
            WillConfess = false;
            if (wasCouple && other != null && other.OtherParty == this)
            {
                StudentRelationshipData.AddBreakUp();
                other.MarkAsHeartBroken();
            }
        }

        public void HealHeartBroken()
        {
            Role = StudentRelationshipRole.LOVESTRUCK;
        }

        /// <summary>
        /// Saves its role, the other party's id, whether it will confess and its orientation, as
        /// attributes of the student's element.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("Relationship", ((int)Role).ToString());
            writer.WriteAttributeString("OtherParty", OtherPartyId.ToString());
            writer.WriteAttributeString("WillConfess", WillConfess.ToString());
            writer.WriteAttributeString("Orientation", ((int)SexualOrientation).ToString());
        }

        /// <summary>
        /// The other party is known by its id until every student is back (LinkLoadedOtherParty).
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            Role = (StudentRelationshipRole)node.GetAttributeAsInt("Relationship");
            OtherPartyId = node.GetAttributeAsInt("OtherParty");
            WillConfess = node.GetAttributeAsBool("WillConfess");
            SexualOrientation = (SexualOrientation)node.GetAttributeAsInt("Orientation");
        }

        /// <summary>
        /// After a load: the other party of the saved id (null when there is none).
        /// </summary>
        public void LinkLoadedOtherParty(Student other)
        {
            OtherParty = other == null ? null : other.StudentRelationshipActor;
        }

        private void Link(StudentRelationshipActorComponent other)
        {
            OtherParty = other;
            OtherPartyId = other == null ? NO_OTHER_PARTY : other.student.StudentId;
        }
    }
}
