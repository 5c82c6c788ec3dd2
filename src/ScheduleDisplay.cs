/*
 * Shows one classroom section's timetable as a list of cells whose order is the period order;
 * recess and lunch are taken from slots 2 and 4 at Awake. CascadeSubject rotates the other cells
 * so each section starts on a different subject while recess and lunch keep their slots, and
 * UpdateDisplay lays the cells out and picks each cell's teacher. Up and down buttons broadcast
 * MOVE_SUBJECT; only the active row of that year and section checks bounds and forwards
 * SUBJECT_ORDER_CHANGED.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Game
{
	public class ScheduleDisplay : AcademiaComponent, IClassroomObserver
	{
		[SerializeField]
		private List<ScheduleCellDisplay> cellDisplay = new List<ScheduleCellDisplay>();
		[SerializeField]
		private Text section;

		private SwarmItem swarm;
		private Classroom classroom;
		private int sectionIndex;

		/// <summary>
		/// Cell i goes to child slot 3 + 2·i, so cells 0, 1 and 2 land at 3, 5 and 7.
		/// </summary>
		private int indexStart = 3; // Could load from data if needed
		private int indexIncrement = 2; // Could load from data if needed

		[SerializeField]
		private Transform lastBorderLine;

		[SerializeField]
		private ScheduleCellDisplay dismissalCellDisplay;
		[SerializeField]
		private RectTransform dismissalBorderline;

		private ScheduleCellDisplay recess;
		private ScheduleCellDisplay lunch;

		[SerializeField]
		private ScheduleSet scheduleSet = new ScheduleSet(true);
		/// <summary>
		/// Refreshed by the year-level query in UpdateDisplay, and used as a divisor of the section
		/// number when picking a teacher.
		/// </summary>
		private int switchEvery = 1;

		public Classroom Classroom
		{
			get { return classroom; }
		}

		public int SectionIndex
		{
			get { return sectionIndex; }
			set { sectionIndex = value; }
		}

		public List<ScheduleCellDisplay> CellDisplay
		{
			get { return cellDisplay; }
		}

		public ScheduleCellDisplay Recess
		{
			get { return recess; }
		}

		public ScheduleCellDisplay Lunch
		{
			get { return lunch; }
		}

		public ScheduleSet ScheduleSet
		{
			set { scheduleSet = value; }
			get { return scheduleSet; }
		}

		private void Awake()
		{
			swarm = GetComponent<SwarmItem>();

			Assertion.AssertNotNull(swarm);
			Assertion.AssertNotNull(section);

			Assertion.AssertNotNull(cellDisplay);
			// Recess and lunch are the cells authored at slots 2 and 4; CascadeSubject with reset
			// puts them back there.
			recess = cellDisplay[2];
			lunch = cellDisplay[4];
			GameSignals.MOVE_SUBJECT.AddListener(OnMoveSubject);
		}

		private void OnDestroy()
		{
			GameSignals.MOVE_SUBJECT.RemoveListener(OnMoveSubject);
		}

		public void Recycle()
		{
			ResetDisplay();

			swarm.Recycle();
		}

		public void Init(Classroom classroom, int sectionIndex)
		{
			this.classroom = classroom;
			this.classroom.AddObserver(this);
			this.sectionIndex = sectionIndex;
		}

		/// <summary>
		/// Rotation runs on the list without recess and lunch, and then they return to their
		/// earlier indices. Example with subjects A–F: sections 2 moves the last cell to the front
		/// twice, giving E F A B C D; reverse moves the first cell to the end instead. Reset
		/// ignores sections and restores name order.
		/// </summary>
		public void CascadeSubject(int sections, bool reverse = false, bool reset = false)
		{
			int recessIndex = cellDisplay.IndexOf(recess);
			int lunchIndex = cellDisplay.IndexOf(lunch);

			RemoveMovableSubjects();

			if (reset)
			{
				cellDisplay.Sort(SortAscending);
			}
			else
			{
				int lastIndex = cellDisplay.Count - 1;

				// In case of future expansions where classes per day can be expanded over 8 (that is not possible now)
				sections %= cellDisplay.Count;

				for (int i = 0; i < sections; ++i)
				{
					if (reverse)
	                {
						ReorderSubject(0, lastIndex);
					}
	                else
	                {
						ReorderSubject(lastIndex, 0);
					}
				}
			}

			if (reset)
			{
				cellDisplay.Insert(2, recess);
				cellDisplay.Insert(4, lunch);
			}
			else
			{
				// The lower index is inserted first, so the second insert lands at its own saved
				// index; recess 2 and lunch 4 end up at exactly 2 and 4.
				if (lunchIndex < recessIndex)
				{
					cellDisplay.Insert(Mathf.Clamp(lunchIndex, 0, cellDisplay.Count), lunch);
					cellDisplay.Insert(Mathf.Clamp(recessIndex, 0, cellDisplay.Count), recess);
				}
				else
				{
					cellDisplay.Insert(Mathf.Clamp(recessIndex, 0, cellDisplay.Count), recess);
					cellDisplay.Insert(Mathf.Clamp(lunchIndex, 0, cellDisplay.Count), lunch);
				}
			}
		}

		public void RemoveMovableSubjects()
		{
			cellDisplay.Remove(recess);
			cellDisplay.Remove(lunch);
		}

		private void ResetDisplay()
		{
			// Every cell is sent to the end in list order and then the border line after them, so
			// the border stays the last child.
			foreach (ScheduleCellDisplay cellDisplay in cellDisplay)
			{
				cellDisplay.transform.SetAsLastSibling();
			}

			lastBorderLine.SetAsLastSibling();
			scheduleSet.Clear();
		}

		public void UpdateDisplay(int previousYearsSections = 0)
		{
			ResetDisplay();

			section.text = classroom.Name;

			// The query reads its year from the shared static instance, so the year is set just
			// before querying.
			GetScheduleRuleSwitch.INSTANCE.YearLevel = classroom.YearLevel;
			switchEvery = QueryManager.Query<GetScheduleRuleSwitch, int>(GetScheduleRuleSwitch.INSTANCE);

			int cellIndex = 0;
			foreach (ScheduleCellDisplay cellDisplay in cellDisplay)
			{
				int index = indexStart + indexIncrement * cellIndex;
				cellDisplay.transform.SetSiblingIndex(index);

				AssignTeacherWithCell(cellDisplay, previousYearsSections, cellIndex);

				cellDisplay.UpdateDisplay();
				++cellIndex;
			}

			UpdateDismissalCell();
		}

		public void UpdateDismissalCell()
		{
			dismissalBorderline.SetAsLastSibling();
			dismissalCellDisplay.transform.SetAsLastSibling();
			dismissalCellDisplay.UpdateDismissalDisplay(classroom);
			lastBorderLine.SetAsLastSibling();
		}

		private void AssignTeacherWithCell(ScheduleCellDisplay cell, int previousYearsSections, int cellIndex)
	    {
			// The cell is cleared first, so it stays unassigned when any check below returns
			// early.
			cell.Init(-1, null, null);

			IReadOnlyList<TeacherStaffDisplay> fullTeacherList =
				TeacherAdminDepartmentManager.GetTeacherPoolWithDepartment(cell.SubjectId);
			if (fullTeacherList == null) return;

			int count = fullTeacherList.Count;
			if (count <= 0) return;

			// First index for teacher list index
			int firstIndex = (sectionIndex + previousYearsSections) / switchEvery % count;

			// Second index for which section is processed
			int secondIndex = (sectionIndex + previousYearsSections) / (cellDisplay.Count - 2);
			// Assign teacher only for leveled classes
			if (secondIndex < count + 4)
			{
				// Example: sectionIndex 5, no previous sections, switchEvery 2, 3 teachers and 8
				// cells gives firstIndex 5/2 % 3 = 2 and secondIndex 5/6 = 0, so teacher 2 is
				// picked.
				int finalIndex = (firstIndex + secondIndex) % count;
				if (fullTeacherList.Count < finalIndex) return;
				TeacherStaffDisplay teacherStaffDisplay = fullTeacherList[finalIndex];

				// Try to find another teacher if assigned teacher has conflicting schedule
				if (teacherStaffDisplay.ContainsEntryAt(cellIndex) ||
				    !teacherStaffDisplay.TeachesCurrentYear(classroom.YearLevel))
				{
					teacherStaffDisplay = GetNextAvailableTeacherInList(cellIndex, fullTeacherList, finalIndex);
				}

				if (teacherStaffDisplay != null)
				{
					cell.Init(cellIndex, teacherStaffDisplay.Teacher, classroom);
					// Records the cell's schedule data on the teacher at this period.
					teacherStaffDisplay.UpdateSchedule(cellIndex, cell.ScheduleData);
				}
			}
		}

		/// <summary>
		/// Searches circularly from the slot after failedIndex and tries each other teacher once.
		/// With 4 teachers and failedIndex 2 it checks 3, 0 and 1. It returns null when no teacher
		/// is both free and teaching the year.
		/// </summary>
		private TeacherStaffDisplay GetNextAvailableTeacherInList(int cellIndex,
			IReadOnlyList<TeacherStaffDisplay> teacherStaffDisplayList, int failedIndex)
		{
			int count = teacherStaffDisplayList.Count;

			for (int stepIndex = 1; stepIndex < count; ++stepIndex)
			{
				int finalIndex = (failedIndex + stepIndex) % count;
				TeacherStaffDisplay teacherStaffDisplay = teacherStaffDisplayList[finalIndex];

				if (!teacherStaffDisplay.ContainsEntryAt(cellIndex) &&
				    teacherStaffDisplay.TeachesCurrentYear(classroom.YearLevel))
				{
					return teacherStaffDisplay;
				}
			}

			return null;
		}

		public void ReorderSubject(int previousIndex, int newIndex)
		{
			ScheduleCellDisplay cellToReorder = cellDisplay[previousIndex];
			cellDisplay.RemoveAt(previousIndex);
			cellDisplay.Insert(newIndex, cellToReorder);
		}

		/// <summary>
		/// Callers remove recess and lunch first with RemoveMovableSubjects, or the cell would
		/// appear twice; other names are ignored.
		/// </summary>
		public void ReorderSubject(int newIndex, string subject)
		{
			switch (subject)
			{
				case "Recess":
					cellDisplay.Insert(newIndex, recess);
					break;
				case "Lunch":
					cellDisplay.Insert(newIndex, lunch);
					break;
			}
		}

		private void SignalSubjectOrderChanged(int newIndex, ScheduleCellDisplay cell)
		{
			SchedulePanelSignals.SUBJECT_ORDER_CHANGED
				.Dispatch(new SubjectOrderChanged(newIndex, classroom.YearLevel, cell));
		}

		private void OnMoveSubject(MoveSubject parameter)
		{
			// Every row listens on the shared signal, and pooled inactive rows ignore it.
			if (!isActiveAndEnabled) return;

			if (parameter.yearLevel == classroom.YearLevel &&
			    parameter.sectionIndex == sectionIndex)
			{
				ScheduleCellDisplay currentCell = cellDisplay[parameter.currentIndex];

				int newIndex = parameter.currentIndex + parameter.increment;

				// Moves past either end are dropped; moving the first cell up gives -1. The row is
				// not reordered here; it only announces the target index.
				if (newIndex < 0 || newIndex > cellDisplay.Count - 1) return;

				SignalSubjectOrderChanged(newIndex, currentCell);
			}
		}

		public void OnMoveSubjectUp(ScheduleCellDisplay cell)
		{
			GameSignals.MOVE_SUBJECT.Dispatch(
				new MoveSubject(classroom.YearLevel, sectionIndex, -1, cellDisplay.IndexOf(cell)));
		}

		public void OnMoveSubjectDown(ScheduleCellDisplay cell)
		{
			GameSignals.MOVE_SUBJECT.Dispatch(
				new MoveSubject(classroom.YearLevel, sectionIndex, 1, cellDisplay.IndexOf(cell)));
		}

		public void OnNameChanged(string newName)
		{
			section.text = newName;
		}

		public void OnYearChanged(int newYear)
		{
		}

		/// <summary>
		/// Ordinal name order, so reset order follows the cells' GameObject names.
		/// </summary>
		private static int SortAscending(ScheduleCellDisplay a, ScheduleCellDisplay b)
		{
			var before = string.Compare(a.name, b.name, StringComparison.Ordinal);

			return before;
		}
	}
}
