using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// What a student has learned of one subject, in learning points.
    /// </summary>
    public class SubjectLearningData
    {
        public SubjectLearningData(string subject)
        {
            Subject = subject;
        }

        /// <summary>
        /// The subject's text id.
        /// </summary>
        public string Subject { get; }

        public float Points { get; set; }

        public void AddPoints(float points)
        {
            Points += points;
        }
    }

    /// <summary>
    /// A student's learning in each subject of the school, none when it comes: a component of the
    /// student character, so of its entity too.
    /// </summary>
    public class SubjectLearning : UnityEngine.MonoBehaviour
    {
        private readonly List<SubjectLearningData> subjects = new List<SubjectLearningData>();

        /// <summary>
        /// Forgets every subject, as a student who comes to the school.
        /// </summary>
        public void Clear()
        {
            subjects.Clear();
            foreach (Subject subject in Game.Subject.ALL)
            {
                subjects.Add(new SubjectLearningData(subject.textId));
            }
            IsInLearningBonusSpot = false;
        }

        public IReadOnlyList<SubjectLearningData> Subjects => subjects;

        /// <summary>
        /// Whether the student stands on a spot of a special room that adds to what it learns there
        /// (such a room's spots come with the special rooms' classes).
        /// </summary>
        public bool IsInLearningBonusSpot { get; set; }

        /// <summary>
        /// Adds the points to what it has learned of the subject (its text id).
        /// </summary>
        public void AddPoints(string subjectId, float points)
        {
            GetLearningData(subjectId).AddPoints(points);
        }

        /// <summary>
        /// What it has learned of the subject (its text id); asserts for another id.
        /// </summary>
        public SubjectLearningData GetLearningData(string subjectId)
        {
            foreach (SubjectLearningData subject in subjects)
            {
                if (subject.Subject == subjectId)
                {
                    return subject;
                }
            }
            Common.Assertion.Assert(false, "Not a subject the students learn: " + subjectId);
            return null;
        }
    }
}
