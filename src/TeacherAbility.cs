using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a teacher knows of a subject, in points from 0 to 100, and with the bonus of its
    /// degree (never above 100).
    /// </summary>
    public class TeacherAbility
    {
        public const int MAX_POINTS = 100;

        private readonly TeacherDegree degree;

        public TeacherAbility(string subjectId, int points, TeacherDegree degree)
        {
            SubjectId = subjectId;
            Points = Mathf.Clamp(points, 0, MAX_POINTS);
            this.degree = degree;
        }

        public string SubjectId { get; }

        public int Points { get; private set; }

        public int PointWithBonus => Mathf.Min(MAX_POINTS, Points + degree.AbilityBonus);

        /// <summary>
        /// Adds the points, within 0 and 100.
        /// </summary>
        public void AddPoints(int points)
        {
            Points = Mathf.Clamp(Points + points, 0, MAX_POINTS);
        }

        public TeacherAbility Duplicate()
        {
            return new TeacherAbility(SubjectId, Points, degree);
        }
    }

    /// <summary>
    /// A teacher's abilities, one for each subject it knows.
    /// </summary>
    public class TeacherAbilities : AcademiaComponent, IEnumerable<TeacherAbility>
    {
        private readonly List<TeacherAbility> abilities = new List<TeacherAbility>();

        public override void ResetStates()
        {
            abilities.Clear();
        }

        /// <summary>
        /// Takes copies of the abilities, so that what it learns is its own.
        /// </summary>
        public void Init(IEnumerable<TeacherAbility> source)
        {
            abilities.Clear();
            foreach (TeacherAbility ability in source)
            {
                abilities.Add(ability.Duplicate());
            }
        }

        /// <summary>
        /// Null when it does not know the subject.
        /// </summary>
        public TeacherAbility GetAbility(string subjectId)
        {
            foreach (TeacherAbility ability in abilities)
            {
                if (ability.SubjectId == subjectId)
                {
                    return ability;
                }
            }
            return null;
        }

        public IEnumerator<TeacherAbility> GetEnumerator()
        {
            return abilities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
