/*
 * Fills the gameplay evaluation report card whenever its open signal arrives. OnOpen reads the
 * evaluation data held by the evaluation panel handler and writes the grade labels, using a
 * localized not-applicable text in year 1 or when the year-end handler reports that the school
 * zone or the students are not ready. It then writes the school name, motto, rank out of all
 * schools, league, rank change, rival rank, interested students, per-year-level and total
 * pass/fail/left counts, and per-subject bars. The hide-close-button variant reuses OnOpen through
 * the normal open signal.
 */
using Common;
using Common.Query;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GameplayEvaluationReportCard : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Rank shown in highlight colour over the total school count; slot 0 is the rank and slot
		/// 1 is the total.
		/// </summary>
		private static readonly FormattedText SCHOOL_RANK_FORMAT = new FormattedText("<color=#FCB911FF>{0}</color>/{1}", 2);
		/// <summary>
		/// Builds the localization key for the league name.
		/// </summary>
		private static readonly FormattedText LEAGUE_NAME_FORMAT = new FormattedText("Achievements/{0}", 1);
		/// <summary>
		/// Count of the other schools; the player's school is added to it to make the total.
		/// </summary>
		private static readonly IntGameVariable NUMBER_OF_OTHER_SCHOOLS = new IntGameVariable("NumberOfOtherSchools");

		[SerializeField]
		private Text schoolName;

		[SerializeField]
		private Text schoolMotto;

		[SerializeField]
		private Image leagueImage;

		[SerializeField]
		private Text passingRateGrade;

		[SerializeField]
		private Text cleanlinessGrade;

		[SerializeField]
		private Text delinquencyGrade;

		[SerializeField]
		private Text graduatePedigreeGrade;

		[SerializeField]
		private Text finalGrade;

		[SerializeField]
		private Text league;

		[SerializeField]
		private Text schoolRank;

		[SerializeField]
		private Text rankChange;

		[SerializeField]
		private Text rivalRank;

		[SerializeField]
		private Text interestedStudents;

		[SerializeField]
		private YearLevelResultDisplay[] yearLevelResultDisplays;

		[SerializeField]
		private YearLevelResultDisplay totalResultsDisplay;

		[SerializeField]
		private OverallStudentSubjectDisplay[] subjectDisplays;

		[SerializeField]
		private EvaluationPanelHandler evaluationPanelHandler;

		[SerializeField]
		private YearEndEvaluationPanelHandler yearEndEvaluationPanelHandler;

		[SerializeField]
		private SchoolRankHandler schoolRankHandler;

		[SerializeField]
		private RivalSchoolManager rivalSchoolManager;

		[SerializeField]
		private Button closeButton;

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.OPEN_GAMEPLAY_EVALUATION_PANEL, OnOpen);
			AddSignalListener(GameSignals.OPEN_GAMEPLAY_EVALUATION_PANEL_HIDE_CLOSE_BUTTON, OnOpenHideCloseButton);
		}

		private void OnOpenHideCloseButton(ISignalParameters parameters)
		{
			// Dispatching first lets OnOpen fill the card; the button is hidden afterwards because
			// OnOpen always reactivates it.
			GameSignals.OPEN_GAMEPLAY_EVALUATION_PANEL.Dispatch();
			closeButton.gameObject.Deactivate();
		}

		private void OnOpen(ISignalParameters parameters)
		{
			int year = GameQueries.GET_YEAR.Execute();
			EvaluationData evaluationData = evaluationPanelHandler.EvaluationData;
			// Recomputes the overall grade before any label reads it.
			evaluationPanelHandler.UpdateOverallGrade();
			string translation = LocalizationCenter.GetTranslation("NotApplicable");
			// From year 2 on, all five grade labels are filled; in year 1 only the final grade is
			// set here to the not-applicable text in white, and the checks below blank the other
			// four.
			if (year > 1)
			{
				evaluationPanelHandler.UpdateEvaluationLabels(passingRateGrade, cleanlinessGrade, delinquencyGrade, graduatePedigreeGrade, finalGrade);
			}
			else
			{
				finalGrade.text = translation;
				finalGrade.color = Color.white;
			}
			// Cleanliness also falls back when the school zone is not ready, even after year 1.
			if (!yearEndEvaluationPanelHandler.CheckSchoolZoneIfReady() || year <= 1)
			{
				cleanlinessGrade.text = translation;
				cleanlinessGrade.color = Color.white;
			}
			// The three student-based grades fall back together when the students are not ready.
			if (!yearEndEvaluationPanelHandler.CheckSchoolStudentsIfReady() || year <= 1)
			{
				passingRateGrade.text = translation;
				passingRateGrade.color = Color.white;
				delinquencyGrade.text = translation;
				delinquencyGrade.color = Color.white;
				graduatePedigreeGrade.text = translation;
				graduatePedigreeGrade.color = Color.white;
			}
			// Always shown here; OnOpenHideCloseButton hides it again after this handler runs.
			closeButton.gameObject.Activate();
			SchoolData schoolData = Common.Query.QuerySystem.Query<SchoolData>("GetSchoolData");
			schoolName.text = schoolData.Name;
			schoolMotto.text = schoolData.Motto;
			int rank = evaluationPanelHandler.EvaluationData.SchoolRank;
			SCHOOL_RANK_FORMAT.SetParameter(0, rank.ToString());
			FormattedText rankFormat = SCHOOL_RANK_FORMAT;
			int totalParameterIndex = 1;
			// For example, 9 other schools give a total of 10, so the label reads rank/10.
			int value = NUMBER_OF_OTHER_SCHOOLS.Value + 1;
			rankFormat.SetParameter(totalParameterIndex, value.ToString());
			schoolRank.text = SCHOOL_RANK_FORMAT.ToString();
			LeagueEntry league = schoolRankHandler.GetLeague(evaluationPanelHandler.EvaluationData.LeagueIndex);
			leagueImage.sprite = league.LeagueIcon;
			LEAGUE_NAME_FORMAT.SetParameter(0, league.LeagueName);
			this.league.text = LocalizationCenter.GetTranslation(LEAGUE_NAME_FORMAT.ToString());
			rankChange.text = TextUtils.AsSignedText(evaluationData.Change);
			// The rank change and the rank itself both use the negative colour when the rank went
			// down, and the positive colour otherwise.
			if (evaluationData.RankWentDown)
			{
				rankChange.color = yearEndEvaluationPanelHandler.NegativeColor;
				schoolRank.color = yearEndEvaluationPanelHandler.NegativeColor;
			}
			else
			{
				rankChange.color = yearEndEvaluationPanelHandler.PositiveColor;
				schoolRank.color = yearEndEvaluationPanelHandler.PositiveColor;
			}
			SchoolRankEntry rivalSchool = rivalSchoolManager.RivalSchool;
			Text rivalRankText = rivalRank;
			string rivalRankValue;
			// In year 1 the rival rank shown is the school's own rank minus 10, so rank 50 shows
			// 40; later years show the rival's actual rank.
			if (year <= 1)
			{
				value = rank - 10;
				rivalRankValue = value.ToString();
			}
			else
			{
				value = rivalSchool.Rank;
				rivalRankValue = value.ToString();
			}
			rivalRankText.text = rivalRankValue;
			// The colour compares the rival's actual rank even in year 1: it is negative when the
			// rival's rank number is at most the school's.
			if (rivalSchool.Rank <= evaluationData.SchoolRank)
			{
				rivalRank.color = yearEndEvaluationPanelHandler.NegativeColor;
			}
			else
			{
				rivalRank.color = yearEndEvaluationPanelHandler.PositiveColor;
			}
			Text interestedStudentsText = interestedStudents;
			value = GameQueries.GET_LAST_YEAR_END_INTERESTED_STUDENTS_COUNT.Execute();
			interestedStudentsText.text = value.ToString();
			int totalPassed = 0;
			int totalFailed = 0;
			int totalLeft = 0;
			// Display i shows the results entry for index i, and the loop also sums the counts for
			// the totals row.
			for (int i = 0; i < yearLevelResultDisplays.Length; i++)
			{
				YearLevelResultsData yearLevelResultsData = evaluationPanelHandler.EvaluationData.GetYearLevelResultsData(i);
				yearLevelResultDisplays[i].UpdateDisplay(yearLevelResultsData.PassCount, yearLevelResultsData.FailedCount, yearLevelResultsData.StudentsWhoLeftCount);
				totalPassed += yearLevelResultsData.PassCount;
				totalFailed += yearLevelResultsData.FailedCount;
				totalLeft += yearLevelResultsData.StudentsWhoLeftCount;
			}
			totalResultsDisplay.UpdateDisplay(totalPassed, totalFailed, totalLeft);
			foreach (Subject subject in Subject.ALL)
			{
				// Subject ids start at 1 and display slots start at 0, so subject id 3 fills slot
				// 2.
				int displayIndex = subject.intId - 1;
				// The subject result is divided by 100 to give a fraction, so 75 becomes 0.75.
				subjectDisplays[displayIndex].NormalizedValue = evaluationData.GetSubjectResult(subject.intId) / 100f;
				subjectDisplays[displayIndex].UpdateDisplay(LocalizationCenter.GetTranslation(subject.textId));
				subjectDisplays[displayIndex].Show();
			}
		}
	}
}
