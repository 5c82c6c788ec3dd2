/*
 * Shows one counselor's row in the counseling session list. The row holds the counselor portrait
 * and then either the student in session with a progress bar, or a placeholder with a translated
 * reason. Init must run first, because it binds the counselor and caches the SwarmItem that
 * Recycle returns to the pool. The list that owns the row then calls one of the three student
 * updates, depending on the counselor's state.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class CounselSessionItem : AcademiaComponent
    {
        [SerializeField] private CharacterUiPortrait counselorPortrait;
        [SerializeField] private CharacterCameraFocusSetter counselorFocusSetter;
        [SerializeField] private CharacterUiPortrait studentPortrait;
        [SerializeField] private CharacterCameraFocusSetter studentFocusSetter;
        [SerializeField] private GameObject emptyStudent;
        [SerializeField] private Text studentText;
        [SerializeField] private Slider progressBar;
        [SerializeField] private Image background;

        private SwarmItem swarmItem;

        public void Init(Counselor counselor)
        {
            counselorPortrait.UpdateDisplay(counselor.Character.View);
            counselorFocusSetter.Character = counselor.Character;
            if (swarmItem == null)
            {
                swarmItem = GetComponent<SwarmItem>();
            }
        }

        public void UpdateStudentDisplay(int studentId)
        {
            // The student id is set on the shared GetStudentWithId instance before querying, so
            // the query reads that id. An id with no matching student falls back to the no-session
            // placeholder. The bar is set to the student's raw delinquency stat.
            GetStudentWithId.INSTANCE.StudentId = studentId;
            var student = QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE);

            if (student == null)
            {
                ClearStudentDisplay();
                return;
            }

            emptyStudent.SetActive(false);
            studentPortrait.UpdateDisplay(student.View);
            studentFocusSetter.Character = student.Character;
            UpdateProgressBar(student.Delinquency.Stat);
        }

        public void ClearStudentDisplay()
        {
            emptyStudent.SetActive(true);
            studentText.text = LocalizationCenter.GetTranslation("NoSession");
        }

        public void UpdateStudentDisplayNoOffice()
        {
            emptyStudent.SetActive(true);
            studentText.text = LocalizationCenter.GetTranslation("NoOffice");
        }

        private void UpdateProgressBar(float value)
        {
            progressBar.value = value;
        }

        public void Recycle()
        {
            swarmItem.Recycle();
        }

        public void ShowBackground(bool value)
        {
            background.enabled = value;
        }
    }
}
