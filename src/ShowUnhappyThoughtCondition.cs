/*
 * GOAP condition resolvers and actions for student satisfaction, dropping out and leaving school.
 * Each one calls the base Resolve or Start before it reads CachedComponent.
 * ApplyDropoutPrestigeDamage sets the leave type to SELECTED_DROP_OUT, and from then on
 * WillDropOut returns true without checking needs. DispatchDropoutNotification builds a localized
 * notification key from the lowest need, substitutes a health damage cause for HEALTH, and counts
 * its dispatches until the leaving component reports the maximum.
 */
using Common;
using GoapBrain;

namespace Game
{
    [Group("Game.Satisfaction")]
    public class HasReachedMaxDropoutNotificationTimes : ComponentConditionResolver<StudentLeavingComponent>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            return CachedComponent.MaxedOutLeavingNotificationDispatchTimes;
        }
    }

    [Group("Game.Satisfaction")]
    public class ShouldShowUnhappyThought : ComponentConditionResolver<Student>
    {
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            // No satisfaction thoughts are shown before school starts or while the game is paused.
            if (!GameQueries.IS_SCHOOL_STARTED.Execute()
                || GameQueries.IS_PAUSED.Execute())
            {
                return false;
            }

            // A student who has left and is no longer in school is skipped.
            if (CachedComponent.LeavingComponent.LeftSchool
                && !CachedComponent.Schedule.IsInSchool)
            {
                return false;
            }

            return CachedComponent.ShouldShowUnhappyThought;
        }
    }

    [Group("Game.Satisfaction")]
    public class WillDropOut : ComponentConditionResolver<Student>
    {
        private static readonly FloatGameVariable NEED_THRESHOLD_BEFORE_DROPPING_OUT = new FloatGameVariable("NeedThresholdBeforeDroppingOut");
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            if (!GameQueries.IS_SCHOOL_STARTED.Execute()
                || GameQueries.IS_PAUSED.Execute())
            {
                return false;
            }

            if (CachedComponent.LeavingComponent.LeftSchool
                && !CachedComponent.Schedule.IsInSchool)
            {
                return false;
            }

            // A dropout that has already been chosen wins over the cut scene check and the need
            // threshold below.
            if (CachedComponent.LeavingComponent.LeaveType == LeaveType.SELECTED_DROP_OUT)
            {
                return true;
            }

            if (GameQueries.HAS_GAME_OVER_CUT_SCENE_STARTED.Execute())
            {
                return false;
            }
            
            var satisfaction = CachedComponent.Satisfaction;
            var lowestSatisfactionNeed = satisfaction.LowestNeed;
            // The value is read from Needs at the lowest satisfaction need's id. With a threshold
            // of 20, a value of 35 returns false and a value of 15 goes on to the final check.
            if (CachedComponent.Needs.GetNeedAt(lowestSatisfactionNeed.EnumId).Value > NEED_THRESHOLD_BEFORE_DROPPING_OUT.Value)
            {
                return false;
            }

            // Both a positive DropoutHour and the report handler's check are required.
            return satisfaction.DropoutHour > 0 && SatisfactionReportsHandler.CanStudentDropout(satisfaction, CachedComponent.Needs);
        }
    }

    [Group("Game.Student")]
    public class WillLeaveSchool : ComponentConditionResolver<Student>
    {
        /// <summary>
        /// Only students still in school with an EXCLUDED leave type leave. Pausing does not block
        /// this.
        /// </summary>
        protected override bool Resolve(GoapAgent agent)
        {
            base.Resolve(agent);
            if (!GameQueries.IS_SCHOOL_STARTED.Execute())
            {
                return false;
            }
            if (!CachedComponent.Schedule.IsInSchool)
            {
                return false;
            }
            
            return CachedComponent.LeavingComponent.LeaveType == LeaveType.EXCLUDED;
        }
    }

    [Group("Game.Satisfaction")]
    public class AddSatisfactionByValue : OptionalComponentAction<SatisfactionComponentDataWrapper>
    {
        /// <summary>
        /// The need is converted from NeedName on the first successful Start and reused afterwards.
        /// </summary>
        private SatisfactionNeedType needToChange;
        public NamedString NeedName { get; set; }
        public NamedFloat RecoveryValue { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            // Without the optional component there is nothing to change, so the action succeeds.
            if (CachedComponent == null)
            {
                return GoapResult.SUCCESS;
            }

            if (needToChange == null)
            {
                needToChange = SatisfactionNeedType.Convert(NeedName.Value);
                Assertion.AssertNotNull(needToChange);
                // A failed conversion leaves needToChange null, so the next Start tries again.
                if (needToChange == null)
                {
                    return GoapResult.Failed;
                }
            }

            // Students who have dropped out receive no satisfaction change.
            if (CachedComponent.DroppedOut)
            {
                return GoapResult.Failed;
            }

            CachedComponent.AddSatisfactionValueById(needToChange.Id, RecoveryValue.Value);
            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Satisfaction")]
    public class ApplyDropoutPrestigeDamage : ComponentAction<Student>
    {
        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            CachedComponent.Satisfaction.SetDropoutFlag(true);
            CachedComponent.LeavingComponent.LeaveType = LeaveType.SELECTED_DROP_OUT;

            //Notify listeners of the dropout
            GameSignals.PROCESS_DROPOUT.Dispatch(new StudentInfo(CachedComponent.StudentId, YearLevel.Convert(CachedComponent.YearLevel).TextId));

            //Apply prestige damage
            int prestigeDamage = (int)SpecialPrincipalUtils.GetSpecialPrincipalEffectAddend("Probationary");
            GameSignals.SUBTRACT_PRESTIGE.Dispatch(new DeltaPrestige(prestigeDamage));

            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Satisfaction")]
    public class DispatchDropoutNotification : ComponentAction<Student>
    {
        private const string DROPOUT_TO_RIVAL_SCHOOL_KEY_FORMAT = "Satisfaction/DroppedOutToRivalSchool";
        private const string FAVORITE_DROPOUT_TO_RIVAL_SCHOOL_KEY_FORMAT = "Satisfaction/DroppedOutToRivalSchool.Favorite";
        private static readonly FormattedText DROPOUT_KEY_FORMAT = new FormattedText("Satisfaction/Dropout.{0}", 1);
        private static readonly FormattedText FAVORITE_DROPOUT_KEY_FORMAT = new FormattedText("Satisfaction/Dropout.Favorite.{0}", 1);
        private static readonly FloatGameVariable DROPOUT_TO_RIVAL_SCHOOL_PROBABILITY = new FloatGameVariable("DropoutToRivalSchoolProbability");
        /// <summary>
        /// This array is shared by every instance. Slot 0 holds the character name, and slot 1
        /// holds the rival school name on the rival path.
        /// </summary>
        private static readonly object[] NOTIFICATION_PARAMETER = new object[2];

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            var resolvedNeed = SatisfactionNeedType.Convert(CachedComponent.Satisfaction.LowestNeed.EnumId);
            StudentLeavingComponent leavingComponent = CachedComponent.LeavingComponent;

            // Once the maximum is reached, nothing is sent and the counter stops.
            if (leavingComponent.MaxedOutLeavingNotificationDispatchTimes)
            {
                return GoapResult.SUCCESS;
            }

            var isFavorite = GameQueries.IS_STUDENT_ID_FAVORITE.Execute(CachedComponent.StudentId);

            NOTIFICATION_PARAMETER[0] = CachedComponent.Character.LocalizedName;

            // Range with floats includes both ends. With a probability of 0.25, about one roll in
            // four takes the rival-school path, which uses fixed keys.
            if (Comparison.TolerantLesserThanOrEquals(UnityEngine.Random.Range(0f, 1f), DROPOUT_TO_RIVAL_SCHOOL_PROBABILITY.Value))
            {
                NOTIFICATION_PARAMETER[1] = GameQueries.GET_RIVAL_SCHOOL_NAME.Execute();
                NotificationManager.AddNotification(isFavorite ? FAVORITE_DROPOUT_TO_RIVAL_SCHOOL_KEY_FORMAT : DROPOUT_TO_RIVAL_SCHOOL_KEY_FORMAT, NOTIFICATION_PARAMETER, false, CachedComponent.CameraFollowFocusResolver);
            }
            else
            {
                // These FormattedText objects are static and mutated by SetParameter, so the key
                // is rebuilt on each call, for example "Satisfaction/Dropout.{need}" or its
                // Favorite variant.
                FormattedText notificationMessageKey = isFavorite ? FAVORITE_DROPOUT_KEY_FORMAT : DROPOUT_KEY_FORMAT;

                if (SatisfactionNeedType.HEALTH.Id == resolvedNeed.Id)
                {
                    // For HEALTH, the key uses the highest damage cause's satisfaction string
                    // instead of the need's id.
                    string healthDamageCauseSatisfactionString = HealthDamageCause.Convert(CachedComponent.Health.GetHighestDamageCauseId()).SatisfactionString;
                    notificationMessageKey.SetParameter(0, healthDamageCauseSatisfactionString);

                    NotificationManager.AddNotification(
                        notificationMessageKey.ToString(),
                        NOTIFICATION_PARAMETER,
                        false,
                        CachedComponent.CameraFollowFocusResolver);
                }
                else
                {
                    notificationMessageKey.SetParameter(0, resolvedNeed.StringId);
                    NotificationManager.AddNotification(
                        notificationMessageKey.ToString(),
                        NOTIFICATION_PARAMETER,
                        false,
                        CachedComponent.CameraFollowFocusResolver);
                }
            }
            
            // The counter increases after every notification that is sent, on either path.
            leavingComponent.LeavingNotificationDispatchTimes = leavingComponent.LeavingNotificationDispatchTimes + 1;

            return GoapResult.SUCCESS;
        }
    }

    [Group("Game.Satisfaction")]
    public class GetLowestSatisfactionNeedId : ComponentAction<Student>
    {
        [EditorHint("Selection")]
        public NamedString LowestSatisfaction { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);
            
            // This mirrors the key choice of DispatchDropoutNotification, but it falls back to
            // HYGIENE when the damage cause does not resolve.
            var resolvedNeed = SatisfactionNeedType.Convert(CachedComponent.Satisfaction.LowestNeed.EnumId);
            if (resolvedNeed.Id == SatisfactionNeedType.HEALTH.Id)
            {
                var healthCause = HealthDamageCause.Convert(CachedComponent.Health.GetHighestDamageCauseId());
                Assertion.AssertNotNull(healthCause);
                if (healthCause == null)
                {
                    healthCause = HealthDamageCause.HYGIENE;
                }
                LowestSatisfaction.Value = healthCause.SatisfactionString;
            }
            else
            {
                LowestSatisfaction.Value = resolvedNeed.StringId;
            }

            return GoapResult.SUCCESS;
        }
    }
}
