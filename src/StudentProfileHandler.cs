/*
 * Drives the student profile panel. When OPEN_STUDENT_PROFILE carries a Student, it fills in the
 * name, portrait, year, classroom, status, motivation effects, bars, needs, subjects and traits.
 * While the panel is open, Update refreshes motivation and health every 3 seconds and the status
 * line every second. Close requests from CLEAR_BLOCKING_UI and CLEAR_ALL are sent on as
 * CLOSE_STUDENT_PROFILE, whose handler detaches the selection marker and clears the need bars.
 * Portraits are cut from a packed atlas, which loads when the texture pool signals or lazily on
 * first draw. The shown student is exposed to other handlers such as ExpelStudentHandler.
 */
using Common.Utils;
using Common.Signal;

using Game.Traits;

using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

using Common;

namespace Game
{
    class StudentProfileHandler : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private GuiPanelHandler panelHandler;

        [SerializeField]
        private InputField nameField;

        [SerializeField]
        private Text statusLabel;

        [SerializeField]
        private RawImage faceImage;

        [SerializeField]
        private RawImage headImage;

        [SerializeField]
        private RawImage bodyImage;

        [SerializeField]
        private Image yearImage;

        [SerializeField]
        private Sprite[] yearImageArray;

        [SerializeField]
        private Text classroomNameLabel;

        [SerializeField]
        private GridContainer motivationGrid;

        [SerializeField]
        private PrefabManager pool;

        [SerializeField]
        private ColoredValueBar motivationDisplay;

        [SerializeField]
        private ChangeIndicator motivationChangeIndicator;

        [SerializeField]
        private ColoredValueBar healthDisplay;

        [SerializeField]
        private ChangeIndicator healthChangeIndicator;

        [SerializeField]
        private ColoredValueBar disciplineDisplay;

        [SerializeField]
        private StudentProfileNeedDisplayData[] needDisplays;

        [SerializeField]
        private SubjectBarDisplay[] subjectDisplays;

        [SerializeField]
        private GameObject selectionIndicator;

        [SerializeField]
        private TraitsDisplay traitsDisplay;

        [SerializeField]
        private Button expelButton;

        [SerializeField]
        private HealthTooltipHandler healthTooltipHandler;

        [SerializeField]
        private StudentProfileFavoriteHandler studentProfileFavoriteHandler;

        [SerializeField]
        private Text gameObjectNameLabel;

        /// <summary>
        /// This is set by OnOpen and not cleared by OnClose, so StudentOnOpen still returns the
        /// last shown student after the panel closes.
        /// </summary>
        private Student studentOnOpen;
        /// <summary>
        /// This holds the name shown at the last full refresh. UpdateStudentName compares against
        /// it to decide whether a rename counts for the achievement.
        /// </summary>
        private string currentName;
        /// <summary>
        /// This stays null until sprites are packed. UpdatePortrait uses a null value to retry the
        /// load.
        /// </summary>
        private Texture2D packedAtlas;

        /// <summary>
        /// Gates the periodic refresh in Update. It is set only when the signal carries a student.
        /// </summary>
        private bool opened;

        /// <summary>
        /// Status text is refreshed every 1 second on the timeline named "UiTimeline".
        /// </summary>
        private CountdownTimer updateStatusTimer;
        /// <summary>
        /// Motivation and health are refreshed every 3 seconds on the timeline named
        /// "WorldTimeline".
        /// </summary>
        private CountdownTimer updateDisplayTimer;

        /// <summary>
        /// A scratch list, used so subjects can be sorted without reordering the student's own
        /// list.
        /// </summary>
        private readonly List<SubjectLearningData> subjectList = new List<SubjectLearningData>();

        /// <summary>
        /// The delegate is created once, on first use, and reused for every sort after that.
        /// </summary>
        private Comparison<SubjectLearningData> sorter;

        private static readonly FormattedText UNHAPPY_THOUGHT_FORMAT = new FormattedText("Satisfaction/Thought.Unhappy.{0}", 1);

        private const string GRID_ENTRY_PREFAB = "MotivationEffectEntry";

        public Student StudentOnOpen
        {
            get { return studentOnOpen; }
        }

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(panelHandler);
            Assertion.AssertNotNull(nameField);
            Assertion.AssertNotNull(statusLabel);
            Assertion.AssertNotNull(faceImage);
            Assertion.AssertNotNull(headImage);
            Assertion.AssertNotNull(bodyImage);
            Assertion.AssertNotNull(yearImage);
            Assertion.AssertNotNull(classroomNameLabel);

            Assertion.AssertNotNull(motivationGrid);
            Assertion.AssertNotNull(pool);

            Assertion.AssertNotNull(motivationDisplay);
            Assertion.AssertNotNull(motivationChangeIndicator);
            Assertion.AssertNotNull(healthDisplay);
            Assertion.AssertNotNull(healthChangeIndicator);
            Assertion.AssertNotNull(disciplineDisplay);

            Assertion.Assert(needDisplays.Length > 0);
            Assertion.Assert(subjectDisplays.Length > 0);
            Assertion.AssertNotNull(selectionIndicator);
            Assertion.AssertNotNull(traitsDisplay);

            Assertion.AssertNotNull(studentProfileFavoriteHandler);
            GameQueries.IS_STUDENT_ID_FAVORITE.RegisterProvider(studentProfileFavoriteHandler.IsFavoriteStudent);

            // The marker stays hidden until a student is opened.
            selectionIndicator.gameObject.Deactivate();

            updateStatusTimer = new CountdownTimer(1.0f, "UiTimeline");
            updateDisplayTimer = new CountdownTimer(3.0f, "WorldTimeline");

            AddSignalListener(
                GameSignals.TILED_TEXTURE_POOL_LOADED,
                Load);

            AddSignalListener(
                GameSignals.OPEN_STUDENT_PROFILE,
                OnOpen);

            AddSignalListener(
                GameSignals.CLOSE_STUDENT_PROFILE,
                OnClose);

            // Both CLEAR_BLOCKING_UI and CLEAR_ALL go through Close, which dispatches
            // CLOSE_STUDENT_PROFILE. Every listener of that signal then runs, including OnClose
            // and the expel popup.
            AddSignalListener(
                GameSignals.CLEAR_BLOCKING_UI,
                Close);

            AddSignalListener(
                GameSignals.UPDATE_STUDENT_PROFILE,
                UpdateDisplay);

            AddSignalListener(
                GameSignals.CLEAR_ALL,
                Close);

            GameQueries.IS_STUDENT_PROFILE_OPENED.RegisterProvider(a => panelHandler.Opened);

            // The motivation bar is scaled to 120, not to the other bars' range.
            motivationDisplay.MaxValue = 120.0f;
        }

        private void Load(ISignalParameters parameters)
        {
            Load();
        }

        public override void Load()
        {
            LoadTextures();
        }

        /// <summary>
        /// This returns false while sprites are not packed yet and leaves packedAtlas null. All
        /// three portrait layers share one atlas texture and differ only in uvRect.
        /// </summary>
        private bool LoadTextures()
        {
            if (!GameQueries.ARE_SPRITES_PACKED.Execute())
            {
                return false;
            }

            packedAtlas = GameQueries.GET_PACKED_ATLAS.Execute();
            bodyImage.texture = packedAtlas;
            faceImage.texture = packedAtlas;
            headImage.texture = packedAtlas;

            return true;
        }

        private void OnOpen(ISignalParameters parameters)
        {
            studentOnOpen = parameters.GetParameter("Student") as Student;
            opened = studentOnOpen != null;
            
            // With no student, the panel state is left unchanged and is not refreshed.
            if (studentOnOpen == null)
            {
                return;
            }

            UpdateDisplay(parameters);

            selectionIndicator.gameObject.Activate();

            studentProfileFavoriteHandler.Init(studentOnOpen);

            // The marker is attached to the character so it follows them. OnClose detaches it
            // again.
            studentOnOpen.Character.AddToCenter(selectionIndicator.transform);
        }

        /// <summary>
        /// An update request for any student other than the one shown is ignored.
        /// </summary>
        private void UpdateDisplay(ISignalParameters parameters)
        {
            Student student = parameters.GetParameter("Student") as Student;
            if (studentOnOpen == student)
            {
                UpdateDisplay();
            }
        }

        /// <summary>
        /// This rebuilds every section of the panel. currentName is captured first, for later
        /// rename checks.
        /// </summary>
        private void UpdateDisplay()
        {
            currentName = studentOnOpen.Character.LocalizedName;
            nameField.text = currentName;

            UpdateExpelButton();

            UpdatePortrait();

            UpdateYearLevel();

            UpdateClassroomName();

            UpdateStatus();

            UpdateMotivationDisplay();

            PrepareConditionsDisplay();
            PrepareNeedsDisplay();
            PrepareSubjectsDisplay();

            traitsDisplay.UpdateDisplay(studentOnOpen);

            // This label is optional and is not asserted in Awake, so it is only filled when
            // assigned.
            if (gameObjectNameLabel != null)
            {
                gameObjectNameLabel.text = studentOnOpen.gameObject.name;
            }
        }

        public void UpdateExpelButton()
        {
            expelButton.interactable = !studentOnOpen.LeavingComponent.LeftSchool;
        }

        private void UpdateYearLevel()
        {
            // YearLevel starts at 1, so year 1 uses sprite 0. The array needs one sprite per year
            // level.
            yearImage.sprite = yearImageArray[studentOnOpen.YearLevel - 1];
        }

        private void UpdateStatus()
        {
            // With no action, the label is blanked instead of translating the bare "Actions/" key.
            if (string.IsNullOrEmpty(studentOnOpen.Character.ActionDescription))
            {
                statusLabel.text = string.Empty;
                return;
            }

            statusLabel.text = LocalizationCenter.GetTranslation(
                "Actions/" + studentOnOpen.Character.ActionDescription);
        }

        private void UpdateClassroomName()
        {
            // A negative zone id means no classroom was assigned. A valid id with no matching
            // classroom shows a different "none" text.
            if (studentOnOpen.ClassroomZoneId < 0)
            {
                classroomNameLabel.text = LocalizationCenter.GetTranslation("Unassigned");
                return;
            }

            Classroom classroom = ClassroomManager.GetClassroomWithZoneId(studentOnOpen.ClassroomZoneId);

            if (classroom == null)
            {
                classroomNameLabel.text = LocalizationCenter.GetTranslation("ParenthesisNone");
                return;
            }

            classroomNameLabel.text = classroom.Name;
        }

        private void PrepareConditionsDisplay()
        {
            motivationDisplay.Value = studentOnOpen.Motivation.Value;
            motivationChangeIndicator.UpdateDisplay(studentOnOpen.Motivation.Increasing);

            UpdateHealthDisplay();

            disciplineDisplay.Value = studentOnOpen.Discipline.ComputedValue;
        }

        private void UpdateHealthDisplay()
        {
            Health health = studentOnOpen.Health;
            healthDisplay.Value = health.InternalValue;
            healthChangeIndicator.UpdateDisplay(health.Increasing);
            healthTooltipHandler.Init(health);
        }

        private void PrepareNeedsDisplay()
        {
            // Each configured bar looks up its need by name. A name the student lacks fails the
            // assertion.
            for (int i = 0; i < needDisplays.Length; i++)
            {
                StudentProfileNeedDisplayData needDisplay = needDisplays[i];
                CharacterNeed need = studentOnOpen.Needs.GetNeed(needDisplay.NeedName);

                Assertion.AssertNotNull(need);
                needDisplay.Display.Init(need);
            }
        }

        private void PrepareSubjectsDisplay()
        {
            subjectList.Clear();
            IReadOnlyList<SubjectLearningData> subjects = studentOnOpen.SubjectLearning.Subjects;
            for (int i = 0; i < subjects.Count; i++)
            {
                subjectList.Add(subjects[i]);
            }

            if (sorter == null)
            {
                sorter = CompareSubjectAscendingOrder;
            }

            subjectList.Sort(sorter);

            // Any displays beyond the subject count are not touched and keep whatever they last
            // showed.
            Assertion.Assert(subjectDisplays.Length >= subjectList.Count);

            for (int i = 0; i < subjectList.Count; i++)
            {
                subjectDisplays[i].Init(subjectList[i]);
            }

            // The list is emptied so it holds no subject references between refreshes.
            subjectList.Clear();
        }

        private static int CompareSubjectAscendingOrder(SubjectLearningData a, SubjectLearningData b)
        {
            // This uses ordinal order by subject string, so uppercase letters sort before
            // lowercase. For example, "Math" comes before "art".
            return string.Compare(a.Subject, b.Subject, StringComparison.Ordinal);
        }

        private void UpdatePortrait()
        {
            // If the atlas is still not ready, the portrait is left unchanged rather than drawn
            // from an empty texture.
            if (packedAtlas == null)
            {
                if (!LoadTextures())
                {
                    return;
                }
            }
            
            CharacterView view = studentOnOpen.View;

            // A missing set leaves that layer's uvRect at its previous value.
            if (view.FaceSet != null)
            {
                PackedTextureEntry faceEntry = PackedTextureManager.GetPackedTextureEntry(view.FaceSet.DownSpriteId);
                faceImage.uvRect = faceEntry.UvRect;
            }

            if (view.HeadSet != null)
            {
                PackedTextureEntry headEntry = PackedTextureManager.GetPackedTextureEntry(view.HeadSet.DownSpriteId);
                headImage.uvRect = headEntry.UvRect;
            }

            if (view.BodySet != null)
            {
                PackedTextureEntry bodyEntry = PackedTextureManager.GetPackedTextureEntry(view.BodySet.DownSpriteId);
                bodyImage.uvRect = bodyEntry.UvRect;
            }
        }

        private void UpdateMotivationDisplay()
        {
            // The grid is rebuilt on every call, with one pooled row per motivation effect, each
            // showing the description and its signed effect in parentheses.
            motivationGrid.Clear();

            IReadOnlyList<MotivationEffect> effects = studentOnOpen.Motivation.Effects;

            for (int i = 0; i < effects.Count; i++)
            {
                MotivationEffect element = effects[i];

                GameObject entryObject = pool.Request(GRID_ENTRY_PREFAB);

                MotivationEffectEntry entry = entryObject.GetComponent<MotivationEffectEntry>();

                string text = element.TranslatedDescription + " (" + TextUtils.AsSignedText(element.Effect) + ")";

                entry.SetText(text);

                GridRow row = entryObject.GetComponent<GridRow>();

                motivationGrid.AddRow(row);
            }

            // The bar and the change arrow are set here as well, because Update refreshes
            // motivation only through this method.
            motivationDisplay.Value = studentOnOpen.Motivation.Value;
            motivationChangeIndicator.UpdateDisplay(studentOnOpen.Motivation.Increasing);
        }

        private void UpdateSatisfactionUnhappyThoughts()
        {
            foreach (SatisfactionNeed element in studentOnOpen.Satisfaction.SatisfactionNeedsList)
            {
                if (element.Value <= element.Threshold)
                {
                    SatisfactionNeedType needType = SatisfactionNeedType.Convert(element.EnumId);

                    GameObject entryObject = pool.Request(GRID_ENTRY_PREFAB);

                    MotivationEffectEntry entry = entryObject.GetComponent<MotivationEffectEntry>();

                    UNHAPPY_THOUGHT_FORMAT.SetParameter(0, needType.StringId);

                    entry.SetText(LocalizationCenter.GetTranslation(UNHAPPY_THOUGHT_FORMAT.ToString()) ?? "");

                    GridRow row = entryObject.GetComponent<GridRow>();

                    motivationGrid.AddRow(row);
                }
            }
        }

        private void OnClose(ISignalParameters parameters)
        {
            // The marker is detached from the character before it is hidden, so it is not left
            // parented under them.
            selectionIndicator.transform.SetParent(null);
            selectionIndicator.Deactivate();

            for (int i = 0; i < needDisplays.Length; i++)
            {
                needDisplays[i].Display.Clear();
            }

            // This stops the periodic refresh in Update.
            opened = false;
        }

        private void Close(ISignalParameters parameters)
        {
            GameSignals.CLOSE_STUDENT_PROFILE.Dispatch();
        }

        /// <summary>
        /// The timers only advance while the panel is open. The display timer is checked first, so
        /// the early return for the status timer never skips the 3-second refresh.
        /// </summary>
        void Update()
        {
            if (!opened)
            {
                return;
            }

            updateDisplayTimer.Update();

            if (updateDisplayTimer.HasElapsed())
            {
                UpdateMotivationDisplay();
                UpdateHealthDisplay();

                updateDisplayTimer.Reset();
            }

            updateStatusTimer.Update();

            if (!updateStatusTimer.HasElapsed())
            {
                return;
            }

            UpdateStatus();

            updateStatusTimer.Reset();
        }

        /// <summary>
        /// The name is always written to the character. The achievement is reported only when a
        /// name was recorded at the last refresh and the new name differs from it. currentName is
        /// not updated here, so later edits are still compared with the name shown when the panel
        /// was refreshed.
        /// </summary>
        public void UpdateStudentName(string newName)
        {
            studentOnOpen.Character.CharacterName = newName;

            if (string.IsNullOrEmpty(currentName))
            {
                return;
            }

            if (newName.EqualsFast(currentName))
            {
                return;
            }

            GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(
                new AchievementRequirementParams("ChangeCharacterName"));
        }
    }
}
