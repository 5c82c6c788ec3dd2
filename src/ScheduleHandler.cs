/*
 * Keeps the schedule rows of one year level. A pooled ScheduleDisplay is added when a classroom of
 * that year appears or moves into the year, and recycled when it leaves; RefreshAllDisplay
 * rebuilds the rows in section order and hides invalid classrooms. The handler holds the year's
 * recess and lunch slots and its teacher-switch interval, persists them, and applies the slots to
 * each row through CheckChangedSubject. Signals that change these values, or that may change a
 * classroom's validity or its teachers, end in an UPDATE_SCHEDULE dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Common;
using Common.Phase;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;
using Signal = Common.Signal.Signal;

namespace Game
{
	public class ScheduleHandler : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Each row's section index is the count at the moment it was added.
		/// </summary>
		private readonly Dictionary<Classroom, ScheduleDisplay> sections = new Dictionary<Classroom, ScheduleDisplay>();
		private readonly Dictionary<int, ScheduleDisplay> sortedSections = new Dictionary<int, ScheduleDisplay>();
		private readonly List<int> sortedKeys = new List<int>();
		
		[SerializeField]
		private int yearLevel;
		
		[SerializeField]
		private string prefabName = "SectionScheduleDisplay";
		[SerializeField]
		private PrefabManager pool;
		[SerializeField]
		private RectTransform contentRoot;
		[SerializeField]
		private RectTransform endBorderLine;

		/// <summary>
		/// The defaults match the slots where ScheduleDisplay finds recess (2) and lunch (4); when
		/// both indices equal them, rows keep their rotated order.
		/// </summary>
		private const int ORIG_LUNCH_INDEX = 4;
		private int origRecessIndex = 2;
		private int recessIndex = 2;
		private int lunchIndex = 4;
		private int switchEvery = 1;

		/// <summary>
		/// Added to each row's section number in rotations and teacher picks.
		/// </summary>
		private int previousYearsSections;
		private int invalidClassrooms;
		/// <summary>
		/// Tile ids whose removal in OnObjectRemoved can prompt a schedule update.
		/// </summary>
		private readonly string[] classroomObjects = { "StudentChair", "OfficeTable", "Chalkboard" };

		private static readonly InstanceWriter SCHEDULE_HANDLER_WRITER = new InstanceWriter(typeof(ScheduleHandler));

		private static readonly InstanceLoader SCHEDULE_HANDLER_LOADER = new InstanceLoader(typeof(ScheduleHandler));

		private int signalCount = 0;

		[SerializeField]
		private ScheduleRuleSwitch scheduleRuleSwitch;

		private const string RECESS = "Recess";
		private const string LUNCH = "Lunch";

		public Dictionary<Classroom, ScheduleDisplay> Sections
		{
			get { return sections; }
		}

		[Persist(0)]
		public int YearLevel
		{
			get { return yearLevel; }
			set { yearLevel = value; }
		}

		[Persist(2)]
		public int RecessIndex
		{
			get { return recessIndex; }
			set { recessIndex = value; }
		}

		[Persist(4)]
		public int LunchIndex
		{
			get { return lunchIndex; }
			set { lunchIndex = value; }
		}

		public int PreviousYearsSections
		{
			get { return previousYearsSections; }
			set { previousYearsSections = value; }
		}

		public int InvalidClassrooms
		{
			get { return invalidClassrooms; }
			set { invalidClassrooms = value; }
		}

		[Persist(1)]
		public int SwitchEvery
		{
			get { return switchEvery; }
			set { switchEvery = value; }
		}

		protected override void Awake()
		{
			base.Awake();

			Assertion.Assert(yearLevel != 0);
			Assertion.AssertNotNull(pool);
			Assertion.AssertNotNull(contentRoot);
			Assertion.AssertNotNull(endBorderLine);
			Assertion.AssertNotNull(prefabName);

			Assertion.AssertNotNull(scheduleRuleSwitch);

			AddSignalListener(GameSignals.CLASSROOM_ADDED, OnClassroomAdded);
			AddSignalListener(GameSignals.CLASSROOM_REMOVED, OnClassroomRemoved);
			AddSignalListener(GameSignals.MOVE_SCHEDULE_CLASSROOM_YEAR, OnMoveScheduleClassroomYear);
			AddSignalListener(GameSignals.DETENTION_ROOM_COUNT_CHANGED, OnDetentionRoomCountChanged);
			// Opening the panel reuses the dismissal refresh, so dismissal cells are redrawn on
			// each open.
			AddSignalListener(GameSignals.OPEN_SCHEDULE_PANEL, OnDetentionRoomCountChanged);
			AddSignalListener(GameSignals.ZONE_REQUIREMENTS_CHECKED, OnZoneRequirementsChecked);
			AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
			SchedulePanelSignals.SUBJECT_ORDER_CHANGED.AddListener(OnSubjectOrderChanged);
			GameSignals.TEACHER_SWITCH.AddListener(OnTeacherSwitch);
			GameSignals.ADD_TRANSFEREE_STUDENTS.AddListener(OnAddStudents);
		}

		private void OnObjectRemoved(ISignalParameters parameters)
		{
			ObjectData objData = parameters.GetParameter("ObjectData") as ObjectData;
			
			if (objData.Layer.EqualsFast("Tasks") || objData.IsDismantleMarker()) return;

			bool flag = false;
			for (int i = 0; i < classroomObjects.Length; i++)
			{
				if (objData.TileData.Id.EqualsFast(classroomObjects[i]))
				{
					flag = true;
					break;
				}
			}

			if (!flag) return;

			// One update is dispatched if any tracked classroom is now invalid; the break prevents
			// duplicates.
			foreach (KeyValuePair<Classroom, ScheduleDisplay> section in sections)
			{
				if (section.Key.Valid) continue;

				GameSignals.UPDATE_SCHEDULE.Dispatch();
				break;
			}
		}

		private static void OnZoneRequirementsChecked(ISignalParameters parameters)
		{
			Zone zone = parameters.GetParameter("Zone") as Zone;

			// Only zones that belong to a classroom and have completed requirements cause an
			// update.
			if (zone == null || ClassroomManager.GetClassroomWithZoneId(zone.Id) == null || !zone.RequirementsCompleted)
				return;
			GameSignals.UPDATE_SCHEDULE.Dispatch();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			SchedulePanelSignals.SUBJECT_ORDER_CHANGED.RemoveListener(OnSubjectOrderChanged);
			GameSignals.ADD_TRANSFEREE_STUDENTS.RemoveListener(OnAddStudents);
			GameSignals.TEACHER_SWITCH.RemoveListener(OnTeacherSwitch);
		}

		private void OnDetentionRoomCountChanged(ISignalParameters parameters)
		{
			foreach (ScheduleDisplay section in sections.Values)
			{
				section.UpdateDismissalCell();
			}
		}

		private void OnAddStudents(AddTransfereeStudents parameter)
		{
			GameSignals.CLEAR_TEACHER_SCHEDULE_SET.Dispatch();
			GameSignals.UPDATE_SCHEDULE.Dispatch();
		}

		private void OnClassroomAdded(ISignalParameters parameters)
		{
			Classroom classroom = parameters.GetParameter("Classroom") as Classroom;
			if (classroom.YearLevel != yearLevel) return;

			AddScheduleDisplay(classroom);
			GameSignals.CLASSROOM_CHANGED.Dispatch();
		}

		private void OnClassroomRemoved(ISignalParameters parameters)
		{
			Classroom classroom = parameters.GetParameter("Classroom") as Classroom;
			if (classroom.YearLevel != yearLevel) return;

			RemoveScheduleDisplay(classroom);
			GameSignals.CLASSROOM_CHANGED.Dispatch();
		}

		private void OnMoveScheduleClassroomYear(ISignalParameters parameters)
		{
			Classroom classroom = parameters.GetParameter("Classroom") as Classroom;

			// Removal comes first and does nothing when the classroom isn't tracked, so only the
			// handler of its new year re-adds it.
			RemoveScheduleDisplay(classroom);

			if (classroom.YearLevel != yearLevel) return;

			AddScheduleDisplay(classroom);
			GameSignals.CLEAR_TEACHER_SCHEDULE_SET.Dispatch();
			GameSignals.CLASSROOM_CHANGED.Dispatch();
		}

		private void AddScheduleDisplay(Classroom classroom)
		{
			GameObject scheduleObject = pool.Request(prefabName);
			scheduleObject.transform.SetParent(contentRoot);
			ScheduleDisplay scheduleDisplay = scheduleObject.GetComponent<ScheduleDisplay>();
			// The row's section index is the count before it is added, so sections are numbered 0,
			// 1, 2 in order of arrival.
			scheduleDisplay.Init(classroom, sections.Count);

			// Example: the third section of a year with 5 previous sections rotates by 2 + 5 = 7,
			// which ScheduleDisplay reduces to 1 with 6 subject cells.
			scheduleDisplay.CascadeSubject(sections.Count + previousYearsSections);
			// Moved recess and lunch slots are applied after the rotation, which leaves them at
			// their current indices.
			CheckChangedSubject(scheduleDisplay);
			scheduleDisplay.UpdateDisplay();

			sections.Add(classroom, scheduleDisplay);

			endBorderLine.SetAsLastSibling();
		}

		private void RemoveScheduleDisplay(Classroom classroom)
		{
			sections.TryGetValue(classroom, out var removedSection);
			if (removedSection == null) return;
			
			// The sibling index is the row's position under contentRoot; it is used both to undo
			// the row's rotation and to renumber the rows after it.
			int index = removedSection.transform.GetSiblingIndex();
			// Reset restores name order with recess at 2 and lunch at 4, so the pooled row starts
			// from its default order.
			removedSection.CascadeSubject(index, reverse: true, reset: true);
			removedSection.Recycle();
			sections.Remove(classroom);
			OrganizeSchedule(index);
			GameSignals.CLASSROOM_CHANGED.Dispatch();
		}

		/// <summary>
		/// Orders schedules into the correct sequence and catches up to orphaned ones
		/// </summary>
		private void OrganizeSchedule(int startingIndex)
		{
			if (startingIndex >= sections.Count) return;

			int childIndex = 0;
			foreach (RectTransform rectTransform in contentRoot)
			{
				// Each row at or after startingIndex drops its section index by one and rotates
				// back one step to match its new position. Children without a ScheduleDisplay,
				// such as the end border, are skipped.
				if (childIndex < startingIndex)
				{
					++childIndex;
					continue;
				}

				ScheduleDisplay scheduleDisplay = rectTransform.GetComponent<ScheduleDisplay>();
				if (scheduleDisplay != null)
				{
					--scheduleDisplay.SectionIndex;
					scheduleDisplay.CascadeSubject(1, true);
					scheduleDisplay.UpdateDisplay();
				}
				++childIndex;
			}
		}

		public void RefreshAllDisplay(int previousInvalidClassrooms)
		{
			int invalidClassCount = 0;
			// Using a sortedSection in case some classroom is invalid in between.
			sortedSections.Clear();
			sortedKeys.Clear();
			foreach (ScheduleDisplay sd in sections.Values)
			{
				// Section indices must be unique, or Add throws.
				sortedSections.Add(sd.SectionIndex, sd);
				sortedKeys.Add(sd.SectionIndex);
			}

			sortedKeys.Sort((a, b) => a - b);
			foreach (int sectionIndex in sortedKeys)
			{
				ScheduleDisplay scheduleDisplay = sortedSections[sectionIndex];
				Classroom classroom = scheduleDisplay.Classroom;
				// Invalid classrooms are hidden and counted, so later valid rows close the gap.
				// Example: rows 0, 1 and 2 with row 1 invalid, previousYearsSections 4 and
				// previousInvalidClassrooms 1 make row 2 rotate by 2 + 4 - 1 - 1 = 4.
				scheduleDisplay.gameObject.SetActive(classroom.Valid);

				if (!classroom.Valid)
				{
					++invalidClassCount;
					continue;
				}

				// We need to cascade down then up for old classrooms (created before this update) to save the cell display.
				scheduleDisplay.CascadeSubject(scheduleDisplay.SectionIndex + previousYearsSections - invalidClassCount -
				                               previousInvalidClassrooms, reverse: true, reset: true);
				scheduleDisplay.CascadeSubject(scheduleDisplay.SectionIndex + previousYearsSections - invalidClassCount -
				                               previousInvalidClassrooms);
				// The teacher offset passed to UpdateDisplay is the rotation amount without the
				// row's own section index.
				CheckChangedSubject(scheduleDisplay);
				scheduleDisplay.UpdateDisplay(
					previousYearsSections - invalidClassCount - previousInvalidClassrooms);
			}

			invalidClassrooms = invalidClassCount;
		}

		private void OnSubjectOrderChanged(SubjectOrderChanged parameter)
		{
			if (parameter.yearLevel != yearLevel) return;


			ScheduleCellDisplay cell = parameter.cellDisplay;

			// Moving recess onto lunch's slot swaps them: with recess 2 and lunch 4, moving recess
			// to 4 gives lunch 2 and recess 4. Lunch moves work the same way, and other subjects
			// change nothing here.
			if (RECESS.EqualsFast(cell.SubjectId))
			{
				int newIndex = parameter.index;
				
				// Checks if the lunch was in the same position and moves it to the recess' old position
				if (lunchIndex == newIndex)
				{
					lunchIndex = recessIndex;
				}

				recessIndex = newIndex;
				GameSignals.UPDATE_SCHEDULE.Dispatch();
			}
			if (LUNCH.EqualsFast(cell.SubjectId))
			{
				int newIndex = parameter.index;

				// Checks if the recess was in the same position and moves it to the lunches' old position
				if (recessIndex == newIndex)
				{
					recessIndex = lunchIndex;
				}

				lunchIndex = newIndex;
				GameSignals.UPDATE_SCHEDULE.Dispatch();
			}
		}

		private void CheckChangedSubject(ScheduleDisplay scheduleDisplay)
		{
			// At the default slots, rows keep the order CascadeSubject gave them.
			if (origRecessIndex == recessIndex && ORIG_LUNCH_INDEX == lunchIndex)
			{
				return;
			}

			scheduleDisplay.RemoveMovableSubjects();

			// The lower slot is inserted first so each insert lands at its stored index; recess 5
			// and lunch 1 insert lunch at 1, then recess at 5.
			if (recessIndex < lunchIndex)
			{
				scheduleDisplay.ReorderSubject(recessIndex, RECESS);
				scheduleDisplay.ReorderSubject(lunchIndex, LUNCH);
			}
			else
			{
				scheduleDisplay.ReorderSubject(lunchIndex, LUNCH);
				scheduleDisplay.ReorderSubject(recessIndex, RECESS);
			}
		}

		public ScheduleData GetScheduleData(string value)
		{
			if (sections.Count > 0)
			{
				// Recess and lunch data come from the first row enumerated; any other value, or no
				// rows, gives null.
				foreach (ScheduleDisplay scheduleDisplay in sections.Values)
				{
					if (value.EqualsFast(RECESS)) return scheduleDisplay.Recess.ScheduleData;
					if (value.EqualsFast(LUNCH)) return scheduleDisplay.Lunch.ScheduleData;
				}
			}

			return null;
		}

		private void OnTeacherSwitch(TeacherSwitch parameter)
		{
			// Each year level keeps its own interval; other years' signals are ignored.
			if (parameter.yearLevel != yearLevel) return;
			switchEvery = parameter.scheduleInterval;
			GameSignals.UPDATE_SCHEDULE.Dispatch();
		}

		/// <summary>
		/// A load begins with a new school's teacher switch, after each section, and its recess and
		/// lunch slots; a save's replace them.
		/// </summary>
		public override void Load()
		{
			switchEvery = 1;
			scheduleRuleSwitch.Init(switchEvery);
			recessIndex = origRecessIndex;
			lunchIndex = ORIG_LUNCH_INDEX;
		}

		public override void Serialize(XmlWriter writer)
		{
			SCHEDULE_HANDLER_WRITER.WriteProperties(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			// Nodes for other years, or without a positive YearLevel, are ignored. The stepper is
			// re-initialized from the saved SwitchEvery, which it clamps to 1–6.
			if (node.GetAttributeAsInt("YearLevel") > 0 &&
			    node.GetAttributeAsInt("YearLevel") == yearLevel)
			{
				SCHEDULE_HANDLER_LOADER.Load(node, this);
				scheduleRuleSwitch.Init(node.GetAttributeAsInt("SwitchEvery"));
			}
		}
	}
}
