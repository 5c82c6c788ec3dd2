using System;
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The classrooms report's footer (the averages over the rows and the detention rooms' count),
	/// its four sorts by classroom and the removal of a classroom's row.
	/// </summary>
	public partial class ClassroomsReportHandler
	{
		private void UpdateDetentionCount(ISignalParameters parameters)
		{
			int count = 0;
			foreach (ClassroomReportGridRow row in rowList)
			{
				count += row.Classroom.MatchExplicit<IsDetentionRoomMatcher, bool>(new IsDetentionRoomMatcher()) ? 1 : 0;
			}
			totalDetentionLabel.text = count.ToString();
		}

		/// <summary>
		/// The averages of the rows' class sizes, seats and teaching bonuses, and of each subject's
		/// abilities over the rows that have a teacher for it.
		/// </summary>
		private void UpdateFooter()
		{
			int classSize = 0;
			int seats = 0;
			int teachingBonus = 0;
			foreach (ModifiedTeacherAbilityData total in totalTeacherAbilityMap.Values)
			{
				total.Reset();
			}
			foreach (ClassroomReportGridRow row in rowList)
			{
				ClassroomFooterValues values = row.Classroom.MatchExplicit<GetClassroomFooterValues, ClassroomFooterValues>(new GetClassroomFooterValues());
				classSize += values.classSize;
				seats += values.slotCount;
				teachingBonus += values.teachingBonus;
				AddModifiedTeacherAbility(row);
			}
			int averageClassSize = Average(classSize, rowList.Count);
			averageClassSizeLabel.text = averageClassSize.ToString();
			averageSeatsLabel.text = Average(seats, rowList.Count).ToString();
			averageTeachingBonusLabel.text = TeachingBonusUtils.ResolveTeachingBonusText(Average(teachingBonus, rowList.Count), averageClassSize);
			foreach (KeyValuePair<string, ModifiedTeacherAbilityData> total in totalTeacherAbilityMap)
			{
				int withTeacher = rowList.FindAll(row => row.GetAbilityDisplay(total.Key).HasTeacher).Count;
				ClassroomReportTeacherAbilityDisplay display = averageAbilityDisplayMap[total.Key];
				if (withTeacher == 0)
				{
					display.ShowAsNoTeacher();
				}
				else
				{
					display.UpdateDisplay(Average(total.Value.Original, withTeacher), Average(total.Value.Modified, withTeacher));
				}
			}
			UpdateDetentionCount(null);
		}

		private static int Average(int sum, int count)
		{
			return count == 0 ? 0 : Mathf.RoundToInt((float)sum / count);
		}

		private void CacheClassSize()
		{
			foreach (ClassroomReportGridRow row in rowList)
			{
				row.CachedClassSize = row.Classroom.MatchExplicit<GetClassSizeMatcher, int>(new GetClassSizeMatcher());
			}
		}

		private static int SortByYearLevel(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return a.Classroom.MatchExplicit<GetYearLevelMatcher, int>(new GetYearLevelMatcher())
				.CompareTo(b.Classroom.MatchExplicit<GetYearLevelMatcher, int>(new GetYearLevelMatcher()));
		}

		private static int SortByClassName(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return string.Compare(a.Classroom.MatchExplicit<GetNameMatcher, string>(new GetNameMatcher()),
				b.Classroom.MatchExplicit<GetNameMatcher, string>(new GetNameMatcher()), StringComparison.Ordinal);
		}

		private static int SortByTeachingBonus(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return a.Classroom.MatchExplicit<GetTeachingBonusMatcher, int>(new GetTeachingBonusMatcher())
				.CompareTo(b.Classroom.MatchExplicit<GetTeachingBonusMatcher, int>(new GetTeachingBonusMatcher()));
		}

		/// <summary>
		/// Ascending puts the classrooms that are not detention rooms first.
		/// </summary>
		private static int SortByDetention(ClassroomReportGridRow a, ClassroomReportGridRow b)
		{
			return a.Classroom.MatchExplicit<IsDetentionRoomMatcher, bool>(new IsDetentionRoomMatcher())
				.CompareTo(b.Classroom.MatchExplicit<IsDetentionRoomMatcher, bool>(new IsDetentionRoomMatcher()));
		}

		private readonly partial struct OnClassroomRemovedMatcher
		{
			/// <summary>
			/// The row goes back to the pool and the rest are sorted again, with their footer.
			/// </summary>
			public void OnSome(ClassroomReportGridRow row)
			{
				row.Recycle();
				handler.rowList.Remove(row);
				handler.rowMap.Remove(classroom);
				handler.Sort();
				handler.UpdateFooter();
			}
		}
	}
}
