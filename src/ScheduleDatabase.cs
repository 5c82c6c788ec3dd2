/*
 * Holds a timetable per year level and answers schedule queries from them: classroom and teacher
 * schedule sets, the full sorted entry list, the rotation setting, and whether recess or lunch
 * falls at an hour. Change signals only set a dirty flag, which Update consumes at most once per
 * frame. The rebuild runs only after deserialization has finished, then reassigns special rooms
 * and announces the update. On a new day, a new school year or on request, it scans classrooms
 * that have students for cells lacking a teacher and updates the to-do panel. It either allows one
 * reschedule or posts no-teacher notifications per year level.
 */
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class ScheduleDatabase : SignalHandlerAcademiaComponent
    {
        [SerializeField]
        private ScheduleHandler[] schedules;

        private int signalCount;
        /// <summary>
        /// Set by DESERIALIZATION_DONE and cleared by CLEAR_ALL. Schedule rebuilds return early
        /// while it is false.
        /// </summary>
        private bool isDeserializationDone;

        /// <summary>
        /// A single-element argument array reused for notifications and the to-do task, holding
        /// either a year-level description or a classroom count.
        /// </summary>
        private readonly object[] messageParameter = new object[1];
        /// <summary>
        /// Counts teacherless slots found by GetClassroomWithEmptySchedule or reported through
        /// NOTIFY_EMPTY_SCHEDULE_SLOT. A scan acts only when it is positive and then resets it to
        /// zero.
        /// </summary>
        private int emptyScheduleSlot;

        /// <summary>
        /// Rebuilt on each GetAllScheduleEntries query and returned directly, so every caller gets
        /// this same list.
        /// </summary>
        private readonly System.Collections.Generic.List<ScheduleEntry> allEntriesSet = new System.Collections.Generic.List<ScheduleEntry>(80);
        private readonly SimpleList<string> emptyYears = new SimpleList<string>(4);

        private readonly SimpleList<Classroom> emptyClassrooms = new SimpleList<Classroom>();

        /// <summary>
        /// Set on a new day so that the first scan finding empty slots requests a schedule update
        /// and rescans, instead of notifying.
        /// </summary>
        private bool willReschedule;
        private bool isScheduleUpdateDirty;

        protected override void Awake()
        {
            base.Awake();

            Assertion.AssertNotNull(schedules);

            // Resolves the zone id to a classroom and returns its cached or newly built set, or
            // null when the classroom has no section in its year's timetable.
            QueryManager.RegisterProvider<GetClassroomSchedule, ScheduleSet>(request =>
            {
                var classroom = ClassroomManager.GetClassroomWithZoneId(request.ClassroomId);
                return GetScheduleSetWithClassroom(classroom);
            });
            QueryManager.RegisterProvider<GetTeacherSchedule, ScheduleSet>(request =>
            {
                return GetScheduleSetWithTeacher(request.TeacherId);
            });
            QueryManager.RegisterProvider<GetScheduleRuleSwitch, int>(request =>
            {
                // Index 0 holds year level 1.
                return schedules[request.YearLevel - 1].SwitchEvery;
            });
            // Every query rebuilds allEntriesSet before handing it out.
            QueryManager.RegisterProvider<GetAllScheduleEntries, System.Collections.Generic.IReadOnlyList<ScheduleEntry>>(_ =>
            {
                ResolveAllScheduleEntries();
                return allEntriesSet;
            });
            // Slot indices map to hours starting at 8, so index 4 means hour 12. The answer is
            // true if any year level has recess in that slot.
            GameQueries.IS_RECESS_AT_HOUR.RegisterProvider(hour =>
            {
                foreach (var schedule in schedules)
                {
                    if (schedule.RecessIndex + 8 == hour)
                    {
                        return true;
                    }
                }
                return false;
            });
            GameQueries.IS_LUNCH_AT_HOUR.RegisterProvider(hour =>
            {
                foreach (var schedule in schedules)
                {
                    if (schedule.LunchIndex + 8 == hour)
                    {
                        return true;
                    }
                }
                return false;
            });
            // Year levels start at 1. A level above the number of timetables answers false.
            GameQueries.IS_RECESS_AT_HOUR_FOR_YEAR_LEVEL.RegisterProvider(param =>
            {
                if (param.yearLevel > schedules.Length)
                {
                    return false;
                }
                return schedules[param.yearLevel - 1].RecessIndex + 8 == param.hour;
            });
            GameQueries.IS_LUNCH_AT_HOUR_FOR_YEAR_LEVEL.RegisterProvider(param =>
            {
                if (param.yearLevel > schedules.Length)
                {
                    return false;
                }
                return schedules[param.yearLevel - 1].LunchIndex + 8 == param.hour;
            });

            AddSignalListener(GameSignals.CLASSROOM_CHANGED, OnClassroomChanged);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnDeserializationDone);
            AddSignalListener(GameSignals.UPDATE_SCHEDULE, MarkDirty);
            // A language change rebuilds the displays and re-sends the translated to-do task using
            // the last counted empty classrooms.
            AddSignalListener(GameSignals.LANGUAGE_CHANGED, _ =>
            {
                MarkDirty(null);
                DispatchOtherTask(emptyClassrooms.Count);
            });
            AddSignalListener(GameSignals.NOTIFY_EMPTY_SCHEDULE_SLOT, OnNotifyEmptyScheduleSlot);
            AddSignalListener(GameSignals.CHECK_EMPTY_SCHEDULE_SLOT, OnCheckEmptyScheduleSlot);
            AddSignalListener(GameSignals.DAY_CHANGED, OnNewDay);
            AddSignalListener(GameSignals.START_SCHOOL_YEAR, OnNewDay);
            AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
            // Special rooms are reassigned whenever zones are checked or removed, without a full
            // rebuild.
            AddSignalListener(GameSignals.ZONE_REQUIREMENTS_CHECKED, _ => AssignSpecialZones());
            AddSignalListener(GameSignals.ZONE_REMOVED, _ => AssignSpecialZones());
        }

        private void OnClearAll(ISignalParameters parameters)
        {
            isDeserializationDone = false;
        }

        private void OnClassroomChanged(ISignalParameters parameters)
        {
            // Indexes four year levels directly. Each level's PreviousYearsSections is the total
            // number of sections in the levels below it: e.g. 3, 2 and 4 sections give levels two
            // to four 3, 5 and 9.
            var count1 = schedules[0].Sections.Count;
            var count2 = schedules[1].Sections.Count;
            var count3 = schedules[2].Sections.Count;

            schedules[1].PreviousYearsSections = count1;
            schedules[2].PreviousYearsSections = count1 + count2;
            schedules[3].PreviousYearsSections = count1 + count2 + count3;

            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }

        private void MarkDirty(ISignalParameters parameters)
        {
            isScheduleUpdateDirty = true;
        }

        private void Update()
        {
            if (isScheduleUpdateDirty)
            {
                UpdateSchedule();
                // The flag is cleared even when UpdateSchedule returned early before
                // deserialization; OnDeserializationDone then requests its own update.
                isScheduleUpdateDirty = false;
            }
        }

        private void UpdateSchedule()
        {
            if (!isDeserializationDone)
            {
                return;
            }

            // Teacher schedule sets are cleared first, so they are rebuilt from the refreshed
            // cells.
            GameSignals.CLEAR_TEACHER_SCHEDULE_SET.Dispatch();

            for (var i = 0; i < schedules.Length; i++)
            {
                var previousYearsSections = 0;
                // Each level is refreshed with the summed InvalidClassrooms of the levels before
                // it: e.g. 1, 0 and 2 give offsets 0, 1, 1 and 3.
                for (int j = 0; j <= i - 1; j++)
                {
                    previousYearsSections += schedules[j].InvalidClassrooms;
                }

                schedules[i].RefreshAllDisplay(previousYearsSections);
            }

            // Special rooms are assigned after the refresh, so the refreshed cells receive them
            // before listeners hear of the update.
            AssignSpecialZones();
            GameSignals.SCHEDULE_ENTRIES_UPDATED.Dispatch();
            GameSignals.UPDATE_TEACHER_SCHEDULE_DISPLAY.Dispatch();
        }

        /// <summary>
        /// Each class of a subject that a special room serves is held in such a usable room, the
        /// sections taking the rooms in turn, for its students and teacher alike; in its classroom
        /// when the school has none.
        /// </summary>
        private void AssignSpecialZones()
        {
            // The section counter is not reset per year level, so numbering continues across
            // levels in timetable order.
            int section = 0;
            foreach (var schedule in schedules)
            {
                foreach (var display in schedule.Sections.Values)
                {
                    foreach (var cell in display.CellDisplay)
                    {
                        cell.ScheduleData.SpecialZone = SpecialRooms.ResolveZone(cell.ScheduleData.SubjectId, section);
                    }
                    section++;
                }
            }
        }

        private void OnNewDay(ISignalParameters parameters)
        {
            // A new day and a new school year both allow one reschedule before the scan.
            willReschedule = true;
            OnCheckEmptyScheduleSlot(null);
        }

        private void OnCheckEmptyScheduleSlot(ISignalParameters parameters)
        {
            var allClassrooms = QueryManager.Query<GetAllClassrooms,
                System.Collections.Generic.IEnumerable<Classroom>>(GetAllClassrooms.INSTANCE);

            emptyYears.Clear();
            // A slot for each year level, empty until a class of that level lacks a teacher.
            for (int i = 0; i < schedules.Length; i++)
            {
                emptyYears.Add(null);
            }
            emptyClassrooms.Clear();

            // Only classrooms with students are checked. Each is listed at most once, however many
            // empty cells it has, and its level's description is recorded for the notification.
            foreach (var classroom in allClassrooms)
            {
                if (classroom.HasStudents())
                {
                    var emptyClassroom = GetClassroomWithEmptySchedule(classroom);
                    if (emptyClassroom != null)
                    {
                        emptyClassrooms.Add(emptyClassroom);
                        emptyYears[emptyClassroom.YearLevel - 1] = emptyClassroom.YearLevelDescription;
                    }
                }
            }

            // The to-do panel is updated on every scan; with zero empty classrooms this sends the
            // hidden form of the task.
            DispatchOtherTask(emptyClassrooms.Count);

            // With willReschedule set, empty slots trigger one schedule update and a recursive
            // rescan. The flag is cleared first, so that rescan notifies instead of recursing
            // again.
            if (emptyScheduleSlot > 0)
            {
                emptyScheduleSlot = 0;
                if (willReschedule)
                {
                    willReschedule = false;
                    GameSignals.UPDATE_SCHEDULE.Dispatch();
                    OnCheckEmptyScheduleSlot(null);
                }
                else
                {
                    // When all four levels have gaps, one notification names all year levels;
                    // otherwise there is one notification per level with gaps.
                    if (!string.IsNullOrEmpty(emptyYears[0]) &&
                        !string.IsNullOrEmpty(emptyYears[1]) &&
                        !string.IsNullOrEmpty(emptyYears[2]) &&
                        !string.IsNullOrEmpty(emptyYears[3]))
                    {
                        DispatchNoTeacherNotification(emptyClassrooms, LocalizationCenter.GetTranslation("Schedule/AllYearLevel"));
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (!string.IsNullOrEmpty(emptyYears[i]))
                            {
                                DispatchNoTeacherNotification(emptyClassrooms, emptyYears[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Focus goes to a random tile of the first empty classroom found, set together with that
        /// classroom's year level. With no empty classroom, the position falls back to the origin.
        /// </summary>
        private void DispatchNoTeacherNotification(SimpleList<Classroom> emptyClassrooms, string messageParameter)
        {
            if (emptyClassrooms.Count > 0)
            {
                var classroom = emptyClassrooms.Buffer[0];
                var tile = TileUtils.ResolveTile(classroom.Zone.GetRandomPosition());
                ScheduleEntryFocusResolver.INSTANCE.Position = tile.Cell.centerWorldPosition;
                ScheduleEntryFocusResolver.INSTANCE.YearLevel = classroom.YearLevel;
            }
            else
            {
                ScheduleEntryFocusResolver.INSTANCE.Position = Vector3.zero;
            }
            this.messageParameter[0] = messageParameter;
            NotificationManager.AddNotification("Schedule/NoTeacherNotification", this.messageParameter, false,
                ScheduleEntryFocusResolver.INSTANCE);
        }

        private void DispatchOtherTask(int emptyClassroomsCount)
        {
            // A positive count shows the task with the count as its parameter; zero sends the same
            // task id with false.
            if (emptyClassroomsCount > 0)
            {
                messageParameter[0] = emptyClassroomsCount.ToString();
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter(
                    "ClassesWithNoTeacherTask",
                    LocalizationCenter.GetTranslation("ClassroomsWithNoTeachersTask"),
                    messageParameter, true
                    ));
            }
            else
            {
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("ClassesWithNoTeacherTask", false));
            }
        }

        /// <summary>
        /// Year levels are 1-based, so level 1 reads the first timetable.
        /// </summary>
        private System.Collections.Generic.Dictionary<Classroom, ScheduleDisplay> GetSections(int yearLevel)
        {
            return schedules[yearLevel - 1].Sections;
        }

        /// <summary>
        /// Stops at the first teacherless cell that is not recess or lunch, adding one slot per
        /// classroom rather than per cell. A classroom missing from its year's sections yields
        /// null.
        /// </summary>
        private Classroom GetClassroomWithEmptySchedule(Classroom classroom)
        {
            var schedule = GetSections(classroom.YearLevel).Find(classroom);
            if (schedule == null)
            {
                return null;
            }

            foreach (var display in schedule.CellDisplay)
            {
                if (display.ScheduleData.Teacher == null &&
                    !display.ScheduleData.SubjectId.EqualsFast("Recess") &&
                    !display.ScheduleData.SubjectId.EqualsFast("Lunch"))
                {
                    emptyScheduleSlot++;
                    return classroom;
                }
            }

            return null;
        }

        private ScheduleSet GetScheduleSetWithClassroom(Classroom classroom)
        {
            Assertion.AssertNotNull(classroom);

            if (classroom == null)
            {
                return null;
            }
            var sections = GetSections(classroom.YearLevel);

            if (sections == null)
            {
                return null;
            }
            var scheduleDisplay = sections.Find(classroom);
            if (scheduleDisplay == null)
            {
                return null;
            }

            return PopulateScheduleData(scheduleDisplay);
        }

        /// <summary>
        /// Returns the cached set when it already has entries. Otherwise it times each cell from
        /// its position, so cell 0 gets 8 to 9 and cell 5 gets 13 to 14, then sorts the set.
        /// </summary>
        private static ScheduleSet PopulateScheduleData(ScheduleDisplay scheduleDisplay)
        {
            if (scheduleDisplay.ScheduleSet.Count > 0)
            {
                return scheduleDisplay.ScheduleSet;
            }

            var scheduleSet = scheduleDisplay.ScheduleSet;
            scheduleSet.Clear();
            foreach (var display in scheduleDisplay.CellDisplay)
            {
                var index = scheduleDisplay.CellDisplay.IndexOf(display);
                display.ScheduleData.TimeFrom = index + 8;
                display.ScheduleData.TimeTo = index + 9;
                scheduleSet.Add(display.ScheduleData);
            }
            scheduleSet.Sort();
            return scheduleSet;
        }

        /// <summary>
        /// Uses each section's cached or rebuilt set, so entries keep the hours given there, then
        /// sorts the combined list ascending.
        /// </summary>
        private void ResolveAllScheduleEntries()
        {
            allEntriesSet.Clear();
            for (var i = 0; i < schedules.Length; i++)
            {
                foreach (var keyValue in schedules[i].Sections)
                {
                    PopulateAllScheduleEntries(keyValue.Value);
                }
            }
            allEntriesSet.Sort(ScheduleSet.SCHEDULE_ENTRY_ASCENDING_COMPARISON);
        }

        private void PopulateAllScheduleEntries(ScheduleDisplay display)
        {
            var scheduleSet = PopulateScheduleData(display);

            for (var i = 0; i < scheduleSet.Count; i++)
            {
                allEntriesSet.Add(scheduleSet.GetAt(i));
            }
        }

        /// <summary>
        /// Cached the same way as classroom sets. Otherwise it collects the pool entries taught by
        /// this teacher, then adds recess and lunch for each year level 1 to 4 that the teacher
        /// teaches.
        /// </summary>
        private ScheduleSet GetScheduleSetWithTeacher(int teacherId)
        {
            var display = TeacherAdminDepartmentManager.GetTeacherStaffInPoolWithTeacher(teacherId);
            if (display == null)
            {
                return null;
            }
            if(display.ScheduleSet.Count > 0)
            {
                return display.ScheduleSet;
            }

            var scheduleSet = display.ScheduleSet;
            scheduleSet.Clear();

            foreach (var entry in display.ScheduleEntries.Values)
            {
                if (entry.Teacher == display.Teacher)
                {
                    scheduleSet.Add(entry);
                }
            }

            for (var i = 1; i <= 4; i++)
            {
                if (display.TeachesCurrentYear(i))
                {
                    // A level's recess or lunch is added only if no entry already occupies that
                    // slot. Its times come from the level's slot index, e.g. lunch index 4 gives
                    // 12 to 13.
                    var recessIndex = schedules[i - 1].RecessIndex;
                
                    if (!display.ContainsEntryAt(recessIndex))
                    {
                        var recess = schedules[i - 1].GetScheduleData("Recess");
                        if (recess != null)
                        {
                            recess.TimeFrom = recessIndex + 8;
                            recess.TimeTo = recessIndex + 9;
                            scheduleSet.Add(recess);
                        }
                    }

                    var lunchIndex = schedules[i - 1].LunchIndex;
                    if (!display.ContainsEntryAt(lunchIndex))
                    {
                        var lunch = schedules[i - 1].GetScheduleData("Lunch");
                        if (lunch != null)
                        {
                            lunch.TimeFrom = lunchIndex + 8;
                            lunch.TimeTo = lunchIndex + 9;
                            scheduleSet.Add(lunch);
                        }
                    }
                }
            }

            scheduleSet.Sort();
            return scheduleSet;
        }

        private void OnNotifyEmptyScheduleSlot(ISignalParameters parameters)
        {
            // Lets other components add to the slot count that the next scan consumes.
            emptyScheduleSlot++;
        }

        private void OnDeserializationDone(ISignalParameters parameters)
        {
            // Enables rebuilds and requests the first one.
            isDeserializationDone = true;
            GameSignals.UPDATE_SCHEDULE.Dispatch();
        }
    }
}
