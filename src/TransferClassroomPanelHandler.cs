/*
 * Runs a panel for moving students between one classroom shown at the top and other classrooms of
 * the same year, or, when the parameter id is -1, between that year's unassigned students and
 * those classrooms. SetClassroom rebuilds the panel: it recycles rows, refills the static per-year
 * classroom lists, creates a pooled row for each valid classroom of the chosen year sorted by free
 * seats, and queries the unassigned students. The selection signal sets selectedClassroom, and the
 * move and transfer methods shift students one at a time through AssignStudentToClassroom, where a
 * null classroom stands for the unassigned pool. Distribution fills rooms across all years, then
 * rebuilds the panel with the last parameter.
 */
using Common;
using Common.Signal;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TransferClassroomPanelHandler : SignalHandlerAcademiaComponent
	{

		[SerializeField]
		private Sprite[] yearIcons;

		[SerializeField]
		private TransferClassroomRow topClassroomRow;

		[SerializeField]
		private Transform content;

		[SerializeField]
		private Transform emptyRow;

		[SerializeField]
		private PrefabManager pool;

		[SerializeField]
		private ToggleGroup toggleGroup;

		[SerializeField]
		private TransferUnassignedClassroomRow topUnassignedClassroomRow;
		
		[SerializeField]
		private TransferUnassignedClassroomRow bottomUnassignedClassroomRow;

		[SerializeField]
		private Sprite[] unassignedYearIcons;

		[SerializeField]
		private Button moveUp;

		[SerializeField]
		private Button moveDown;

		/// <summary>
		/// Rows of the current year keyed by zone id; Dictionary.Add throws if two classrooms share
		/// one.
		/// </summary>
		private readonly Dictionary<int, TransferClassroomRow> rows = new Dictionary<int, TransferClassroomRow>();
		/// <summary>
		/// The same rows in display order, sorted by free seats.
		/// </summary>
		private readonly List<TransferClassroomRow> rowList = new List<TransferClassroomRow>();
		/// <summary>
		/// Static, so shared by every instance; indexed by year level minus one, refilled on each
		/// GenerateClassroomRows call and read later by distribution, which therefore relies on a
		/// prior SetClassroom.
		/// </summary>
		private static readonly SimpleList<Classroom>[] CLASSROOM_BY_YEAR = new SimpleList<Classroom>[4];

		/// <summary>
		/// Classroom chosen in the list; null makes the unassigned pool the other side of each
		/// move.
		/// </summary>
		private Classroom selectedClassroom;
		/// <summary>
		/// Classroom in the top row, or null in unassigned mode.
		/// </summary>
		private Classroom classroom;
		/// <summary>
		/// Set by the latest unassigned query and read by transfers, distribution and
		/// RefreshDisplay.
		/// </summary>
		private HashSet<int> unassignedStudents;
		/// <summary>
		/// Last panel parameter, replayed after distribution to rebuild the panel.
		/// </summary>
		private TransferClassroomParameter currentSelectedClassroom;
		private Comparison<Classroom> availableSeatComparison;
		private Comparison<TransferClassroomRow> availableSeatRowComparison;
		/// <summary>
		/// Scratch list of one year's classrooms with free seats, reused by each distribution pass.
		/// </summary>
		private readonly SimpleList<Classroom> tempClassroomList = new SimpleList<Classroom>();

		protected override void Awake()
		{
			base.Awake();
			// Method groups stored once so each sort reuses the same delegates.
			availableSeatComparison = SortByFreeSeat;
			availableSeatRowComparison = SortByFreeSeat;
			Assertion.AssertNotNull(content);
			Assertion.AssertNotNull(topClassroomRow);
			Assertion.AssertNotNull(emptyRow);
			Assertion.AssertNotNull(pool);
			Assertion.AssertNotNull(toggleGroup);
			Assertion.AssertNotNull(topUnassignedClassroomRow);
			Assertion.AssertNotNull(bottomUnassignedClassroomRow);
			Assertion.Assert(yearIcons.Length == 4);
			Assertion.Assert(unassignedYearIcons.Length == 4);
			Assertion.AssertNotNull(moveUp);
			Assertion.AssertNotNull(moveDown);
			GameSignals.TRANSFER_CLASSROOM_PARAMETER.AddListener(SetClassroom);
			GameSignals.SELECT_TRANSFER_CLASSROOM.AddListener(OnSelectTransferClassroom);

			// Recreates the shared static lists; each Awake replaces those built by any earlier
			// instance.
			for (int i = 0; i < CLASSROOM_BY_YEAR.Length; i++)
			{
				CLASSROOM_BY_YEAR[i] = new SimpleList<Classroom>();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.TRANSFER_CLASSROOM_PARAMETER.RemoveListener(SetClassroom);
			GameSignals.SELECT_TRANSFER_CLASSROOM.RemoveListener(OnSelectTransferClassroom);
		}

		private void OnSelectTransferClassroom(TransferClassroomParameter parameter)
		{
			// An id of -1 selects the unassigned pool.
			if (parameter.id == -1)
			{
				selectedClassroom = null;
				return;
			}
			selectedClassroom = ClassroomManager.GetClassroomWithZoneId(parameter.id);
		}

		/// <summary>
		/// Resets and rebuilds the whole panel; parameter.year is 1-based, so year 1 uses icon 0
		/// and unassigned query index 0.
		/// </summary>
		private void SetClassroom(TransferClassroomParameter parameter)
		{
			currentSelectedClassroom = parameter;
			RecycleRows();

			for (int i = 0; i < CLASSROOM_BY_YEAR.Length; i++)
			{
				CLASSROOM_BY_YEAR[i].Clear();
			}

			// Unassigned mode: the unassigned row takes the top slot and moves start disabled,
			// though GenerateClassroomRows re-enables them when it finds rows.
			if (parameter.id == -1)
			{
				topUnassignedClassroomRow.gameObject.SetActive(true);
				bottomUnassignedClassroomRow.gameObject.SetActive(false);
				topClassroomRow.gameObject.SetActive(false);
				classroom = null;
				moveUp.interactable = false;
				moveDown.interactable = false;
				GenerateClassroomRows(parameter.year);
				QueryUnassignedClassroomRow(topUnassignedClassroomRow, parameter.year);
			}
			else
			{
				topUnassignedClassroomRow.gameObject.SetActive(false);
				bottomUnassignedClassroomRow.gameObject.SetActive(true);
				topClassroomRow.gameObject.SetActive(true);
				classroom = ClassroomManager.GetClassroomWithZoneId(parameter.id);
				topClassroomRow.Init(classroom, null);
				topClassroomRow.SetYearIcon(yearIcons[parameter.year - 1]);
				topClassroomRow.UpdateDisplay();
				moveUp.interactable = true;
				moveDown.interactable = true;
				GenerateClassroomRows(parameter.year);
				QueryUnassignedClassroomRow(bottomUnassignedClassroomRow, parameter.year);
				// Set after GenerateClassroomRows has switched on its first row, so this toggle is
				// changed last.
				bottomUnassignedClassroomRow.Toggle.isOn = true;
			}
		}

		private void QueryUnassignedClassroomRow(TransferUnassignedClassroomRow row, int yearLevel)
		{
			unassignedStudents = GameQueries.GET_UNASSIGNED_STUDENTS_BY_YEAR.Execute(yearLevel - 1);
			row.Init(unassignedYearIcons[yearLevel - 1], unassignedStudents.Count);
		}

		private void RecycleRows()
		{
			// Turns off the bottom unassigned toggle before the rows go back to the pool.
			bottomUnassignedClassroomRow.Toggle.isOn = false;
			foreach (KeyValuePair<int, TransferClassroomRow> kvp in rows)
			{
				TransferClassroomRow row = kvp.Value;
				row.Recycle();
			}
			rows.Clear();
			rowList.Clear();
		}

		private void GenerateClassroomRows(int year)
		{
			IEnumerable<Classroom> allClassrooms = QueryManager.Query<GetAllClassrooms, IEnumerable<Classroom>>(GetAllClassrooms.INSTANCE);
			foreach (Classroom c in allClassrooms)
			{
				// The top classroom and invalid ones are left out of both the rows and the
				// per-year lists, so distribution never targets the top classroom.
				if (classroom == c || !c.Valid)
				{
					continue;
				}
				// Every valid classroom is filed by year, including those of other years, before
				// the year filter below.
				CLASSROOM_BY_YEAR[c.YearLevel - 1].Add(c);
				if (year != c.YearLevel)
				{
					continue;
				}

				GameObject detentionRoomRowObject = pool.Request("TransferClassroomRow");
				Transform detentionRoomRowTransform = detentionRoomRowObject.transform;
				detentionRoomRowTransform.SetParent(content);
				detentionRoomRowTransform.localScale = VectorUtils.ONE;
				TransferClassroomRow detentionRoomRow = detentionRoomRowObject.GetComponent<TransferClassroomRow>();
				Assertion.AssertNotNull(detentionRoomRow);
				detentionRoomRow.Init(c, toggleGroup);
				detentionRoomRow.SetYearIcon(yearIcons[c.YearLevel - 1]);
				detentionRoomRow.UpdateDisplay();
				detentionRoomRow.Toggle.isOn = false;
				rows.Add(c.ZoneId, detentionRoomRow);
				rowList.Add(detentionRoomRow);
			}

			if (rows.Count == 0)
			{
				emptyRow.gameObject.Activate();
				emptyRow.SetAsLastSibling();
			}
			else
			{
				moveUp.interactable = true;
				moveDown.interactable = true;
				emptyRow.gameObject.Deactivate();
				// Most free seats first, and that first row is switched on.
				rowList.Sort(availableSeatRowComparison);
				for (int i = 0; i < rowList.Count; i++)
				{
					rowList[i].SetAsLastSibling();
				}
				rowList[0].Toggle.isOn = true;
			}
		}

		public void RemoveAll()
		{
			TransferAllStudents(classroom, selectedClassroom);
		}

		public void AddAll()
		{
			TransferAllStudents(selectedClassroom, classroom);
		}

		public void MoveStudentUp()
		{
			TransferStudents(selectedClassroom, classroom);
			RefreshDisplay();
		}

		public void MoveStudentDown()
		{
			TransferStudents(classroom, selectedClassroom);
			RefreshDisplay();
		}

		/// <summary>
		/// With no source classroom, runs one transfer per unassigned student counted at the start;
		/// otherwise up to SlotCount transfers while the source still has students. The do-while
		/// always makes one call, which TransferStudents ignores when the source is empty.
		/// </summary>
		private void TransferAllStudents(Classroom fromClass, Classroom destClass)
		{
			int numTransfer;
			if (fromClass == null)
			{
				if (unassignedStudents.Count == 0)
				{
					return;
				}
				numTransfer = unassignedStudents.Count;
				do
				{
					TransferStudents(null, destClass);
					numTransfer--;
				}
				while (numTransfer > 0);
			}
			else
			{
				numTransfer = fromClass.SlotCount;
				do
				{
					TransferStudents(fromClass, destClass);
					numTransfer--;
				}
				while (fromClass.HasStudents() && numTransfer > 0);
			}

			RefreshDisplay();
		}

		/// <summary>
		/// Moves one student: the first in the unassigned set when fromClass is null, else the
		/// source's first reserved student; returns with no change when the source is empty.
		/// </summary>
		private void TransferStudents(Classroom fromClass, Classroom destClass)
		{
			int studentToAssign;
			if (fromClass == null)
			{
				if (unassignedStudents.Count == 0)
				{
					return;
				}
				studentToAssign = System.Linq.Enumerable.First(unassignedStudents);
			}
			else
			{
				if (!fromClass.HasStudents())
				{
					return;
				}
				studentToAssign = fromClass.GetFirstReservedStudent();
			}

			AssignStudentToClassroom(studentToAssign, destClass);
		}

		/// <summary>
		/// The query takes its id through a shared instance field, so StudentId is set just before
		/// Query. A null destination clears the student's slot, making them unassigned; a
		/// destination with no empty slot leaves the student untouched. Any completed move clears
		/// the schedule and replans goals.
		/// </summary>
		public void AssignStudentToClassroom(int studentId, Classroom destClass)
		{
			GetStudentWithId.INSTANCE.StudentId = studentId;
			Student student = QueryManager.Query<GetStudentWithId, Student>(GetStudentWithId.INSTANCE);
			if (student == null)
			{
				return;
			}

			if (destClass == null)
			{
				student.ClearClassroomSlot();
			}
			else
			{
				Option<StudentSlot> slotOption = destClass.GetEmptySlot();
				if (slotOption.IsNone)
				{
					return;
				}
				slotOption.Match(new AssignClassMatcher(destClass, student));
			}

			student.Schedule.Clear();
			student.GoalSelector.ClearAndReplan();
		}

		/// <summary>
		/// The signal object is shared, so its parameters are cleared before this modal's action
		/// and texts are added.
		/// </summary>
		public void OpenDistributionConfirmation()
		{
			Common.Signal.Signal signal = GameSignals.OPEN_CONFIRMATION_MODAL;
			signal.ClearParameters();
			signal.AddParameter("Action", new Action(DistributeAllStudents));
			signal.AddParameter("HeaderText", LocalizationCenter.GetTranslation("DistributeStudents"));
			signal.AddParameter("BodyText", LocalizationCenter.GetTranslation("DistributeStudentsConfirmationBody"));
			signal.Dispatch();
		}

		/// <summary>
		/// Year index i runs from 0; unassignedStudents is reloaded per year because
		/// DistributeUnassignedStudents reads that field. The final rebuild also requeries
		/// unassigned students for the shown year.
		/// </summary>
		private void DistributeAllStudents()
		{
			for (int i = 0; i < YearLevel.ALL.Length; i++)
			{
				unassignedStudents = GameQueries.GET_UNASSIGNED_STUDENTS_BY_YEAR.Execute(i);
				if (unassignedStudents.Count <= 0)
				{
					continue;
				}
				DistributeStudentsAtYearLevel(i);
			}

			SetClassroom(currentSelectedClassroom);
		}

		private void DistributeStudentsAtYearLevel(int yearLevelIndex)
		{
			tempClassroomList.Clear();


			ReadOnlySimpleList<Classroom> classrooms = CLASSROOM_BY_YEAR[yearLevelIndex].AsReadOnly;
			int count = classrooms.Count;
			for (int i = 0; i < count; i++)
			{
				Classroom classroom = classrooms[i];
				// Skips invalid rooms, full rooms and any whose level differs from the year being
				// filled.
				if (!classroom.Valid || classroom.FreeSeat == 0 || YearLevel.ALL[yearLevelIndex].Level != classroom.YearLevel)
				{
					continue;
				}

				tempClassroomList.Add(classroom);
			}

			if (tempClassroomList.Count <= 0)
			{
				return;
			}

			// Descending by free seats; the loop below walks from the end, so rooms with the
			// fewest free seats are filled first.
			tempClassroomList.Sort(availableSeatComparison);
			DistributeUnassignedStudents();
		}

		private void DistributeUnassignedStudents()
		{
			// Per-room cap is the even share rounded up; e.g. 7 students over 3 rooms gives 3.
			int maxStudentIteration = (int) Math.Ceiling(1.0f * unassignedStudents.Count / tempClassroomList.Count);
			int iteration = maxStudentIteration;
			for (int i = tempClassroomList.Count - 1; i >= 0; i--)
			{
				Classroom classroom = tempClassroomList[i];
				int emptySlots = classroom.FreeSeat;
				while (true)
				{
					if (unassignedStudents.Count <= 0)
					{
						return;
					}
					// On a full room or spent cap, the unused cap carries forward, limited to the
					// students remaining. E.g. with cap 3, a room with 2 seats takes 2, leaving 1,
					// so the next room may take 1 + 3 = 4.
					if (emptySlots <= 0 || iteration <= 0)
					{
						if ((iteration += maxStudentIteration) > unassignedStudents.Count)
						{
							iteration = unassignedStudents.Count;
						}
						break;
					}

					int studentId = System.Linq.Enumerable.First(unassignedStudents);
					AssignStudentToClassroom(studentId, classroom);
					iteration--;
					emptySlots--;
				}
			}
		}

		/// <summary>
		/// Updates the top row and both unassigned rows, then the selected classroom's row when it
		/// is in the list.
		/// </summary>
		private void RefreshDisplay()
		{
			topClassroomRow.UpdateDisplay();
			topUnassignedClassroomRow.UpdateDisplay(unassignedStudents.Count);
			bottomUnassignedClassroomRow.UpdateDisplay(unassignedStudents.Count);

			if (selectedClassroom == null)
			{
				return;
			}

			if (rows.TryGetValue(selectedClassroom.ZoneId, out TransferClassroomRow row))
			{
				row.UpdateDisplay();
			}
		}

		/// <summary>
		/// Descending by free seats: 5 and 8 give 3, so the 8 row comes first.
		/// </summary>
		private static int SortByFreeSeat(TransferClassroomRow a, TransferClassroomRow b)
		{
			return b.FreeSeat - a.FreeSeat;
		}

		private static int SortByFreeSeat(Classroom a, Classroom b)
		{
			return b.FreeSeat - a.FreeSeat;
		}

		private readonly struct AssignClassMatcher : IOptionMatcher<StudentSlot>
		{

			private readonly Classroom classToAssign;
			private readonly Student student;

			public AssignClassMatcher(Classroom classToAssign, Student student)
			{
				this.classToAssign = classToAssign;
				this.student = student;
			}

			/// <summary>
			/// Clears the student's old slot before reserving and assigning the new one.
			/// </summary>
			public void OnSome(StudentSlot slot)
			{
				student.ClearClassroomSlot();
				slot.Reserve(student.StudentId);
				student.AssignClass(classToAssign, slot);
			}

			public void OnNone()
			{
			}
		}
	}
}
