/*
 * Each dispatched AlterStudentsNeed is stored in a field, then Apply runs once per Student entity
 * and reads the request from that field. The ForEach delegate is built once in OnCreate, so every
 * dispatch reuses it.
 */
using CommonEcs;
using Unity.Entities;

namespace Game
{
    /// <summary>
    /// Applies AlterStudentsNeed requests to the students' needs: a positive amount meets the need
    /// more, a negative one less, within the need's range.
    /// </summary>
    public class AlterStudentsNeedSystem : SignalHandlerSystem<AlterStudentsNeed, AlterStudentsNeedSystem>
    {
        private EntityQuery studentsQuery;
        private AlterStudentsNeed request;
        private EntityQueryBuilder.F_C<Student> applyForEach;

        protected override void OnCreate()
        {
            base.OnCreate();
            studentsQuery = GetEntityQuery(typeof(Student));
            applyForEach = Apply;
        }

        protected override void OnDispatch(Entity entity, AlterStudentsNeed parameter)
        {
            // This must come before the ForEach, because Apply takes the request from this field,
            // not from an argument.
            request = parameter;
            Entities.With(studentsQuery).ForEach(applyForEach);
        }

        private void Apply(Student student)
        {
            // For a one-level request, students of other levels are skipped.
            if (!request.affectAllYearLevels && student.YearLevel != request.yearLevel)
            {
                return;
            }
            CharacterNeed need = student.Needs.GetNeed(NeedType.Convert(request.needId).textId);
            // A change of zero takes this branch and adds nothing.
            if (request.changeAmount >= 0)
            {
                need.Add(request.changeAmount);
            }
            else
            {
                // Deduct is given a positive amount, so a change of -5 deducts 5.
                need.Deduct(-request.changeAmount);
            }
        }
    }
}
