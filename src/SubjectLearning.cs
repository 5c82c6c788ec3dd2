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

        public float Points { get; private set; }

        public void AddPoints(float points)
        {
            Points += points;
        }
    }

    /// <summary>
    /// A student's learning in each subject of the school, none when it comes.
    /// </summary>
    public class SubjectLearning
    {
        private readonly List<SubjectLearningData> subjects = new List<SubjectLearningData>();

        public SubjectLearning()
        {
            foreach (Subject subject in Game.Subject.ALL)
            {
                subjects.Add(new SubjectLearningData(subject.textId));
            }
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
            foreach (SubjectLearningData subject in subjects)
            {
                if (subject.Subject == subjectId)
                {
                    subject.AddPoints(points);
                    return;
                }
            }
            Common.Assertion.Assert(false, "Not a subject the students learn: " + subjectId);
        }
    }
}
