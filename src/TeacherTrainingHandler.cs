/*
 * Drives the teacher training panel, where the player picks a training type, a duration in days
 * and, for seminars, a subject, and sees the resulting effect and price. Opening the panel with a
 * teacher fills the staff display and the subject view. The duration options are rebuilt from the
 * days left in the year whenever the day changes or a save finishes loading. Each change of
 * duration, subject, type or trait toggle recomputes the effect and price labels. The train button
 * goes through the warning handler, and the actual start happens when the START_TEACHER_TRAINING
 * signal arrives: funds are spent, a training instance goes to the teacher's TeacherTraining
 * component, and TEACHER_TRAINING_STARTED is dispatched.
 */
using System;
using Common;
using Common.Signal;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Game
{
	public class TeacherTrainingHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private TeacherStaffDisplay teacherDisplay;
		[SerializeField]
		private TeacherTrainingSubjectsView subjectsView;
		[SerializeField]
		private TeacherTrainingWarningHandler warningHandler;
		[SerializeField]
		private GameObject[] seminarSections;
		[SerializeField]
		private Text subjectLabel;
		[SerializeField]
		private Text durationLabel;
		[SerializeField]
		[FormerlySerializedAs("durationSelectionButtons")]
		private Button[] selectionButtons;
		[SerializeField]
		private Button trainButton;
		[SerializeField]
		private Text effectLabel;
		[SerializeField]
		private PointerFollowingTooltipDispatcher effectTooltip;
		[SerializeField]
		private Text trainButtonLabel;
		[SerializeField]
		private PointerFollowingTooltipDispatcher trainButtonTooltip;
		[SerializeField]
		private Toggle addTraitToggle;
		[SerializeField]
		private Text baseEffectLabel;
		[SerializeField]
		private Text zoneBonusLabel;
		[SerializeField]
		private PointerFollowingTooltipDispatcher zoneBonusTooltip;
		[SerializeField]
		private Text knowledgeBonusLabel;
		[SerializeField]
		private GameObject[] subjectArrows;

		/// <summary>
		/// Starts empty and is only filled by UpdateControlStates, so every reader of Current below
		/// first checks OptionCount or runs after the options exist.
		/// </summary>
		private readonly SelectionSequence<int> durationSelection = new();
		/// <summary>
		/// The index into this fixed list also picks the matching entry of subjectArrows in
		/// ShowArrowOnlyForSelectedSubject, so the arrows must be laid out in this same order.
		/// </summary>
		private readonly SelectionSequence<Subject> subjectSelection = new(new[] { Subject.LANGUAGE, Subject.MATH, Subject.SCIENCE, Subject.ART, Subject.HISTORY, Subject.PE });
		private readonly LocalizedFormattedText durationText = new("XDays", 1);
		private readonly LocalizedFormattedText trainWithCostText = new("TrainWithCost", 1);
		private readonly LocalizedFormattedText nonZeroZoneBonusText = new("Tooltips/ZoneBonus.TTBody", 1);
		
		/// <summary>
		/// Static, so any sender can reach the handler without a reference to it;
		/// TeacherTrainingTypeSelector dispatches it when its toggle turns on.
		/// </summary>
		public static readonly TypedSignal<TeacherTrainingType> SELECT_TRAINING_TYPE = new();
		private static readonly IntGameVariable DAYS_PER_YEAR = new("DaysPerYear");
		private static readonly IntGameVariable RANDOM_TRAIT_COST = new("RandomTraitCost");
		
		/// <summary>
		/// Set on each open. While it is none, the knowledge bonus is 0 and StartTraining does
		/// nothing.
		/// </summary>
		private Option<Teacher> teacher;
		private TeacherTrainingType selectedTrainingType;
		private const string NO_TRAINING_ON_BUILD_PHASE = "NoTrainingOnBuildPhase";
		private const string NO_MORE_DAYS_LEFT_TOOLTIP = "NoMoreDaysLeftToTrain";

		/// <summary>
		/// Cached seminar parts summed by TotalSeminarEffect. Only baseEffect is refreshed on a
		/// duration change; the zone and knowledge bonuses are refreshed only in UpdateSeminar.
		/// </summary>
		private int baseEffect;
		private int zoneBonus;
		private int knowledgeBonus;

		protected override void Awake()
		{
			base.Awake();
			
			Assertion.AssertNotNull(teacherDisplay);
			Assertion.AssertNotNull(subjectsView);

			Assertion.AssertNotNull(warningHandler);
			Assertion.Assert(seminarSections.Length != 0);
			
			Assertion.AssertNotNull(subjectLabel);
			Assertion.AssertNotNull(durationLabel);
			
			Assertion.Assert(selectionButtons.Length != 0);
			Assertion.AssertNotNull(trainButton);
			
			Assertion.AssertNotNull(effectLabel);
			Assertion.AssertNotNull(effectTooltip);
			Assertion.AssertNotNull(trainButtonLabel);
			
			Assertion.AssertNotNull(addTraitToggle);
			
			Assertion.AssertNotNull(baseEffectLabel);
			Assertion.AssertNotNull(zoneBonusLabel);
			Assertion.AssertNotNull(zoneBonusTooltip);
			Assertion.AssertNotNull(knowledgeBonusLabel);
			Assertion.Assert(subjectArrows.Length != 0);

			// Observers are registered before the initial SelectTrainingType call so that later
			// selection moves refresh the labels.
			durationSelection.AddObserver(OnDurationSelectionChanged);
			subjectSelection.AddObserver(OnSubjectSelectionChanged);
			trainButton.onClick.AddListener(TryStartTraining);
			
			AddSignalListener(GameSignals.OPEN_TEACHER_TRAINING, OnOpen);
			AddSignalListener(GameSignals.DAY_CHANGED, UpdateControlStates);
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdateControlStates);
			AddSignalListener(GameSignals.START_TEACHER_TRAINING, StartTraining);
			
			SELECT_TRAINING_TYPE.AddListener(SelectTrainingType);
			// Starts in review mode. The duration list is still empty here, so the effect and the
			// price both resolve to 0 until UpdateControlStates fills it.
			SelectTrainingType(TeacherTrainingType.REVIEW);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			teacher = parameters.GetParameterAsOption<Teacher>("Teacher");
			// PrepareMatcher throws if the signal carries no teacher.
			teacher.Match(new PrepareMatcher(this));
		}
		
		/// <summary>
		/// Training is blocked in the build phase and once the year has no days left; in both cases
		/// every control is disabled. Otherwise the durations run from 1 to the remaining days:
		/// with 10 days per year and current day 7, the options are 1, 2 and 3.
		/// </summary>
		private void UpdateControlStates(ISignalParameters parameters)
		{
			if (!GameQueries.IS_SCHOOL_STARTED.Execute())
			{
				trainButtonTooltip.InitWithTermIds(NO_TRAINING_ON_BUILD_PHASE, NO_TRAINING_ON_BUILD_PHASE);
				DisableControls();
				return;
			}

			var currentDay = GameQueries.GET_DAY.Execute();
			var remainingDaysInYear = DAYS_PER_YEAR.Value - currentDay;
			if (remainingDaysInYear <= 0)
			{
				trainButtonTooltip.InitWithTermIds(NO_MORE_DAYS_LEFT_TOOLTIP, NO_MORE_DAYS_LEFT_TOOLTIP);
				DisableControls();
				return;
			}
			
			trainButtonTooltip.InitWithTermIds(string.Empty, string.Empty);
			EnableControls();
			
			var durations = new int[remainingDaysInYear];
			for (var i = 0; i < remainingDaysInYear; ++i)
			{
				durations[i] = i + 1;
			}

			durationSelection.ChangeItems(durations);
		}

		private void EnableControls()
		{
			trainButton.interactable = true;
			addTraitToggle.interactable = true;
			SetSelectionButtonsInteractable(true);
		}
		
		private void DisableControls()
		{
			trainButton.interactable = false;
			addTraitToggle.interactable = false;
			SetSelectionButtonsInteractable(false);
		}
		
		private void SetSelectionButtonsInteractable(bool interactable)
		{
			foreach (var selectionButton in selectionButtons)
			{
				selectionButton.interactable = interactable;
			}
		}

		private void OnDurationSelectionChanged(int index)
		{
			// Guards against reading Current from an empty sequence, such as before the first
			// UpdateControlStates.
			if (durationSelection.OptionCount <= 0)
			{
				return;
			}
			
			var duration = durationSelection.Current;
			durationText.SetParameter(0, duration.ToString());
			durationLabel.text = durationText.ToString();

			// Only the base effect depends on duration, so in seminar mode the cached zone and
			// knowledge bonuses are kept as they are.
			if (selectedTrainingType == TeacherTrainingType.SEMINAR)
			{
				baseEffect = ComputeBaseEffect();
				baseEffectLabel.text = baseEffect.AsCommaSeparated();	
			}
			
			var effect = ResolveEffect();
			effectLabel.text = effect.AsCommaSeparated();
			UpdateTrainButtonView();
		}

		/// <summary>
		/// Seminar mode uses the cached three-part total. Review mode is duration times
		/// StatIncreasePerDay, for example 3 days at 2 per day gives 6.
		/// </summary>
		private int ResolveEffect()
		{
			return selectedTrainingType == TeacherTrainingType.SEMINAR ? TotalSeminarEffect : ComputeBaseEffect();
		}
		
		private void UpdateTrainButtonView()
		{
			var currentDay = GameQueries.GET_DAY.Execute();
			// Past the last day, and in the build phase, the controls are already disabled, so the
			// label and interactable state are left alone rather than re-enabling the button.
			if (currentDay >= DAYS_PER_YEAR.Value || !GameQueries.IS_SCHOOL_STARTED.Execute())
			{
				return;
			}
			
			var price = ResolvePrice();
			trainWithCostText.SetParameter(0, price.AsCommaSeparated());
			trainButtonLabel.text = trainWithCostText.ToString();
			// The button can end up disabled here even after EnableControls, whenever funds are
			// below the price.
			trainButton.interactable = GameQueries.GET_FUNDS.Execute() >= price;
		}

		private void UpdateEffectTooltip()
		{
			var tooltipTitle = LocalizationCenter.GetTranslation($"Tooltips/{selectedTrainingType.EffectTooltipId}.TTHeader");
			var tooltipBody = LocalizationCenter.GetTranslation($"Tooltips/{selectedTrainingType.EffectTooltipId}.TTBody");
			effectTooltip.InitWithTranslation(tooltipTitle, tooltipBody);
		}


		/// <summary>
		/// Price is days times PricePerDay, plus RandomTraitCost when the toggle is on. For
		/// example, 3 days at 100 per day with a trait cost of 50 gives 350, or 300 with the toggle
		/// off.
		/// </summary>
		private int ResolvePrice()
		{
			if (durationSelection.OptionCount == 0)
			{
				return 0;
			}

			var addTraitToggled = addTraitToggle.isOn;
			var oneTrainingPrice = durationSelection.Current * selectedTrainingType.PricePerDay;
			var randomTraitPrice = addTraitToggled ? RANDOM_TRAIT_COST.Value : 0;
			return oneTrainingPrice + randomTraitPrice;
		}

		/// <summary>
		/// Only moves the selection; the labels and price are refreshed by the
		/// OnDurationSelectionChanged observer registered in Awake.
		/// </summary>
		public void IncreaseDays()
		{
			durationSelection.MoveToNext();
		}

		public void DecreaseDays()
		{
			durationSelection.MoveToPrevious();
		}

		/// <summary>
		/// The trait toggle changes only the price, so only the button view needs refreshing.
		/// </summary>
		public void AddRandomTraitChanged()
		{
			UpdateTrainButtonView();
		}

		/// <summary>
		/// Seminar mode shows the seminar sections and a single arrow, then recomputes all three
		/// effect parts. Review mode hides those sections, shows every arrow and shows the plain
		/// duration-based effect.
		/// </summary>
		private void SelectTrainingType(TeacherTrainingType trainingType)
		{
			selectedTrainingType = trainingType;

			var isSeminar = selectedTrainingType == TeacherTrainingType.SEMINAR;
			foreach (var seminarSection in seminarSections)
			{
				seminarSection.SetActive(isSeminar);
			}

			if (selectedTrainingType == TeacherTrainingType.SEMINAR)
			{
				ShowArrowOnlyForSelectedSubject();
				UpdateSeminar();
			}
			else
			{
				ShowAllArrows();
				effectLabel.text = ResolveEffect().AsCommaSeparated();
			}

			UpdateTrainButtonView();
			UpdateEffectTooltip();
		}

		private void UpdateSeminar()
		{
			baseEffect = ComputeBaseEffect();
			baseEffectLabel.text = baseEffect.AsCommaSeparated();

			zoneBonus = ComputeZoneBonus();
			// Shown with a plus sign even when the bonus is 0.
			zoneBonusLabel.text = "+" + zoneBonus;
			
			knowledgeBonus = ComputeKnowledgeBonus();
			knowledgeBonusLabel.text = "+" + knowledgeBonus;

			effectLabel.text = TotalSeminarEffect.AsCommaSeparated();

			UpdateZoneBonusTooltip();
		}

		private void UpdateZoneBonusTooltip()
		{
			// A positive bonus gets a tooltip listing the zones for the current subject; zero gets
			// the fixed zero-bonus text.
			if (zoneBonus > 0)
			{
				var title = LocalizationCenter.GetTranslation("Tooltips/ZoneBonus.TTHeader");
				nonZeroZoneBonusText.SetParameter(0, TeacherTrainingZoneBonusUtils.GetZonesStringList(subjectSelection.Current));
				var body = nonZeroZoneBonusText.ToString();
				
				zoneBonusTooltip.InitWithTranslation(title, body);
			}
			else
			{
				var title = LocalizationCenter.GetTranslation("Tooltips/ZeroZoneBonus.TTHeader");
				var body = LocalizationCenter.GetTranslation("Tooltips/ZeroZoneBonus.TTBody");
				
				zoneBonusTooltip.InitWithTranslation(title, body);
			}
		}


		/// <summary>
		/// For example, a base of 6 with a zone bonus of 2 and a knowledge bonus of 1 gives 9.
		/// </summary>
		private int TotalSeminarEffect => baseEffect + zoneBonus + knowledgeBonus;
		
		private int ComputeBaseEffect()
		{
			if (durationSelection.OptionCount == 0)
			{
				return 0;
			}

			return durationSelection.Current * selectedTrainingType.StatIncreasePerDay;
		}

		private int ComputeZoneBonus()
		{
			return TeacherTrainingZoneBonusUtils.ComputeBonus(subjectSelection.Current);
		}
		
		private int ComputeKnowledgeBonus()
		{
			var subject = subjectSelection.Current;
			// Gives 0 when no teacher has been opened yet, as happens in the SelectTrainingType
			// call in Awake.
			return teacher.MatchExplicit<ComputeKnowledgeBonusMatcher, int>(new ComputeKnowledgeBonusMatcher(subject));
		}
		
		private void ShowArrowOnlyForSelectedSubject()
		{
			for (var i = 0; i < subjectArrows.Length; ++i)
			{
				subjectArrows[i].SetActive(i == subjectSelection.CurrentIndex);
			}
		}

		private void ShowAllArrows()
		{
			foreach (var arrow in subjectArrows)
			{
				arrow.Activate();
			}
		}

		private void OnSubjectSelectionChanged(int index)
		{
			// A subject change always recomputes the seminar parts from the newly selected
			// subject.
			subjectLabel.text = LocalizationCenter.GetTranslation(subjectSelection.Current.textId);
			ShowArrowOnlyForSelectedSubject();
			UpdateSeminar();
		}

		public void NextSubject()
		{
			subjectSelection.MoveToNext();
		}

		public void PreviousSubject()
		{
			subjectSelection.MoveToPrevious();
		}
		
		private void TryStartTraining()
		{
			// The warning handler decides whether to proceed; the training itself starts only in
			// StartTraining, on the START_TEACHER_TRAINING signal.
			warningHandler.TryStartTraining();
		}
		
		private void StartTraining(ISignalParameters parameters)
		{
			// Does nothing if no teacher is set.
			teacher.Match(new StartTrainingMatcher(this));
		}
		
		/// <summary>
		/// Fills the staff display, passing it the fire-teacher signal name and false, and shows
		/// the teacher's abilities per subject.
		/// </summary>
		private readonly struct PrepareMatcher : IOptionMatcher<Teacher>
		{
			private readonly TeacherTrainingHandler handler;
			
			public PrepareMatcher(TeacherTrainingHandler handler)
			{
				this.handler = handler;
			}
			
			public void OnSome(Teacher teacher)
			{
				handler.teacherDisplay.Init(teacher, GameSignals.FIRE_TEACHER.Name, false);
				handler.teacherDisplay.UpdateDisplay();

				var teacherAbilities = teacher.GetRequiredComponent<TeacherAbilities>();
				handler.subjectsView.UpdateDisplay(teacherAbilities);
			}

			public void OnNone() 
				=> throw new Exception("Must have a specified teacher");
		}

		private readonly struct ComputeKnowledgeBonusMatcher : IFuncOptionMatcher<Teacher, int>
		{
			private readonly Subject subject;

			public ComputeKnowledgeBonusMatcher(Subject subject)
			{
				this.subject = subject;
			}

			public int OnSome(Teacher teacherToTrain)
			{
				return TeacherTrainingKnowledgeBonusUtils.ComputeBonus(teacherToTrain, subject);
			}

			public int OnNone() => 0;
		}


		private readonly struct StartTrainingMatcher : IOptionMatcher<Teacher>
		{
			private readonly TeacherTrainingHandler owner;

			public StartTrainingMatcher(TeacherTrainingHandler owner)
			{
				this.owner = owner;
			}
			
			public void OnSome(Teacher teacher)
			{
				// Funds are charged at the price computed at this moment, which includes the trait
				// toggle's current state.
				GameSignals.USE_FUNDS.Dispatch(new FundParameters(owner.ResolvePrice(), "TeacherTraining"));

				var teacherTraining = teacher.GetRequiredComponent<TeacherTraining>();
				teacherTraining.StartTraining(ResolveInstance());

				var signal = GameSignals.TEACHER_TRAINING_STARTED;
				// The signal object is shared, so parameters left over from an earlier dispatch
				// are cleared before adding the teacher.
				signal.ClearParameters();
				signal.AddParameter("Teacher", teacher);
				signal.Dispatch();
			}
			
			/// <summary>
			/// A review instance has no subject, while a seminar instance also records the selected
			/// subject. Any type other than these two fails the assertion.
			/// </summary>
			private TeacherTrainingInstance ResolveInstance()
			{
				if (owner.selectedTrainingType == TeacherTrainingType.REVIEW)
				{
					return TeacherTrainingInstance.Review(
						durationInDays: owner.durationSelection.Current,
						addRandomTrait: owner.addTraitToggle.isOn,
						totalEffect: owner.ResolveEffect());
				}

				Assertion.Assert(owner.selectedTrainingType == TeacherTrainingType.SEMINAR);
				return TeacherTrainingInstance.Seminar(
					durationInDays: owner.durationSelection.Current,
					addRandomTrait: owner.addTraitToggle.isOn,
					subject: owner.subjectSelection.Current,
					totalEffect: owner.ResolveEffect());
			}

			public void OnNone()
			{
			}
		}
	}
}
