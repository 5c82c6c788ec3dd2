/*
 * Keeps a sortable grid with one row per classroom in a report view, driven by game signals
 * registered in Awake. Classroom added and removed signals create or drop pooled rows, keeping
 * rowList (display order) and rowMap (lookup by classroom) in step, and the clear-all signal
 * recycles every row. Opening the report refreshes each row, re-sorts with the active column
 * comparer and rebuilds the footer. After every sort the rows are moved into sibling order
 * matching the list, with the empty placeholder and footer kept at the end. Option matchers supply
 * fallback values for an absent classroom, and a helper turns a bonus and class size into display
 * text.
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
	public partial class ClassroomsReportHandler : SignalHandlerAcademiaComponent
	{

		[SerializeField]
		private GameObject viewRoot;

		[SerializeField]
		private PrefabManager pool;

		[SerializeField]
		private RectTransform gridContentRoot;

		[SerializeField]
		private RectTransform emptyRow;

		[SerializeField]
		private RectTransform footerRow;

		[SerializeField]
		private Text averageClassSizeLabel;

		[SerializeField]
		private Text averageSeatsLabel;

		[SerializeField]
		private Text averageTeachingBonusLabel;

		[SerializeField]
		private ClassroomReportTeacherAbilityDisplay averageMathLabel;

		[SerializeField]
		private ClassroomReportTeacherAbilityDisplay averageScienceLabel;

		[SerializeField]
		private ClassroomReportTeacherAbilityDisplay averageHistoryLabel;

		[SerializeField]
		private ClassroomReportTeacherAbilityDisplay averageLanguageLabel;

		[SerializeField]
		private ClassroomReportTeacherAbilityDisplay averageArtLabel;

		[SerializeField]
		private ClassroomReportTeacherAbilityDisplay averagePeLabel;

		[SerializeField]
		private Text totalDetentionLabel;

		[SerializeField]
		private Sprite[] yearIcons;

		/// <summary>
		/// Rows in current display order; the column comparers reorder this list, and Sort copies
		/// that order onto the transform hierarchy.
		/// </summary>
		private readonly List<ClassroomReportGridRow> rowList;
		/// <summary>
		/// Lookup from classroom to its row, used when a classroom is removed; filled and cleared
		/// together with rowList.
		/// </summary>
		private readonly Dictionary<Classroom, ClassroomReportGridRow> rowMap;
		/// <summary>
		/// Position of SortByClassSize in sortData; that comparer reads a cached value, so Sort
		/// refreshes the cache before sorting on this column.
		/// </summary>
		private const int SORT_BY_CLASS_SIZE_INDEX = 2;
		/// <summary>
		/// Pool key passed to PrefabManager.Request for each new row.
		/// </summary>
		private const string CLASSROOM_ROW_ID = "ClassroomReportGridRow";

		/// <summary>
		/// One comparer per grid column, indexed by the column number passed to Sort(int); an entry
		/// is toggled to flip its direction.
		/// </summary>
		private readonly GridColumnSortData<ClassroomReportGridRow>[] sortData;
		private int sortDataIndex;
		/// <summary>
		/// Footer display per subject, filled in Awake with the same six keys as
		/// totalTeacherAbilityMap.
		/// </summary>
		private readonly Dictionary<string, ClassroomReportTeacherAbilityDisplay> averageAbilityDisplayMap;
		/// <summary>
		/// Running per-subject sums of original and modified teacher ability; its keys are the
		/// subject strings passed to row.GetAbilityDisplay.
		/// </summary>
		private readonly Dictionary<string, ModifiedTeacherAbilityData> totalTeacherAbilityMap;

		public ClassroomsReportHandler()
		{
			rowList = new List<ClassroomReportGridRow>(8);
			rowMap = new Dictionary<Classroom, ClassroomReportGridRow>(8);
			// The order here defines the column indices: 0 year, 1 name, 2 class size, 3 teaching
			// bonus, 4 to 9 the six subjects, 10 detention.
			sortData = new GridColumnSortData<ClassroomReportGridRow>[]
			{
				new GridColumnSortData<ClassroomReportGridRow>(SortByYearLevel),
				new GridColumnSortData<ClassroomReportGridRow>(SortByClassName),
				new GridColumnSortData<ClassroomReportGridRow>(SortByClassSize),
				new GridColumnSortData<ClassroomReportGridRow>(SortByTeachingBonus),
				new GridColumnSortData<ClassroomReportGridRow>(SortByMath),
				new GridColumnSortData<ClassroomReportGridRow>(SortByScience),
				new GridColumnSortData<ClassroomReportGridRow>(SortByHistory),
				new GridColumnSortData<ClassroomReportGridRow>(SortByLanguage),
				new GridColumnSortData<ClassroomReportGridRow>(SortByArt),
				new GridColumnSortData<ClassroomReportGridRow>(SortByPe),
				new GridColumnSortData<ClassroomReportGridRow>(SortByDetention)
			};
			averageAbilityDisplayMap = new Dictionary<string, ClassroomReportTeacherAbilityDisplay>(6);
			totalTeacherAbilityMap = new Dictionary<string, ModifiedTeacherAbilityData>
			{
				{ "Math", new ModifiedTeacherAbilityData() },
				{ "Science", new ModifiedTeacherAbilityData() },
				{ "History", new ModifiedTeacherAbilityData() },
				{ "Language", new ModifiedTeacherAbilityData() },
				{ "Art", new ModifiedTeacherAbilityData() },
				{ "PE", new ModifiedTeacherAbilityData() }
			};
		}

		/// <summary>
		/// Checks serialized references, binds the six subject footer displays by key, then
		/// subscribes to the five signals that drive the grid.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			Common.Assertion.AssertNotNull(viewRoot);
			Common.Assertion.AssertNotNull(pool);
			Common.Assertion.AssertNotNull(gridContentRoot);
			Common.Assertion.AssertNotNull(emptyRow);
			Common.Assertion.AssertNotNull(footerRow);
			Common.Assertion.Assert(yearIcons.Length > 0);
			Common.Assertion.AssertNotNull(averageClassSizeLabel);
			Common.Assertion.AssertNotNull(averageSeatsLabel);
			Common.Assertion.AssertNotNull(averageTeachingBonusLabel);
			Common.Assertion.AssertNotNull(averageMathLabel);
			Common.Assertion.AssertNotNull(averageScienceLabel);
			Common.Assertion.AssertNotNull(averageHistoryLabel);
			Common.Assertion.AssertNotNull(averageLanguageLabel);
			Common.Assertion.AssertNotNull(averageArtLabel);
			Common.Assertion.AssertNotNull(averagePeLabel);
			Common.Assertion.AssertNotNull(totalDetentionLabel);
			averageAbilityDisplayMap["Math"] = averageMathLabel;
			averageAbilityDisplayMap["Science"] = averageScienceLabel;
			averageAbilityDisplayMap["History"] = averageHistoryLabel;
			averageAbilityDisplayMap["Language"] = averageLanguageLabel;
			averageAbilityDisplayMap["Art"] = averageArtLabel;
			averageAbilityDisplayMap["PE"] = averagePeLabel;
			AddSignalListener(GameSignals.OPEN_CLASSROOM_REPORT, OnOpen);
			AddSignalListener(GameSignals.CLASSROOM_ADDED, OnClassroomAdded);
			AddSignalListener(GameSignals.CLASSROOM_REMOVED, OnClassroomRemoved);
			AddSignalListener(GameSignals.DETENTION_ROOM_COUNT_CHANGED, UpdateDetentionCount);
			AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			UpdateDisplay();
		}

		private void OnClassroomAdded(ISignalParameters parameters)
		{
			// Ignores signals whose Classroom parameter is missing or of another type.
			if (!(parameters.GetParameter("Classroom") is Classroom classroom))
			{
				return;
			}

			GameObject classroomRowObject = pool.Request(CLASSROOM_ROW_ID);
			Transform classroomRowTransform = classroomRowObject.transform;
			classroomRowTransform.SetParent(gridContentRoot);
			// This sibling position is provisional; Sort below reorders every row.
			classroomRowTransform.SetAsFirstSibling();
			classroomRowTransform.localScale = VectorUtils.ONE;
			ClassroomReportGridRow row = classroomRowObject.GetComponent<ClassroomReportGridRow>();
			Assertion.AssertNotNull(row);
			row.Init(classroom);
			row.SetYearIcons(yearIcons);
			row.UpdateDisplay();
			// Registered in both collections so removal and sorting see the same row.
			rowList.Add(row);
			rowMap[classroom] = row;
			Sort();
		}

		private void OnClassroomRemoved(ISignalParameters parameters)
		{
			if (!(parameters.GetParameter("Classroom") is Classroom classroom))
			{
				return;
			}

			// Looks the row up without throwing; the matcher receives it when found and does
			// nothing when the classroom has no row.
			rowMap.FindAsOption(classroom)
				.Match(new OnClassroomRemovedMatcher(this, classroom));
		}

		private void OnClearAll(ISignalParameters parameters)
		{
			// Each row is recycled before the collections are cleared, since afterwards nothing
			// here references it.
			for (int i = 0; i < rowList.Count; i++)
			{
				ClassroomReportGridRow row = rowList[i];
				row.Recycle();
			}

			rowList.Clear();
			rowMap.Clear();

			Assertion.Assert(rowList.Count == rowMap.Count);
		}

		/// <summary>
		/// Refreshes each row first so the sort compares current values, then sorts and rebuilds
		/// the footer.
		/// </summary>
		private void UpdateDisplay()
		{
			int count = rowList.Count;
			for (int i = 0; i < count; i++)
			{
				ClassroomReportGridRow row = rowList[i];
				row.UpdateDisplay();
			}
			Sort();
			UpdateFooter();
		}

		/// <summary>
		/// Adds a row's per-subject original and modified ability into the running totals, skipping
		/// subjects where that row's display has no teacher; totals only grow until each entry's
		/// Reset is called.
		/// </summary>
		private void AddModifiedTeacherAbility(ClassroomReportGridRow row)
		{
			foreach (KeyValuePair<string, ModifiedTeacherAbilityData> kvp in totalTeacherAbilityMap)
			{
				ClassroomReportTeacherAbilityDisplay display = row.GetAbilityDisplay(kvp.Key);
				if (display.HasTeacher)
				{
					kvp.Value.Add(display.OriginalValue, display.ModifiedValue);
				}
			}
		}

		private void Sort()
		{
			// The class size comparer reads CachedClassSize, so the cache is filled before sorting
			// on that column.
			if (sortDataIndex == SORT_BY_CLASS_SIZE_INDEX)
			{
				CacheClassSize();
			}

			rowList.Sort(sortData[sortDataIndex]);
			int count = rowList.Count;
			// Moving each row to last sibling in list order lays the transforms out in sorted
			// order, e.g. a list of C, A, B ends with C above A above B.
			for (int i = 0; i < count; i++)
			{
				rowList[i].SetAsLastSibling();
			}

			// With no rows, the placeholder is shown after them; the footer is moved last in both
			// cases.
			if (count == 0)
			{
				emptyRow.gameObject.Activate();
				emptyRow.SetAsLastSibling();
			}
			else
			{
				emptyRow.gameObject.Deactivate();
			}

			footerRow.SetAsLastSibling();
		}

		/// <summary>
		/// Selecting the active column again flips its direction; selecting another column switches
		/// to it with whatever direction that column last had.
		/// </summary>
		public void Sort(int newSortDataIndex)
		{
			if (sortDataIndex == newSortDataIndex)
			{
				sortData[sortDataIndex].ToggleAscending();
			}
			else
			{
				sortDataIndex = newSortDataIndex;
			}
			Sort();
		}

		private readonly partial struct OnClassroomRemovedMatcher : IOptionMatcher<ClassroomReportGridRow>
		{

			/// <summary>
			/// The handler and the removed classroom that the matcher acts on.
			/// </summary>
			private readonly ClassroomsReportHandler handler;
			private readonly Classroom classroom;

			public OnClassroomRemovedMatcher(ClassroomsReportHandler handler, Classroom classroom)
			{
				this.handler = handler;
				this.classroom = classroom;
			}

			/// <summary>
			/// No row exists for the classroom, so there is nothing to remove.
			/// </summary>
			public void OnNone()
			{
			}
		}

		/// <summary>
		/// Ascending by cached size; e.g. sizes 30 and 25 give 5, placing the 25 row first.
		/// </summary>
		private static int SortByClassSize(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return a.CachedClassSize - b.CachedClassSize;
		}

		private static int SortByMath(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return SortBySubject(a, b, "Math");
		}

		private static int SortByScience(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return SortBySubject(a, b, "Science");
		}

		private static int SortByHistory(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return SortBySubject(a, b, "History");
		}

		private static int SortByLanguage(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return SortBySubject(a, b, "Language");
		}

		private static int SortByArt(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return SortBySubject(a, b, "Art");
		}

		private static int SortByPe(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return SortBySubject(a, b, "PE");
		}

		/// <summary>
		/// Compares modified ability with explicit -1, 0 or 1; e.g. 7 against 9 returns -1, so the
		/// 7 row sorts first in ascending order.
		/// </summary>
		private static int SortBySubject(ClassroomReportGridRow a, ClassroomReportGridRow b, string subject)
		{
			int aAbility = a.GetModifiedAbility(subject);
			int bAbility = b.GetModifiedAbility(subject);
			if (aAbility < bAbility)
			{
				return -1;
			}
			else if (aAbility > bAbility)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Snapshot of the classroom figures the footer needs; a default instance holds zeros and
		/// isDetentionRoom false.
		/// </summary>
		private readonly struct ClassroomFooterValues
		{

			public readonly int classSize;
			public readonly int teachingBonus;
			public readonly int slotCount;
			public readonly bool isDetentionRoom;

			public ClassroomFooterValues(Classroom classroom)
			{
				classSize = classroom.ClassSize;
				teachingBonus = classroom.TeachingBonus;
				slotCount = classroom.SlotCount;
				isDetentionRoom = classroom.IsDetentionRoom;
			}
		}

		/// <summary>
		/// Yields a snapshot for a present classroom, or an all-default snapshot when absent so
		/// totals gain nothing.
		/// </summary>
		private readonly struct GetClassroomFooterValues : IFuncOptionMatcher<Classroom, ClassroomFooterValues>
		{

			public ClassroomFooterValues OnSome(Classroom classroom)
			{
				return new ClassroomFooterValues(classroom);
			}

			public ClassroomFooterValues OnNone()
			{
				return default;
			}
		}

		/// <summary>
		/// An absent classroom counts as not a detention room.
		/// </summary>
		private readonly struct IsDetentionRoomMatcher : IFuncOptionMatcher<Classroom, bool>
		{

			public bool OnSome(Classroom classroom)
			{
				return classroom.IsDetentionRoom;
			}

			public bool OnNone()
			{
				return false;
			}
		}

		/// <summary>
		/// An absent classroom counts as size 0.
		/// </summary>
		private readonly struct GetClassSizeMatcher : IFuncOptionMatcher<Classroom, int>
		{

			public int OnSome(Classroom classroom)
			{
				return classroom.ClassSize;
			}

			public int OnNone()
			{
				return 0;
			}
		}

		/// <summary>
		/// An absent classroom falls back to the freshman level.
		/// </summary>
		private readonly struct GetYearLevelMatcher : IFuncOptionMatcher<Classroom, int>
		{

			public int OnSome(Classroom classroom)
			{
				return classroom.YearLevel;
			}

			public int OnNone()
			{
				return YearLevel.FRESHMEN.Level;
			}
		}

		/// <summary>
		/// An absent classroom sorts with an empty name.
		/// </summary>
		private readonly struct GetNameMatcher : IFuncOptionMatcher<Classroom, string>
		{

			public string OnSome(Classroom classroom)
			{
				return classroom.Name;
			}

			public string OnNone()
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// An absent classroom contributes a bonus of 0.
		/// </summary>
		private readonly struct GetTeachingBonusMatcher : IFuncOptionMatcher<Classroom, int>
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
	}

	/// <summary>
	/// Pair of accumulated ability sums, one original and one modified.
	/// </summary>
	public class ModifiedTeacherAbilityData
	{
		private int original;
		private int modified;
		public int Original { get => original; set => original = value; }
		public int Modified { get => modified; set => modified = value; }

		public void Reset()
		{
			original = 0;
			modified = 0;
		}

		/// <summary>
		/// Adds to both sums with no clamping, so negative amounts lower them.
		/// </summary>
		public void Add(int originalAmount, int modifiedAmount)
		{
			original += originalAmount;
			modified += modifiedAmount;
		}
	}

	public static class TeachingBonusUtils
	{

		/// <summary>
		/// Shared builder cleared at the start of each call; the returned string is a new copy.
		/// </summary>
		private static readonly System.Text.StringBuilder TEACHING_BONUS_BUILDER = new System.Text.StringBuilder();

		/// <summary>
		/// Ordered best to worst, one grade per ten students of class size; each entry is a
		/// localisation key.
		/// </summary>
		private static readonly string[] DESCRIPTIVE_GRADES = { "Excellent", "Good", "Satisfactory", "Unsatisfactory", "Poor", "VeryPoor", "Terrible", "Impossible" };

		public static string ResolveTeachingBonusText(int teachingBonus, int classSize)
		{
			TEACHING_BONUS_BUILDER.Clear();
			TEACHING_BONUS_BUILDER.Append(Common.TextUtils.AsSignedText(teachingBonus)).Append(' ');
			// Maps size to grade: 35 gives 3 - 1 = 2 (Satisfactory), sizes below 20 clamp to 0
			// (Excellent), 80 and up clamp to 7 (Impossible).
			int ratingIndex = (classSize / 10) - 1;
			ratingIndex = Mathf.Clamp(ratingIndex, 0, DESCRIPTIVE_GRADES.Length - 1);
			TEACHING_BONUS_BUILDER.Append(LocalizationCenter.GetTranslation(DESCRIPTIVE_GRADES[ratingIndex]));
			return TEACHING_BONUS_BUILDER.ToString();
		}
	}
}
