using System.Collections.Generic;
using Common;
using Common.Signal;
using Game;

namespace Game
{
    [Group("Game.Class")]
    public class MaximumClassSize : ScenarioGoal
    {
        public NamedInt maxSize { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.MaximumClassSize", 1);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.MaximumClassSize", 2);

        public MaximumClassSize() : base("Student", "PositiveText")
        {
        }

        public override bool IsMet
        {
            get
            {
                if (classrooms == null)
                    classrooms = QueryManager.Query<GetAllClassrooms, IReadOnlyList<Classroom>>(GetAllClassrooms.INSTANCE);
                for (var i = 0; i < classrooms.Count; i++)
                {
                    var classroom = classrooms[i];
                    // Classrooms whose zone is not usable are skipped, so an oversized room in an
                    // unusable zone does not fail the goal; with maxSize 20, a usable room of 21
                    // returns false.
                    if (classroom.Zone.IsUsable && classroom.ClassSize > maxSize.Value)
                        return false;
                }

                // Reached when no usable room exceeds the limit, which includes an empty classroom
                // list.
                return true;
            }
        }

        public override string TodoId => "Scenario.MaximumClassSize";

        /// <summary>
        /// Filled lazily by IsMet and never reassigned afterwards, so the same list object is read
        /// on every check.
        /// </summary>
        private IReadOnlyList<Classroom> classrooms;

        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, maxSize.Value.ToString());
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, maxSize.Value.ToString());
                return selectionText.ToString();
            }
        }
    }
}
