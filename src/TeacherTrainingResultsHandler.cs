/*
 * Shows the outcome of a teacher's training when OPEN_TRAINING_RESULTS arrives with a
 * TeacherTraining parameter. It marks the toggle for the training type, refreshes the staff
 * display and the subject view, fills the points added per subject, and shows the trait change if
 * there is one. Continue reports the achievement requirement that matches the training type, marks
 * the training as reviewed, closes the results and dispatches TEACHER_TRAINING_REVIEWED.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class TeacherTrainingResultsHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private TeacherStaffDisplay teacherDisplay;
		[SerializeField]
		private Toggle reviewToggle;
		[SerializeField]
		private Toggle seminarToggle;
		[SerializeField]
		private TeacherTrainingSubjectsView subjectsView;
		[SerializeField]
		private Text[] pointsAddedLabels;
		[SerializeField]
		private Text plusOrNegativeLabel;
		[SerializeField]
		private Text noChangeLabel;
		[SerializeField]
		private TeacherTraitDisplay changedTraitDisplay;
		
		private Option<TeacherTraining> teacherTraining;

		/// <summary>
		/// Built once in Awake from the UpdateDisplay overload and reused for every Match call.
		/// </summary>
		private Action<TeacherTraining> updateDisplayMatcher;
		
		protected override void Awake()
		{
			base.Awake();
			
			Assertion.AssertNotNull(teacherDisplay);
			Assertion.AssertNotNull(reviewToggle);
			Assertion.AssertNotNull(seminarToggle);
			Assertion.AssertNotNull(subjectsView);

			//One for each subject we train
			Assertion.Assert(pointsAddedLabels.Length == Subject.ALL.Length);
			
			Assertion.AssertNotNull(plusOrNegativeLabel);
			Assertion.AssertNotNull(noChangeLabel);
			Assertion.AssertNotNull(changedTraitDisplay);

			updateDisplayMatcher = UpdateDisplay;
			AddSignalListener(GameSignals.OPEN_TRAINING_RESULTS, OnOpen);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			teacherTraining = parameters.GetParameterAsOption<TeacherTraining>("TeacherTraining");
			UpdateDisplay();
		}

		private void UpdateDisplay()
		{
			teacherTraining.Match(updateDisplayMatcher);
		}

		private void UpdateDisplay(TeacherTraining training)
		{
			training.TrainingInstance.Match(new UpdateTrainingTypeToggle(this));
			
			teacherDisplay.Init(training.GetRequiredComponent<Teacher>(), GameSignals.FIRE_TEACHER.Name, false);
			teacherDisplay.UpdateDisplay();

			var teacherAbilities = training.GetRequiredComponent<TeacherAbilities>();
			subjectsView.UpdateDisplay(teacherAbilities);
			
			// When there is no result, OnNone does nothing, so the labels keep whatever they last
			// showed.
			training.Result.Match(new UpdateResultsView(this));
		}

		private readonly struct UpdateTrainingTypeToggle : IOptionMatcher<TeacherTrainingInstance>
		{
			private readonly TeacherTrainingResultsHandler owner;

			public UpdateTrainingTypeToggle(TeacherTrainingResultsHandler owner)
			{
				this.owner = owner;
			}
			
			public void OnSome(TeacherTrainingInstance instance)
			{
				owner.reviewToggle.isOn = instance.Type == TeacherTrainingType.REVIEW;
				owner.seminarToggle.isOn = instance.Type == TeacherTrainingType.SEMINAR;
			}

			public void OnNone() {}
		}
		
		private readonly struct UpdateResultsView : IOptionMatcher<TeacherTrainingResult>
		{
			private readonly TeacherTrainingResultsHandler owner;

			public UpdateResultsView(TeacherTrainingResultsHandler owner)
			{
				this.owner = owner;
			}

			public void OnSome(TeacherTrainingResult result)
			{
				owner.UpdateSubjectPointsAdded(result);
				owner.UpdateTraitChanges(result);
			}

			public void OnNone() {}
		}
		
		private void UpdateSubjectPointsAdded(TeacherTrainingResult result)
		{
			var resultMap = result.SubjectsResultMap;
			// Labels are filled by position in SUBJECTS_ORDER, so pointsAddedLabels must follow
			// that order. Subjects missing from the map get a blank label; a map holding only MATH
			// with value 3 shows "+3" in the MATH slot only.
			for (var i = 0; i < TeacherTrainingSubjectsView.SUBJECTS_ORDER.Length; ++i)
			{
				ref var subject = ref TeacherTrainingSubjectsView.SUBJECTS_ORDER[i];
				pointsAddedLabels[i].text = resultMap.TryGetValue(subject, out var value) ? $"+{value}" : string.Empty;
			}
		}
		
		private void UpdateTraitChanges(TeacherTrainingResult result)
		{
			// The no-change case shows only the no-change label. Both change cases hide it and
			// show the sign together with the changed trait. Any other value throws.
			switch (result.TraitResultType)
			{
				case TeacherTrainingTraitResultType.NO_CHANGE:
					noChangeLabel.gameObject.Activate();
					plusOrNegativeLabel.gameObject.Deactivate();
					changedTraitDisplay.gameObject.Deactivate();
					break;
				case TeacherTrainingTraitResultType.POSITIVE_CHANGE:
					noChangeLabel.gameObject.Deactivate();
					plusOrNegativeLabel.text = "+";
					plusOrNegativeLabel.gameObject.Activate();
					changedTraitDisplay.gameObject.Activate();
					changedTraitDisplay.UpdateDisplay(result.Trait.SequenceIndex);
					break;
				case TeacherTrainingTraitResultType.NEGATIVE_CHANGE:
					noChangeLabel.gameObject.Deactivate();
					plusOrNegativeLabel.text = "-";
					plusOrNegativeLabel.gameObject.Activate();
					changedTraitDisplay.gameObject.Activate();
					changedTraitDisplay.UpdateDisplay(result.Trait.SequenceIndex);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void Continue()
		{
			// The matcher has no state, so a default instance is enough.
			teacherTraining.Match(default(MarkTrainingReviewed));
		}
		
		private readonly struct MarkTrainingReviewed : IOptionMatcher<TeacherTraining>
		{
			public void OnSome(TeacherTraining training)
			{
				// The achievement is reported before the training is marked as reviewed, and the
				// results are closed before the reviewed signal goes out with the teacher and the
				// training.
				var instance = training.TrainingInstance;
				instance.Match(default(DispatchTrainingCompletedAchievementMatcher));
				
				training.MarkAsReviewed();
				
				GameSignals.CLOSE_TRAINING_RESULTS.Dispatch();
				
				var signal = GameSignals.TEACHER_TRAINING_REVIEWED;
				signal.ClearParameters();
				signal.AddParameter("Teacher", training.GetRequiredComponent<Teacher>());
				signal.AddParameter("TeacherTraining", training);
				signal.Dispatch();
			}

			public void OnNone()
			{
			}
		}
		
		private readonly struct DispatchTrainingCompletedAchievementMatcher : IOptionMatcher<TeacherTrainingInstance>
		{
			public void OnSome(TeacherTrainingInstance instance)
			{
				// Any type other than REVIEW is reported as a seminar.
				if (instance.Type.Equals(TeacherTrainingType.REVIEW))
				{
					GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("UseTeacherReview"));
				}
				else
				{
					GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(new AchievementRequirementParams("UseTeacherSeminar"));
				}
			}
			
			public void OnNone() {}
		}
	}
}
