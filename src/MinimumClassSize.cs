/*
 * Scenario goal that fails as soon as any usable classroom holds fewer students than a configured
 * minimum. IsMet fetches the classroom list through the query manager on its first call, keeps
 * that reference and scans it on each later call. The two text properties only insert the minimum
 * into localized templates.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using Game;

namespace Game
{
    [Group("Game.Class")]
    public class MinimumClassSize : ScenarioGoal
    {
        public NamedInt minSize { get; set; }

        private readonly LocalizedFormattedText todoText =
            new LocalizedFormattedText("Scenario/Goal.Todo.MinimumClassSize", 1);

        private readonly LocalizedFormattedText selectionText =
            new LocalizedFormattedText("Scenario/Goal.Selection.MinimumClassSize", 2);

        public MinimumClassSize() : base("Student", "PositiveText")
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
                    // Unusable zones are skipped, so an empty or small classroom in such a zone
                    // never fails the goal; with minSize 10, a usable room of 9 returns false and
                    // one of 10 passes.
                    if (classroom.Zone.IsUsable && classroom.ClassSize < minSize.Value)
                        return false;
                }

                // An empty classroom list, or one with no usable rooms, meets the goal.
                return true;
            }
        }

        public override string TodoId => "Scenario.MinimumClassSize";

        /// <summary>
        /// Assigned once by IsMet when still null, then reused on every later check without being
        /// fetched again.
        /// </summary>
        private IReadOnlyList<Classroom> classrooms;

        public override string TodoText
        {
            get
            {
                todoText.SetParameter(0, minSize.Value.ToString());
                return todoText.ToString();
            }
        }

        public override string SelectionText
        {
            get
            {
                selectionText.SetParameter(0, NumberTextColorAsHex);
                selectionText.SetParameter(1, minSize.Value.ToString());
                return selectionText.ToString();
            }
        }
    }
}
