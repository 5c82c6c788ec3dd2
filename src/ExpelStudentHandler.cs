/*
 * Shows the expel confirmation popup for the student open in the profile panel, and carries out
 * the expulsion. OpenExpelStudentModalPanel works out the prestige penalty from the expulsions so
 * far and shows it with the student's name. DoExpelStudent then uses that same stored penalty, so
 * the popup must be opened before DoExpelStudent runs. The expulsion count is persisted, exposed
 * through a query, and reset when the year-end results screen closes or deserialization starts.
 */
using Common.Utils;
using Common.Signal;
using Common.Xml;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;
using Common;

using TMPro;

namespace Game
{
    public class ExpelStudentHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private StudentProfileHandler studentProfileHandler;

        [SerializeField]
        private Canvas popUpPanelCanvas;

        [SerializeField]
        private GraphicRaycaster popUpPanelRaycaster;

        [SerializeField]
        private Text popupBody;

        [SerializeField]
        private TextMeshProUGUI penaltyText;

        /// <summary>
        /// This is the number of expulsions since the last reset, and it raises each later penalty.
        /// It is saved and loaded through the ExpelledStudentsCount property.
        /// </summary>
        private int expelledStudentsCount;

        /// <summary>
        /// This is computed in OpenExpelStudentModalPanel and read in DoExpelStudent, so it keeps
        /// whatever value the last popup opening produced.
        /// </summary>
        private int prestigeDamage;

        private static readonly IntGameVariable EXPEL_STUDENT_PRESTIGE_DAMAGE = new IntGameVariable("ExpelStudentBasePrestigeDamage");

        private static readonly LocalizedFormattedText POPUP_BODY_LOCALIZED_FORMAT = new LocalizedFormattedText("Expel/ModalPopupWarning", 1);

        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(ExpelStudentHandler));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(ExpelStudentHandler));

        [Persist(0)]
        public int ExpelledStudentsCount
        {
            get { return expelledStudentsCount; }
            set { expelledStudentsCount = value; }
        }

        protected override void Awake()
        {
            base.Awake();

            // The penalty scaling restarts at the base value each year and for each loaded game.
            AddSignalListener(
                GameSignals.CLOSE_YEAR_END_RESULTS_SCREEN,
                ResetCounter);

            AddSignalListener(
                GameSignals.DESERIALIZATION_STARTED,
                ResetCounter);

            // Closing the profile, including the close dispatched by DoExpelStudent, also hides
            // this popup.
            AddSignalListener(
                GameSignals.CLOSE_STUDENT_PROFILE,
                a => CloseExpelStudentModalPanel());

            Assertion.AssertNotNull(popUpPanelCanvas);
            Assertion.AssertNotNull(popUpPanelRaycaster);

            GameQueries.GET_EXPELLED_STUDENTS_COUNT.RegisterProvider(a => expelledStudentsCount);
        }

        private void ResetCounter(ISignalParameters parameters)
        {
            expelledStudentsCount = 0;
        }

        public void OpenExpelStudentModalPanel()
        {
            // The penalty is the base value plus half the base (integer division) for each earlier
            // expulsion. For example, a base of 10 with 2 prior expulsions gives 10 + 2*5 = 20,
            // and a base of 5 with 1 prior expulsion gives 5 + 1*2 = 7.
            prestigeDamage = EXPEL_STUDENT_PRESTIGE_DAMAGE.Value + expelledStudentsCount * (EXPEL_STUDENT_PRESTIGE_DAMAGE.Value / 2);

            // The penalty is shown as a negative number because it is subtracted from prestige.
            penaltyText.text = TextUtils.AsSignedText(-prestigeDamage);

            POPUP_BODY_LOCALIZED_FORMAT.SetParameter(0, studentProfileHandler.StudentOnOpen.Character.LocalizedName);
            popupBody.text = POPUP_BODY_LOCALIZED_FORMAT.ToString();

            // The canvas and the raycaster are toggled together, so the hidden popup neither draws
            // nor takes clicks.
            popUpPanelCanvas.enabled = true;
            popUpPanelRaycaster.enabled = true;
        }

        public void CloseExpelStudentModalPanel()
        {
            popUpPanelCanvas.enabled = false;
            popUpPanelRaycaster.enabled = false;
        }

        public void DoExpelStudent()
        {
            StudentUtils.LeaveSchool(studentProfileHandler.StudentOnOpen, true, LeaveType.EXPEL);

            // The count rises before the prestige is subtracted. This only affects the next
            // popup's penalty, because the current one was fixed at open.
            expelledStudentsCount++;

            GameSignals.CLOSE_STUDENT_PROFILE.Dispatch();

            GameSignals.SUBTRACT_PRESTIGE.Dispatch(new DeltaPrestige(prestigeDamage));

            // StudentOnOpen still refers to the expelled student after the profile closes, so the
            // button is refreshed against that student's leaving state.
            studentProfileHandler.UpdateExpelButton();
        }

        public override void Serialize(XmlWriter writer)
        {
            WRITER.WriteProperties(writer, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            LOADER.Load(node, this);
        }
    }
}
