using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// The teacher admin's departments, one for each subject: the department the admin panel has
    /// selected (DEPARTMENT_SUBJECT_SELECTED, answered by GET_CURRENT_SELECTED_DEPARTMENT).
    /// </summary>
    public class TeacherAdminDepartmentManager : SignalHandlerAcademiaComponent
    {
        private string selectedDepartment = Subject.ALL[0].textId;

        protected override void Awake()
        {
            base.Awake();
            GameQueries.GET_CURRENT_SELECTED_DEPARTMENT.RegisterProvider(_ => selectedDepartment);
            AddSignalListener(GameSignals.DEPARTMENT_SUBJECT_SELECTED, parameters =>
                parameters.GetParameterAsOption<string>("Subject").Match(subject => selectedDepartment = subject));
        }
    }
}
