/*
 * Tracks students who have no classroom, split into four year levels, and reflects them in the
 * classroom report, the to-do panel and periodic notifications. Each year has a HashSet of student
 * ids and an UnassignedStudentsRow. The row's StudentCount and the running total change only
 * through AddUnassignedStudent and RemoveUnassignedStudent, together with the set. Signals for
 * assignment, unassignment, year changes, students leaving and clearing keep the sets current, and
 * DispatchOtherTask republishes the to-do entry after each change. Two queries expose the per-year
 * sets and the total.
 */
using System.Collections.Generic;
using Common;
using Game.Localization;
using Common.Signal;
using UnityEngine;

namespace Game {
	public class UnassignedStudentsHandler : SignalHandlerAcademiaComponent {
		[SerializeField] 
		private RectTransform gridContentRoot;

		[SerializeField]
		private UnassignedStudentsRow[] rows;

		/// <summary>
		/// Index i holds the ids of year i + 1 students. The assertion in Awake requires rows to
		/// have the same length, so rows[i] matches this set.
		/// </summary>
		private readonly HashSet<int>[] unassignedStudentsByYear = {
			new(), new(), new(), new()
		};
		
		private int totalUnassignedStudents;
		
		/// <summary>
		/// Reused as the format argument array for the to-do entry, so each dispatch avoids
		/// allocating a new one.
		/// </summary>
		private readonly object[] totalUnassignedStudentsAsObject = new object[1];

		private static readonly IntGameVariable NOTIFY_EVERY_X_HOUR = new( "NotifyUnassignedStudentsEveryXHour" );

		[Log(Categories = new[] { LogCategory.ASSERTION })]
		protected override void Awake() {
			base.Awake();

			Assertion.AssertNotNull(gridContentRoot);
			Assertion.Assert(rows.Length == 4);

			AddSignalListener(GameSignals.OPEN_CLASSROOM_REPORT, OnOpen);
			AddSignalListener(GameSignals.EXAM_RESULTS_DONE, OnExamResultsDone);

			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);

			GameSignals.STUDENT_ASSIGNED.AddListener(StudentAssigned);
			GameSignals.STUDENT_UNASSIGNED.AddListener(StudentUnassigned);
			AddSignalListener(GameSignals.STUDENT_YEAR_LEVEL_CHANGED, OnStudentYearLevelChanged);
			AddSignalListener(GameSignals.NOTIFY_STUDENT_LEFT, OnStudentLeft);
			AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
			
			AddSignalListener(GameSignals.LANGUAGE_CHANGED, _ => DispatchOtherTask());

			GameQueries.GET_UNASSIGNED_STUDENTS_BY_YEAR.RegisterProvider(yearLevel => unassignedStudentsByYear[yearLevel]);
			GameQueries.GET_TOTAL_UNASSIGNED_STUDENTS_COUNT.RegisterProvider(_ => totalUnassignedStudents);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
			GameSignals.STUDENT_ASSIGNED.RemoveListener(StudentAssigned);
			GameSignals.STUDENT_UNASSIGNED.RemoveListener(StudentUnassigned);
		}
		
		private void OnExamResultsDone(ISignalParameters parameters) {
			// Recomputes the total from the set sizes rather than the running counter, then
			// republishes the to-do entry.
			totalUnassignedStudents = 0;
			
			for (var i = 0; i < unassignedStudentsByYear.Length; i++) {
				totalUnassignedStudents += unassignedStudentsByYear[i].Count;
			}
			
			DispatchOtherTask();
		}

		private void OnStudentLeft(ISignalParameters parameters) {
			var student = parameters.GetParameter("Student") as Student;

			// Students not tracked as unassigned are ignored, which keeps the counts equal to the
			// set sizes.
			if (!unassignedStudentsByYear[student.YearLevel - 1].Contains(student.StudentId)) return;

			RemoveUnassignedStudent(student.YearLevel, student.StudentId);

			DispatchOtherTask();
		}

		private void OnHourChanged(HourChanged parameter) {
			// Notifies every NOTIFY_EVERY_X_HOUR hours counted from hour 6. With a value of 3,
			// hours 6, 9 and 12 pass while 7 and 8 return early. At most one notification is
			// added, however many years have students.
			if ((parameter.hour - 6) % NOTIFY_EVERY_X_HOUR.Value != 0) return;

			foreach (var unassignedStudents in unassignedStudentsByYear) {
				if (unassignedStudents.Count > 0) {
					NotificationManager.AddNotification("UnassignedNotification", null, false, UnassignedFocusResolver.INSTANCE);
					return;
				}
			}
		}
		
		private void OnClearAll(ISignalParameters parameters) {
			// Relies on rows and the sets having the same length. The total is zeroed after the
			// loop.
			for (var i = 0; i < rows.Length; i++) {
				rows[i].ResetStates();
				unassignedStudentsByYear[i].Clear();
			}

			totalUnassignedStudents = 0;
		}

		private void OnStudentYearLevelChanged(ISignalParameters parameters) {
			var student = parameters.GetParameter("Student") as Student;
			var yearLevel = student.YearLevel;
			var yearLevelIndex = yearLevel - 1;
			var studentId = student.StudentId;

			// Acts only on a student already in the unassigned sets. A graduated student is
			// removed and only the to-do entry is refreshed; otherwise the id is added again under
			// the new year level.
			if (unassignedStudentsByYear[yearLevelIndex - 1].Contains(studentId)) {
				RemoveUnassignedStudent(yearLevelIndex, studentId);

				if (student.Graduated) {
					DispatchOtherTask();
					return;
				}

				AddUnassignedStudent(yearLevel, studentId);
			}
		}

		private void OnOpen(ISignalParameters parameters) {
			for (var i = 0; i < rows.Length; i++) {
				// Hides the rows for years that have no unassigned students.
				rows[i].gameObject.SetActive(unassignedStudentsByYear[i].Count > 0);
			}
		}

		private void StudentUnassigned(StudentAssignedParameter parameter) {
			var year = parameter.year;

			// Years above 4 have no set or row, so they are ignored. The Contains check stops a
			// repeated signal from counting the same student twice.
			if (year > 4) return;

			var studentId = parameter.id;
			if (unassignedStudentsByYear[year - 1].Contains(studentId)) return;

			AddUnassignedStudent(year, studentId);

			DispatchOtherTask();
		}

		/// <summary>
		/// year is 1-based; for example, year 2 updates rows[1] and unassignedStudentsByYear[1].
		/// </summary>
		private void AddUnassignedStudent(int year, int id) {
			var row = rows[year - 1];
			row.StudentCount++;
			totalUnassignedStudents++;
			unassignedStudentsByYear[year - 1].Add(id);
		}

		private void StudentAssigned(StudentAssignedParameter parameter) {
			var year = parameter.year;
			var studentId = parameter.id;

			// Unknown ids return early, so the counter and the row count never drop for students
			// that were never counted.
			if (!unassignedStudentsByYear[year - 1].Contains(studentId)) return;

			RemoveUnassignedStudent(year, studentId);

			DispatchOtherTask();
		}
		
		private void RemoveUnassignedStudent(int year, int id) {
			var row = rows[year - 1];
			row.StudentCount--;
			totalUnassignedStudents--;
			unassignedStudentsByYear[year - 1].Remove(id);
		}

		private void DispatchOtherTask() {
			// With a positive total, the entry shows the translated text formatted with the count.
			// At zero, it is sent with false to clear it.
			if (totalUnassignedStudents > 0) {
				totalUnassignedStudentsAsObject[0] = totalUnassignedStudents.ToString();

				GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter(
					"UnassignedStudentsTask", 
					LocalizationCenter.GetTranslation("UnassignedStudentsTask"), 
					totalUnassignedStudentsAsObject, 
					true
				));
			} else {
				GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("UnassignedStudentsTask", false));
			}
		}
	}
}
