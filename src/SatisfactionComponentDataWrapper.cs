using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// A student's satisfaction with the school, one need for each kind, all full when the student
    /// comes, and its standing with it: whether it will drop out, which keeps it from school
    /// activities such as basketball games. Each hour (while the school year runs and the student has not left) each satisfaction
    /// moves toward how well its need (or its health) is met, by the SatisfactionChangePerHour share of the gap,
    /// and the student reports it (ADD_SATISFACTION_TO_REPORTS). Once its lowest satisfaction is at
    /// or below DropoutSatisfactionThreshold it will drop out, from that hour on (DropoutHour).
    /// </summary>
    public class SatisfactionComponentDataWrapper : AcademiaComponent
    {
        public const float FULL = 100f;

        private static readonly FloatGameVariable UNHAPPY_THRESHOLD = new FloatGameVariable("UnhappySatisfactionThreshold");
        private static readonly FloatGameVariable DROPOUT_THRESHOLD = new FloatGameVariable("DropoutSatisfactionThreshold");
        private static readonly FloatGameVariable CHANGE_PER_HOUR = new FloatGameVariable("SatisfactionChangePerHour");

        private readonly List<SatisfactionNeed> needs = new List<SatisfactionNeed>();
        private Student student;

        private void Awake()
        {
            student = GetRequiredComponent<Student>();
            ResetStates();
        }

        private void OnEnable()
        {
            GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
        }

        private void OnDisable()
        {
            GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
        }

        public override void ResetStates()
        {
            needs.Clear();
            foreach (SatisfactionNeedType type in SatisfactionNeedType.ALL)
            {
                needs.Add(new SatisfactionNeed(type.Id, FULL, UNHAPPY_THRESHOLD.Value));
            }
            DroppedOut = false;
            DropoutHour = 0;
        }

        public IReadOnlyList<SatisfactionNeed> SatisfactionNeedsList => needs;

        /// <summary>
        /// The need it is least satisfied with (the first of the lowest).
        /// </summary>
        public SatisfactionNeed LowestNeed
        {
            get
            {
                SatisfactionNeed lowest = needs[0];
                foreach (SatisfactionNeed need in needs)
                {
                    if (need.Value < lowest.Value)
                    {
                        lowest = need;
                    }
                }
                return lowest;
            }
        }

        /// <summary>
        /// Once chosen to drop out, or as unhappy as to.
        /// </summary>
        public bool WillDropOut => DroppedOut || LowestNeed.Value <= DROPOUT_THRESHOLD.Value;

        /// <summary>
        /// The hour it made up its mind to drop out; 0 while it has not.
        /// </summary>
        public int DropoutHour { get; private set; }

        public bool DroppedOut { get; private set; }

        /// <summary>
        /// Chosen to drop out (or no longer); a dropout is reported at once.
        /// </summary>
        public void SetDropoutFlag(bool value)
        {
            DroppedOut = value;
            if (value)
            {
                Report();
            }
        }

        public void AddSatisfactionValueById(int id, float value)
        {
            needs[id].Add(value);
        }

        private void OnHourChanged(HourChanged parameter)
        {
            if (!GameQueries.IS_SCHOOL_STARTED.Execute() || student.LeavingComponent.LeftSchool)
            {
                return;
            }
            CharacterNeeds characterNeeds = student.Needs;
            for (int i = 0; i < needs.Count; i++)
            {
                float met = characterNeeds.GetNeedAt(i).Value;
                needs[i].Add((met - needs[i].Value) * CHANGE_PER_HOUR.Value);
            }
            DropoutHour = !WillDropOut ? 0 : DropoutHour > 0 ? DropoutHour : parameter.hour;
            Report();
        }

        /// <summary>
        /// Saves each need's satisfaction and its standing on dropping out, as attributes of the
        /// student's element.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            var values = new List<string>();
            foreach (SatisfactionNeed need in needs)
            {
                values.Add(need.Value.ToString(CultureInfo.InvariantCulture));
            }
            writer.WriteAttributeString("Satisfaction", string.Join(";", values));
            writer.WriteAttributeString("DroppedOut", DroppedOut.ToString());
            writer.WriteAttributeString("DropoutHour", DropoutHour.ToString());
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            string[] values = node.GetAttribute("Satisfaction").Split(';');
            for (int i = 0; i < needs.Count; i++)
            {
                needs[i] = new SatisfactionNeed(needs[i].EnumId, float.Parse(values[i], CultureInfo.InvariantCulture), needs[i].Threshold);
            }
            DroppedOut = node.GetAttributeAsBool("DroppedOut");
            DropoutHour = node.GetAttributeAsInt("DropoutHour");
        }

        /// <summary>
        /// Tells the satisfaction report how satisfied it is now.
        /// </summary>
        public void Report()
        {
            GameSignals.ADD_SATISFACTION_TO_REPORTS.Dispatch(new SatisfactionStudentReportsEntryParameter(student.StudentId, DroppedOut,
                LowestNeed.EnumId, student.Health.GetHighestDamageCauseId(), new SatisfactionNeedsList7(needs)));
        }
    }
}
