/*
 * Shows one classroom as a row in the classroom report, with its year icon, editable name, class
 * size, seat count, teaching bonus, six per-subject teacher abilities and a detention toggle. The
 * classroom is held as an Option<Classroom>, and each read or write goes through a small struct
 * matcher passed to Match; every OnNone in the file is empty, so an empty option changes nothing.
 * Init stores the classroom and registers the transfer button's lock and highlight items under an
 * id built from it, and Recycle unregisters them before returning the row to its swarm.
 * SetYearIcons has to run before UpdateDisplay, which asserts the sprite array and refills every
 * field from the classroom and its schedule.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Each row pairs with one classroom at a time; the same instance is reused through Init and
    /// Recycle.
    /// </summary>
    public class ClassroomReportGridRow : AcademiaComponent
    {
        /// <summary>
        /// Takes the owning row so that the struct can write the row's private UI fields; a new one
        /// is built on each UpdateDisplay call.
        /// </summary>
        private readonly struct UpdateDisplayMatcher : IOptionMatcher<Classroom>
        {
            private readonly ClassroomReportGridRow row;

            public UpdateDisplayMatcher(ClassroomReportGridRow row)
            {
                this.row = row;
            }


            public void OnSome(Classroom classroom)
            {
                // Year level 1 maps to index 0, so a level of 0 or one above the array length
                // throws IndexOutOfRangeException.
                row.yearIcon.sprite = row.yearIcons[classroom.YearLevel - 1];
                row.classNameField.text = classroom.Name;
                row.classSizeLabel.text = classroom.ClassSize.ToString();
                row.seatsLabel.text = classroom.SlotCount.ToString();
                // The seats colour depends on both the slot count and the class size, not on the
                // slot count alone.
                row.seatsLabel.color = TextColorDisplayUtils.ResolveTextColor(classroom.SlotCount, classroom.ClassSize);
                row.teachingBonusLabel.text = TeachingBonusUtils.ResolveTeachingBonusText(classroom.TeachingBonus, classroom.ClassSize);

                // The query object is a shared instance, so its ClassroomId has to be set right
                // before each Query or the previous row's id is used.
                GetClassroomSchedule.INSTANCE.ClassroomId = classroom.ZoneId;
                var scheduleSet = QueryManager.Query<GetClassroomSchedule, ScheduleSet>(GetClassroomSchedule.INSTANCE);

                // With no schedule there is no subject data, so all six ability displays are reset
                // to the no-teacher state.
                if (scheduleSet == null)
                {
                    row.ClearAllAbilityDisplay();
                }
                else
                {
                    row.UpdateAbilityDisplays(scheduleSet);
                }

                row.detentionToggle.isOn = classroom.IsDetentionRoom;
                // The lock overlay is visible for as long as the detention research is still
                // locked.
                row.detentionLock.SetActive(ResearchUtils.IsLocked(DETENTION_RESEARCH));
                // The two-slot array is reused on every update: slot 0 holds the feature name and
                // slot 1 holds the research name, and both are passed as tooltip body parameters.
                row.detentionTooltipParameters[0] = LocalizationCenter.GetTranslation("Detention");
                row.detentionTooltipParameters[1] = LocalizationCenter.GetTranslation(DETENTION_RESEARCH_TERM_ID);
                row.detentionTooltipDispatcher.SetBodyParameters(row.detentionTooltipParameters);
                // The fields are filled first and the row is then hidden when the classroom is not
                // Valid, so the row shows current data if it later becomes visible again.
                row.gameObject.SetActive(classroom.Valid);
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Returns a value through MatchExplicit: the classroom's bonus, or 0 when the option is
        /// empty, so ability sums still work without a classroom.
        /// </summary>
        private readonly struct GetTeachingBonus : IFuncOptionMatcher<Classroom, int>
        {
            public int OnSome(Classroom classroom)
            {
                return classroom.TeachingBonus;
            }

            public int OnNone()
            {
                return 0;
            }
        }

        private readonly struct ToggleDetentionMatcher : IOptionMatcher<Classroom>
        {
            private readonly bool isDetentionRoom;

            public ToggleDetentionMatcher(bool isDetentionRoom)
            {
                this.isDetentionRoom = isDetentionRoom;
            }

            public void OnSome(Classroom classroom)
            {
                classroom.IsDetentionRoom = isDetentionRoom;
            }

            public void OnNone()
            {
            }
        }

        private readonly struct SetNameMatcher : IOptionMatcher<Classroom>
        {
            private readonly string newName;

            public SetNameMatcher(string newName)
            {
                this.newName = newName;
            }

            public void OnSome(Classroom classroom)
            {
                classroom.Name = newName;
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Centres the camera on the world position of the tile under the zone's center.
        /// </summary>
        private readonly struct FocusClassroomMatcher : IOptionMatcher<Classroom>
        {
            public void OnSome(Classroom classroom)
            {
                var tile = TileUtils.ResolveTile(classroom.Zone.Center);
                GameSignals.SET_CAMERA_FOCUS.Dispatch(new SetCameraFocus(tile.Cell.centerWorldPosition));
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// Opens the transfer panel first and then sends it the zone id and year level of this
        /// classroom.
        /// </summary>
        private readonly struct OpenTransferClassroomMatcher : IOptionMatcher<Classroom>
        {
            public void OnSome(Classroom classroom)
            {
                GameSignals.OPEN_TRANSFER_CLASSROOM.Dispatch();
                GameSignals.TRANSFER_CLASSROOM_PARAMETER.Dispatch(new TransferClassroomParameter(classroom.ZoneId, classroom.YearLevel));
            }

            public void OnNone()
            {
            }
        }

        /// <summary>
        /// The research key passed to ResearchUtils.IsLocked; the constant below is the
        /// localization key for that research's display name.
        /// </summary>
        private const string DETENTION_RESEARCH = "DetentionRooms";
        private const string DETENTION_RESEARCH_TERM_ID = "Research/DetentionRooms";

        [SerializeField]
        private Image yearIcon;

        [SerializeField]
        private InputField classNameField;

        [SerializeField]
        private Text classSizeLabel;

        [SerializeField]
        private Text seatsLabel;

        [SerializeField]
        private Text teachingBonusLabel;

        [SerializeField]
        private ClassroomReportTeacherAbilityDisplay mathAbilityDisplay;

        [SerializeField]
        private ClassroomReportTeacherAbilityDisplay scienceAbilityDisplay;

        [SerializeField]
        private ClassroomReportTeacherAbilityDisplay historyAbilityDisplay;

        [SerializeField]
        private ClassroomReportTeacherAbilityDisplay languageAbilityDisplay;

        [SerializeField]
        private ClassroomReportTeacherAbilityDisplay artAbilityDisplay;

        [SerializeField]
        private ClassroomReportTeacherAbilityDisplay peAbilityDisplay;

        [SerializeField]
        private Toggle detentionToggle;

        [SerializeField]
        private GameObject detentionLock;

        [SerializeField]
        private PointerFollowingTooltipDispatcher detentionTooltipDispatcher;

        [SerializeField]
        private UiLockItem transferButtonLockItem;

        [SerializeField]
        private UiHighlightItem transferButtonHighlightItem;

        /// <summary>
        /// Maps subject id to its display and is filled in Awake with six keys; schedule SubjectId
        /// strings must match these keys for their abilities to be shown.
        /// </summary>
        private readonly Dictionary<string, ClassroomReportTeacherAbilityDisplay> abilityDisplayMap = new Dictionary<string, ClassroomReportTeacherAbilityDisplay>(6);

        private Option<Classroom> classroom;
        private Sprite[] yearIcons;
        private SwarmItem swarm;
        private Transform selfTransform;
        /// <summary>
        /// Only stored and returned here; callers set it.
        /// </summary>
        private int cachedClassSize;

        private readonly object[] detentionTooltipParameters = new object[2];

        /// <summary>
        /// Built from InitMatcher on the first Init and reused after that, so later calls create no
        /// new delegate.
        /// </summary>
        private System.Action<Classroom> initMatcher;

        private void Awake()
        {
            Assertion.AssertNotNull(yearIcon);
            Assertion.AssertNotNull(classNameField);
            Assertion.AssertNotNull(classSizeLabel);
            Assertion.AssertNotNull(seatsLabel);
            Assertion.AssertNotNull(teachingBonusLabel);
            Assertion.AssertNotNull(mathAbilityDisplay);
            Assertion.AssertNotNull(scienceAbilityDisplay);
            Assertion.AssertNotNull(historyAbilityDisplay);
            Assertion.AssertNotNull(languageAbilityDisplay);
            Assertion.AssertNotNull(artAbilityDisplay);
            Assertion.AssertNotNull(peAbilityDisplay);
            Assertion.AssertNotNull(detentionToggle);
            Assertion.AssertNotNull(detentionLock);
            Assertion.AssertNotNull(detentionTooltipDispatcher);
            Assertion.AssertNotNull(transferButtonLockItem);
            Assertion.AssertNotNull(transferButtonHighlightItem);
            abilityDisplayMap["Math"] = mathAbilityDisplay;
            abilityDisplayMap["Science"] = scienceAbilityDisplay;
            abilityDisplayMap["History"] = historyAbilityDisplay;
            abilityDisplayMap["Language"] = languageAbilityDisplay;
            abilityDisplayMap["Art"] = artAbilityDisplay;
            abilityDisplayMap["PE"] = peAbilityDisplay;
            // Cached for Recycle, which hands the row back to its pool.
            swarm = this.GetRequiredComponent<SwarmItem>();
            selfTransform = transform;
        }

        public void Init(Classroom classroom)
        {
            this.classroom = Option<Classroom>.AsOption(classroom);

            // Registers the transfer button ids only when the option holds a classroom.
            this.classroom.Match(initMatcher ?? (initMatcher = InitMatcher));
        }

        public void SetYearIcons(Sprite[] yearIcons)
        {
            this.yearIcons = yearIcons;
        }

        public void UpdateDisplay()
        {
            Assertion.AssertNotNull(yearIcons);

            classroom.Match(new UpdateDisplayMatcher(this));
        }

        private void UpdateAbilityDisplays(ScheduleSet scheduleSet)
        {
            var count = scheduleSet.Count;
            // Read once before the loop: the bonus, or 0 when there is no classroom.
            var teachingBonus = classroom.MatchExplicit<GetTeachingBonus, int>(new GetTeachingBonus());

            for (var i = 0; i < count; i++)
            {
                var scheduleData = scheduleSet.GetAt(i) as ScheduleData;
                Assertion.AssertNotNull(scheduleData);

                // Subjects with no entry in the map come back null and are skipped.
                var abilityDisplay = abilityDisplayMap.Find(scheduleData.SubjectId);

                if (abilityDisplay == null) continue;

                // A slot without a teacher, or a teacher without the subject's ability, shows the
                // no-teacher state.
                if (scheduleData.Teacher == null)
                {
                    abilityDisplay.ShowAsNoTeacher();
                    continue;
                }

                var ability = scheduleData.Teacher.Abilities.GetAbility(scheduleData.SubjectId);

                if (ability == null)
                {
                    abilityDisplay.ShowAsNoTeacher();
                    continue;
                }

                // The left value is the teacher's own points and the right adds the classroom
                // bonus; e.g. 5 points and a bonus of -7 gives -2, which the display clamps to 0.
                abilityDisplay.UpdateDisplay(ability.PointWithBonus, ability.PointWithBonus + teachingBonus);
            }
        }

        /// <summary>
        /// Used when there is no schedule at all; with a schedule, subjects it does not list keep
        /// whatever they showed before.
        /// </summary>
        private void ClearAllAbilityDisplay()
        {
            foreach (var keyValuePair in abilityDisplayMap)
            {
                keyValuePair.Value.ShowAsNoTeacher();
            }
        }

        /// <summary>
        /// Write-only, and the count-changed signal is sent even when the option is empty.
        /// </summary>
        public bool ToggleDetention
        {
            set
            {
                classroom.Match(new ToggleDetentionMatcher(value));
                GameSignals.DETENTION_ROOM_COUNT_CHANGED.Dispatch();
            }
        }

        public string ClassName
        {
            set
            {
                classroom.Match(new SetNameMatcher(value));
            }
        }

        public Option<Classroom> Classroom => classroom;

        public int CachedClassSize
        {
            get => cachedClassSize;
            set => cachedClassSize = value;
        }

        /// <summary>
        /// Both UI items are unregistered and their ids cleared before the row goes back to the
        /// pool, so a reused row starts with no id.
        /// </summary>
        public void Recycle()
        {
            transferButtonLockItem.Unregister();
            transferButtonLockItem.ClearId();

            transferButtonHighlightItem.Unregister();
            transferButtonHighlightItem.ClearId();

            swarm.Recycle();
        }

        public void SetAsLastSibling()
        {
            selfTransform.SetAsLastSibling();
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a subject outside the six keys; a slot with
        /// no teacher returns int.MinValue.
        /// </summary>
        public int GetModifiedAbility(string subject)
        {
            return abilityDisplayMap[subject].ModifiedValue;
        }

        public ClassroomReportTeacherAbilityDisplay GetAbilityDisplay(string subject)
        {
            return abilityDisplayMap[subject];
        }

        public void FocusClassroom()
        {
            // WorldMap and CameraBinding cannot handle respective center and edge pan at the same time currently.
            // Sometimes result in sliding between 2 coords. So close the panel before pan...
            GameSignals.TOGGLE_OFF_REPORTS_PANEL.Dispatch();
            // Both signals go out before the camera focus is dispatched.
            GameSignals.HIDE_TOOLTIP.Dispatch();
            classroom.Match(new FocusClassroomMatcher());
        }

        public void OpenTransferClassroom()
        {
            GameSignals.HIDE_TOOLTIP.Dispatch();
            classroom.Match(new OpenTransferClassroomMatcher());
        }

        /// <summary>
        /// For year level 2 in zone 15, the id becomes "ClassroomRow.2.15.Transfer", which is
        /// unique per classroom as long as zone ids are unique.
        /// </summary>
        private void InitMatcher(Classroom classroom)
        {
            var id = $"ClassroomRow.{classroom.YearLevel}.{classroom.ZoneId}.Transfer";

            transferButtonLockItem.Id = id;
            transferButtonLockItem.Register();

            transferButtonHighlightItem.Id = id;
            transferButtonHighlightItem.Register();
        }
    }
}
