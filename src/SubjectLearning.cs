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
    }
}
