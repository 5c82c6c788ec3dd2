using Common.Signal;

namespace Game
{
    /// <summary>
    /// When the year ends dispatches ANNUAL_POPULATION_COMPUTED with the school's head counts:
    /// its students, its teachers and its other staff.
    /// </summary>
    public class AnnualPopulationManager : SignalHandlerAcademiaComponent
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.YEAR_CHANGED, OnYearChanged);
        }

        private void OnYearChanged(ISignalParameters parameters)
        {
            GameSignals.ANNUAL_POPULATION_COMPUTED.Dispatch(new AnnualPopulationParameters(GameQueries.GET_STUDENT_COUNT.Execute(),
                GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute(), StaffType.TotalCount));
        }
    }
}
