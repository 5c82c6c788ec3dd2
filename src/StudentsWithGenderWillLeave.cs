/*
 * An event effect that flags a number of students of one gender to leave, and describes itself as
 * localized text. Apply turns the gender name into a Gender and dispatches the count and gender
 * index. Text fills a two-parameter template with the count and the lowercased gender description.
 */
using System;
using Common;
using Game;

namespace Game
{
	[Group("Game.Student")]
    public class StudentsWithGenderWillLeave : AcademiaEventEffect
    {
        public NamedInt studentCount
        {
            get;
            set;
        }

        public NamedString gender
        {
            get;
            set;
        }

        public StudentsWithGenderWillLeave() : base("Student")
        {
        }

        public override void Apply()
        {
            Gender value = Gender.Convert(this.gender.Value);
            // Sends the configured count, false for the second flag, and the gender's index
            // wrapped as an option.
            GameSignals.FLAG_RANDOM_NUMBER_OF_STUDENTS_TO_LEAVE.Dispatch(new StudentLeaveParameter(this.studentCount.Value, false, Option<int>.AsOption(value.Index)));
        }

        public override string Text
        {
            get
            {
                this.text.SetParameter(0, this.studentCount.Value.ToString());
                Gender gender = Gender.Convert(this.gender.Value);
                // The gender description is lowercased so it reads naturally inside the sentence.
                this.text.SetParameter(1, gender.LocalizedDescription.ToLowerInvariant());
                return this.text.ToString();
            }
        }
        
        /// <summary>
        /// One template is kept per effect and refilled on each read of Text.
        /// </summary>
        private readonly LocalizedFormattedText text = new LocalizedFormattedText("Events/Effect.GenderedStudentsWillLeave", 2);
    }
}
