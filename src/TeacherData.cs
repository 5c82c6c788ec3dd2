using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A teacher as the school sees it before and after the hire: its name (the ids of its first
    /// and last names, or a set name), gender, degree, trait, abilities in the subjects, looks (the
    /// sprite sets of its head, face and body) and salary: a yearly salary for its degree, scaled
    /// by the loaded scenario's teacher salary modifier, paid at the hire, and a day's share of it
    /// paid each day.
    /// </summary>
    public class TeacherData
    {
        private static readonly IntGameVariable BASE_YEARLY_SALARY = new IntGameVariable("TeacherBaseYearlySalary");
        private static readonly IntGameVariable YEARLY_SALARY_PER_DEGREE = new IntGameVariable("TeacherYearlySalaryPerDegree");
        private static readonly IntGameVariable MIN_ABILITY = new IntGameVariable("TeacherMinAbilityPoints");
        private static readonly IntGameVariable MAX_ABILITY = new IntGameVariable("TeacherMaxAbilityPoints");
        private static readonly IntGameVariable ABILITY_PER_DEGREE = new IntGameVariable("TeacherAbilityPointsPerDegree");
        private static readonly IntGameVariable DAYS_PER_YEAR = new IntGameVariable("DaysPerYear");

        private readonly List<TeacherAbility> abilities = new List<TeacherAbility>();

        /// <summary>
        /// A set name (a term); null for a teacher named by its first and last names.
        /// </summary>
        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Gender Gender { get; set; }

        public TeacherDegree Degree { get; set; }

        public TeacherTrait Trait { get; set; }

        public int TraitIndex => Trait.SequenceIndex;

        public IReadOnlyList<TeacherAbility> Abilities => abilities;

        /// <summary>
        /// Its points in a subject, as a saved teacher had them.
        /// </summary>
        public void AddAbility(TeacherAbility ability)
        {
            abilities.Add(ability);
        }

        /// <summary>
        /// Whether it is drawn with its body set alone.
        /// </summary>
        public bool IsUnique { get; set; }

        public string HeadId { get; set; }

        public string FaceId { get; set; }

        public string BodyId { get; set; }

        public CharacterSpriteSet HeadSet { get; set; }

        public CharacterSpriteSet FaceSet { get; set; }

        public CharacterSpriteSet BodySet { get; set; }

        /// <summary>
        /// The name as a character stores it.
        /// </summary>
        public string FullName => string.IsNullOrEmpty(Name) ? FirstName + " " + LastName : Name;

        public int ScaledYearlySalary => Mathf.RoundToInt((BASE_YEARLY_SALARY.Value + (Degree.IntValue - 1) * YEARLY_SALARY_PER_DEGREE.Value)
            * GameQueries.GET_SCENARIO_TEACHER_SALARY_MODIFIER.Execute());

        public int DailySalary => ScaledYearlySalary / DAYS_PER_YEAR.Value;

        /// <summary>
        /// Its points in the subject, without bonus; 0 when it does not know it.
        /// </summary>
        public int GetSubjectAbilityPoint(string subjectId)
        {
            foreach (TeacherAbility ability in abilities)
            {
                if (ability.SubjectId == subjectId)
                {
                    return ability.Points;
                }
            }
            return 0;
        }

        /// <summary>
        /// The subject it knows best (the first of the best).
        /// </summary>
        public string BestSubject
        {
            get
            {
                TeacherAbility best = abilities[0];
                foreach (TeacherAbility ability in abilities)
                {
                    if (ability.Points > best.Points)
                    {
                        best = ability;
                    }
                }
                return best.SubjectId;
            }
        }

        /// <summary>
        /// Writes it into the element being written: its names, gender, looks, degree, and the
        /// trait and points in each subject given (a hired teacher's, as its training left them).
        /// </summary>
        public void Write(XmlWriter writer, TeacherTrait.Type trait, IEnumerable<TeacherAbility> abilityPoints)
        {
            var points = new List<string>();
            foreach (TeacherAbility ability in abilityPoints)
            {
                points.Add(ability.SubjectId + ":" + ability.Points);
            }
            writer.WriteAttributeString("Name", Name ?? string.Empty);
            writer.WriteAttributeString("FirstName", FirstName ?? string.Empty);
            writer.WriteAttributeString("LastName", LastName ?? string.Empty);
            writer.WriteAttributeString("Gender", Gender.Id);
            writer.WriteAttributeString("IsUnique", IsUnique.ToString());
            writer.WriteAttributeString("Parts", FaceId + ";" + HeadId + ";" + BodyId);
            writer.WriteAttributeString("Degree", Degree.IntValue.ToString());
            writer.WriteAttributeString("Trait", ((int)trait).ToString());
            writer.WriteAttributeString("Abilities", string.Join(";", points));
        }

        /// <summary>
        /// A teacher as Write wrote it.
        /// </summary>
        public static TeacherData Read(SimpleXmlNode node)
        {
            string[] parts = node.GetAttribute("Parts").Split(';');
            var data = new TeacherData
            {
                Name = node.GetAttribute("Name") == string.Empty ? null : node.GetAttribute("Name"),
                FirstName = node.GetAttribute("FirstName"),
                LastName = node.GetAttribute("LastName"),
                Gender = Gender.Convert(node.GetAttribute("Gender")),
                IsUnique = node.GetAttributeAsBool("IsUnique"),
                FaceId = parts[0],
                HeadId = parts[1],
                BodyId = parts[2],
                Degree = TeacherDegree.Convert(node.GetAttributeAsInt("Degree")),
                Trait = TeacherTrait.Convert((TeacherTrait.Type)node.GetAttributeAsInt("Trait")),
            };
            foreach (string ability in node.GetAttribute("Abilities").Split(';'))
            {
                string[] subjectAndPoints = ability.Split(':');
                data.AddAbility(new TeacherAbility(subjectAndPoints[0], int.Parse(subjectAndPoints[1]), data.Degree));
            }
            return data;
        }

        /// <summary>
        /// A candidate: a random gender, names, degree and trait, the looks of a teacher of its
        /// gender, and random points in each subject, more for a higher degree.
        /// </summary>
        public static TeacherData CreateRandom()
        {
            Gender gender = Gender.ResolveRandomGender();
            var data = new TeacherData
            {
                Gender = gender,
                FirstName = CharacterNames.PickFirstName(gender),
                LastName = CharacterNames.PickLastName(),
                Degree = TeacherDegree.ResolveRandom(),
                Trait = TeacherTrait.ALL[Random.Range(0, TeacherTrait.ALL.Length)],
                HeadId = "Teacher" + gender.Id + "Head",
                FaceId = "Generic" + gender.Id + "Face",
                BodyId = "Teacher" + gender.Id + "Body",
            };
            int degreePoints = (data.Degree.IntValue - 1) * ABILITY_PER_DEGREE.Value;
            foreach (Subject subject in Subject.ALL)
            {
                data.abilities.Add(new TeacherAbility(subject.textId, Random.Range(MIN_ABILITY.Value, MAX_ABILITY.Value + 1) + degreePoints, data.Degree));
            }
            return data;
        }
    }
}
