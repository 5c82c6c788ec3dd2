/*
 * Tracks how many students of each of four year levels are assigned to bus stops, and shows
 * per-row and total counts and costs in a panel. Signals drive it: opening refreshes totals and
 * rows, assignment and departure signals change counts, and clear and deserialization signals
 * reset them. Queries read the cached totals and remaining seats. Every count change is clamped
 * between zero and the year level's student count, and then UpdateTotalTexts recomputes the totals
 * and rebroadcasts costs, the achievement count and the to-do task. Rows are saved as XML elements
 * and loaded back by their zero-based year level attribute.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;
using System.Xml;
using Game.SchoolBusZone;
using Game.Localization;
using Common.Xml;

namespace Game
{
	[RequireComponent(typeof(SignalIntegrityHandler))]
	public class BusStopDetailsPanel : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private SchoolBusUsageRow[] rows;
		[SerializeField]
		private Text totalBusStopStudentsText;
		[SerializeField]
		private Text totalStudentsText;
		[SerializeField]
		private Text totalCostText;
		[SerializeField]
		private RequiredObjectsDisplayHandler requiredObjectsDisplayHandler;

		/// <summary>
		/// Shared by every instance; they write and read SchoolBusUsageRow properties as XML.
		/// </summary>
		private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(SchoolBusUsageRow));
		private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(SchoolBusUsageRow));

		private const string ZERO_TEXT = "0";
		private const string ROW_ID = "SchoolBusUsageRow";
		private const string YEAR_LEVEL_ID = "YearLevel";

		private int totalAvailableStudents;
		private int totalCost;
		private int totalBusStopStudent;
		/// <summary>
		/// Remaining bus seats per year level, indexed by year level minus one. It is refilled from
		/// each row's AvailableSlot and decremented as students are assigned, and its size of four
		/// requires rows to hold at least four entries.
		/// </summary>
		private readonly int[] currentAvailableBusStopSlots = new int[4];

		private IOptionMatcher<Zone> onOpenMatcher;

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(requiredObjectsDisplayHandler);
			AddSignalListener(GameSignals.OPEN_BUS_STOP_DETAILS, OnOpen);
			AddSignalListener(GameSignals.DESERIALIZATION_STARTED, OnClearAll);
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdateInternalData);
			AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
			AddSignalListener(GameSignals.NOTIFY_STUDENT_LEFT, OnStudentLeft);
			AddSignalListener(GameSignals.LANGUAGE_CHANGED, delegate
			{
				DispatchOtherTask();
			});
			AddSignalListener(GameSignals.RESET_BUS_STOP_STUDENT_COUNTS, delegate
			{
				ResetAssignedStudents();
			});
			AddSignalListener(GameSignals.SCHOOL_BUS_LEFT_THE_SCHOOL, delegate
			{
				ResetCurrentAvailableSlots();
			});

			// These two listeners are added directly on the signals rather than through
			// AddSignalListener, and OnDestroy removes them by hand, so keep both places in step.
			GameSignals.ASSIGNED_STUDENT_TO_BUS_STOP.AddListener(OnStudentAssigned);
			GameSignals.SCHOOL_BUS_REPORTS_ROW_CHANGED.AddListener(OnSchoolBusReportsChanged);

			GameQueries.GET_AVAILABLE_SCHOOL_BUS_SLOT_BY_YEAR_LEVEL.RegisterProvider(delegate (int yearLevel)
			{
				// The year level is one-based, so level 1 reads slot 0; any level at or below zero
				// returns -1 instead of indexing the array.
				yearLevel--;
				if (yearLevel < 0)
				{
					return -1;
				}
				return currentAvailableBusStopSlots[yearLevel];
			});

			GameQueries.GET_ALLOWED_STUDENTS_AT_BUS_STOP_BY_YEAR_LEVEL.RegisterProvider(delegate (int yearLevel)
			{
				// Also one-based: level 2 reads rows[1].
				return rows[yearLevel - 1].TotalAssignedStudentCount;
			});

			GameQueries.GET_TOTAL_AVAILABLE_STUDENT_COUNT.RegisterProvider(delegate
			{
				return totalAvailableStudents;
			});

			GameQueries.GET_TOTAL_ALLOWED_BUS_STOP_STUDENTS.RegisterProvider(delegate
			{
				return totalBusStopStudent;
			});

			GameQueries.GET_TOTAL_COST_OF_BUS_STOP_USAGE.RegisterProvider(delegate
			{
				return totalCost;
			});

			// Built once and reused on every open.
			onOpenMatcher = new DelegateOptionMatcher<Zone>(delegate (Zone zone)
			{
				requiredObjectsDisplayHandler.Open(zone);
			});
		}

		private void OnStudentLeft(ISignalParameters parameters)
		{
			Student student = parameters.GetParameter("Student") as Student;
			SchoolBusRider schoolBusRider = student.SchoolBusRider;
			Assertion.AssertNotNull(schoolBusRider);
			// Riders without a preferred stop leave the counts unchanged. For the rest, the
			// one-based year level becomes a row index, so level 3 decrements rows[2].
			if (!schoolBusRider.HasPreferredBusStop)
			{
				return;
			}
			DecreaseStudents(schoolBusRider.YearLevel - 1);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.ASSIGNED_STUDENT_TO_BUS_STOP.RemoveListener(OnStudentAssigned);
			GameSignals.SCHOOL_BUS_REPORTS_ROW_CHANGED.RemoveListener(OnSchoolBusReportsChanged);
		}

		/// <summary>
		/// Copies the AvailableSlot of each of the first four rows into the remaining-seat array.
		/// It runs when the bus leaves school, on clear, and after assigned students are reset.
		/// </summary>
		private void ResetCurrentAvailableSlots()
		{
			for (int i = 0; i < currentAvailableBusStopSlots.Length; i++)
			{
				currentAvailableBusStopSlots[i] = rows[i].AvailableSlot;
			}
		}

		private void OnSchoolBusReportsChanged(SchoolBusRowTextChangedParameter parameter)
		{
			// The parameter's YearLevel is used directly as the row index, with no one-based
			// shift.
			SchoolBusUsageRow row = rows[parameter.YearLevel];
			row.TotalAssignedStudentCount = parameter.StudentCount;
			VerifySchoolBusRowCount(row);
			row.UpdateDisplay();
			UpdateTotalTexts();
		}

		private void UpdateInternalData(ISignalParameters parameters)
		{
			UpdateTotalTexts();
		}

		/// <summary>
		/// Rebuilds totalAvailableStudents as the sum of every row's AvailableSlot, read after that
		/// row's count is reset, so slots of 30, 25, 20 and 15 give 90. It then refills the
		/// remaining-seat array.
		/// </summary>
		private void ResetAssignedStudents()
		{
			totalAvailableStudents = 0;
			for (int i = 0; i < rows.Length; i++)
			{
				SchoolBusUsageRow schoolBusUsageRow = rows[i];
				schoolBusUsageRow.ResetStudentCount();
				totalAvailableStudents += schoolBusUsageRow.AvailableSlot;
			}
			ResetCurrentAvailableSlots();
		}

		private void OnStudentAssigned(int yearLevel)
		{
			// yearLevel is one-based, so level 1 decrements index 0.
			currentAvailableBusStopSlots[yearLevel - 1]--;
		}

		/// <summary>
		/// Each row is reset before the slots are refilled, so the slots copy the rows' post-reset
		/// AvailableSlot values; totalAvailableStudents is zeroed rather than summed.
		/// </summary>
		private void OnClearAll(ISignalParameters parameters)
		{
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i].Reset();
			}
			ResetCurrentAvailableSlots();
			totalAvailableStudents = 0;
		}

		private void OnOpen(ISignalParameters parameters)
		{
			Option<Zone> parameterAsOption = parameters.GetParameterAsOption<Zone>("Zone");
			// Totals and every row are refreshed before the zone is matched, so the
			// required-objects display opens on current figures.
			UpdateInternalData(parameters);
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i].UpdateDisplay();
			}
			parameterAsOption.Match(onOpenMatcher);
		}

		/// <summary>
		/// In these four editing methods, year is a zero-based row index. Each applies its change,
		/// clamps the row, redraws it and recomputes the totals.
		/// </summary>
		public void IncreaseStudents(int year)
		{
			SchoolBusUsageRow schoolBusUsageRow = rows[year];
			schoolBusUsageRow.TotalAssignedStudentCount++;
			VerifySchoolBusRowCount(schoolBusUsageRow);
			schoolBusUsageRow.UpdateDisplay();
			UpdateTotalTexts();
		}

		public void DecreaseStudents(int year)
		{
			SchoolBusUsageRow schoolBusUsageRow = rows[year];
			schoolBusUsageRow.TotalAssignedStudentCount--;
			VerifySchoolBusRowCount(schoolBusUsageRow);
			schoolBusUsageRow.UpdateDisplay();
			UpdateTotalTexts();
		}

		public void RemoveAllStudents(int year)
		{
			SchoolBusUsageRow schoolBusUsageRow = rows[year];
			schoolBusUsageRow.TotalAssignedStudentCount = 0;
			VerifySchoolBusRowCount(schoolBusUsageRow);
			schoolBusUsageRow.UpdateDisplay();
			UpdateTotalTexts();
		}

		public void AddAllStudents(int year)
		{
			SchoolBusUsageRow schoolBusUsageRow = rows[year];
			// The row index is shifted back to a one-based year level for the lookup, so row 0
			// receives the full student count of year level 1.
			schoolBusUsageRow.TotalAssignedStudentCount = YearLevel.Convert(year + 1).StudentCount;
			VerifySchoolBusRowCount(schoolBusUsageRow);
			schoolBusUsageRow.UpdateDisplay();
			UpdateTotalTexts();
		}

		public void OnEndEdit(int year)
		{
			// Runs when a row's input finishes editing: its text is parsed and clamped, and then
			// the totals are refreshed.
			VerifySchoolBusRowText(rows[year]);
			UpdateTotalTexts();
		}

		public static void VerifySchoolBusRowText(SchoolBusUsageRow row)
		{
			string text = row.StudentsInputField.text;
			// Empty text and text that fails int.TryParse both become "0" with a count of 0, so
			// "abc" gives 0; "250" is stored and then clamped to the level's student count.
			if (string.IsNullOrEmpty(text))
			{
				row.StudentsInputField.text = ZERO_TEXT;
				row.TotalAssignedStudentCount = 0;
			}
			else
			{
				int result;
				bool flag = int.TryParse(text, out result);
				if (!flag)
				{
					row.StudentsInputField.text = ZERO_TEXT;
					result = 0;
				}
				row.TotalAssignedStudentCount = result;
				VerifySchoolBusRowCount(row);
			}
			row.UpdateDisplay();
		}

		private static void VerifySchoolBusRowCount(SchoolBusUsageRow row)
		{
			// Clamps to the range from 0 to the year level's student count: with 100 students, -3
			// becomes 0 and 120 becomes 100. row.YearLevel is zero-based, hence the +1 before
			// YearLevel.Convert.
			if (row.TotalAssignedStudentCount < 0)
			{
				row.TotalAssignedStudentCount = 0;
				return;
			}
			YearLevel yearLevel = YearLevel.Convert(row.YearLevel + 1);
			int studentCount = yearLevel.StudentCount;
			row.TotalAssignedStudentCount = (row.TotalAssignedStudentCount > studentCount) ? studentCount : row.TotalAssignedStudentCount;
		}

		private void UpdateTotalTexts()
		{
			totalCost = 0;
			totalBusStopStudent = 0;
			// Each row's cost and count are added to the totals first, and the row is clamped
			// afterward in the same pass.
			for (int i = 0; i < rows.Length; i++)
			{
				SchoolBusUsageRow schoolBusUsageRow = rows[i];
				totalCost += schoolBusUsageRow.Cost;
				totalBusStopStudent += schoolBusUsageRow.TotalAssignedStudentCount;
				VerifySchoolBusRowCount(schoolBusUsageRow);
			}
			totalStudentsText.text = GameQueries.GET_STUDENT_COUNT.Execute().AsCommaSeparated();
			totalBusStopStudentsText.text = totalBusStopStudent.AsCommaSeparated();
			// COST_FORMAT is static and shared with the rows, so its parameter is overwritten here
			// just before the total text is read.
			SchoolBusUsageRow.COST_FORMAT.SetParameter(0, totalCost.AsCommaSeparated());
			totalCostText.text = SchoolBusUsageRow.COST_FORMAT.ToString();
			AchievementRequirementParams achievementRequirementParams = new AchievementRequirementParams("StudentsAssignedToBusStops");
			achievementRequirementParams.AddIntParameter("BusStopStudentsCount", totalBusStopStudent);
			GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(achievementRequirementParams);
			// Reads rows 0 to 3 explicitly, so the panel needs at least four rows.
			GameSignals.SCHOOL_BUS_COST_CHANGED.Dispatch(new SchoolBusCosts(rows[0].Cost, rows[1].Cost, rows[2].Cost, rows[3].Cost));
			DispatchOtherTask();
		}

		private void DispatchOtherTask()
		{
			for (int i = 0; i < rows.Length; i++)
			{
				// The reminder task is shown as soon as any row has no assigned students while bus
				// stop zones exist, and the zone query runs only for such rows; otherwise the task
				// is cleared with false.
				if (rows[i].TotalAssignedStudentCount <= 0 && GameQueries.HAS_BUS_STOP_ZONES.Execute())
				{
					GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoStudentAssignedToSchoolBusTask", LocalizationCenter.GetTranslation("NoStudentAssignedToBusStopTask"), true));
					return;
				}
			}
			GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoStudentAssignedToSchoolBusTask", false));
		}

		public override void Serialize(XmlWriter writer)
		{
			// Writes one element per row in row order, while Deserialize finds rows by the
			// YearLevel attribute rather than by element position.
			for (int i = 0; i < rows.Length; i++)
			{
				SchoolBusUsageRow target = rows[i];
				WRITER.Start(writer);
				WRITER.WriteProperties(writer, target);
				WRITER.End(writer);
			}
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			for (int i = 0; i < node.Children.Count; i++)
			{
				SimpleXmlNode simpleXmlNode = node.Children[i];
				// Children with other tag names are skipped. The attribute is used as a zero-based
				// row index and must fall inside rows.
				if (simpleXmlNode.TagName != ROW_ID)
				{
					continue;
				}
				int attributeAsInt = simpleXmlNode.GetAttributeAsInt(YEAR_LEVEL_ID);
				SchoolBusUsageRow schoolBusUsageRow = rows[attributeAsInt];
				LOADER.Load(simpleXmlNode, schoolBusUsageRow);
				schoolBusUsageRow.UpdateDisplay();
			}
			// After every row has loaded, assigned counts are reset, and the available total and
			// remaining seats are recomputed from the loaded AvailableSlot values.
			ResetAssignedStudents();
		}
	}
}
