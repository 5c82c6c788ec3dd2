using System;
using Common;
using UnityEngine;
using Common.Signal;
using Game;

namespace Game
{
    [Group("Game.Students")]
    public class ReachStudentCountInEliteSchool : ScenarioGoal
    {
        public NamedString universitySubject { get; set; }
        public NamedInt minStudentCount { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.ReachStudentCountInEliteSchool", 3);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.ReachStudentCountInEliteSchool", 3);

        public ReachStudentCountInEliteSchool() : base("Graduate", "PositiveText")
        {
        }

        public override bool IsMet
        {
            get
            {
                var currentStudents = PassersCount;
                var targetStudents = minStudentCount.Value;
                // Inclusive: with minStudentCount 10, exactly 10 passers meets the goal.
                return currentStudents >= targetStudents;
            }
        }

        private University UniversitySubject
        {
            get
            {
                // Conversion runs only on the first read; later reads return the cached University
                // even if universitySubject is changed afterwards.
                if (!subject.HasValue)
                    subject = new Maybe<University>(University.Convert(universitySubject.Value));
                return subject.Value;
            }
        }

        public override string IconId => UniversitySubject.TextId;

        /// <summary>
        /// Appending the subject name keeps ids distinct between goals of this type for different
        /// subjects.
        /// </summary>
        public override string TodoId =>
            "Scenario.ReachStudentCountInEliteSchool." + universitySubject.Value;

        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, PassersCount.ToString());
                todoText.SetParameter(1, minStudentCount.Value.ToString());
                todoText.SetParameter(2, UniversitySubject.UniversityName);
                return todoText.ToString();
            }
        }

        /// <summary>
        /// The query is keyed by the University's integer id, not by the subject string.
        /// </summary>
        private int PassersCount =>
            GameQueries.GET_NUMBER_OF_ELITE_UNIVERSITY_PASSERS_BY_SUBJECT.Execute(UniversitySubject.IntId);

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, minStudentCount.Value.ToString());
                selectionText.SetParameter(2, UniversitySubject.UniversityName);
                return selectionText.ToString();
            }
        }

        /// <summary>
        /// Holds no value until UniversitySubject first converts universitySubject.
        /// </summary>
        private Maybe<University> subject;
    }
}
