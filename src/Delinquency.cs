using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A student's delinquency: the kind of delinquent it is (none for most), whether that shows
    /// in what it does, and how strong a hold it has on the student (its stat, from 0 to 1, which
    /// detention and counselling wear down). A student who becomes an active delinquent is added
    /// to the delinquents' report (ADD_STUDENT_TO_DELINQUENT_LIST); its observers hear each
    /// change.
    /// </summary>
    public class Delinquency : AcademiaComponent
    {
        public const float FULL_STAT = 1f;

        private Action<bool> activeObservers;
        private Action<int> typeObservers;

        public int DelinquencyTypeInt { get; private set; }

        public DelinquencyType Type => DelinquencyType.Convert(DelinquencyTypeInt);

        public bool Active { get; private set; }

        /// <summary>
        /// Whether it keeps the student from class: a truant's does.
        /// </summary>
        public bool SkippingClass => Active && Type == DelinquencyType.TRUANT;

        public float Stat { get; private set; }

        /// <summary>
        /// The group the school has put this delinquent in (a DelinquencyGroupType id): its
        /// type's default group when it becomes a delinquent (DelinquencyManager), until the
        /// delinquency group panel moves it.
        /// </summary>
        public int GroupTypeInt { get; private set; }

        /// <summary>
        /// Whether it is an active delinquent in the detention group.
        /// </summary>
        public bool SendToDetention => Active && GroupTypeInt == DelinquencyGroupType.DETENTION.Id;

        public void SetGroupType(int groupTypeInt)
        {
            GroupTypeInt = DelinquencyGroupType.Convert(groupTypeInt).Id;
        }

        /// <summary>
        /// Wears its hold down (detention, counselling); a hold worn to nothing leaves the student
        /// no longer a delinquent, and off the delinquents' report.
        /// </summary>
        public void WearDown(float amount)
        {
            Stat = Mathf.Max(0f, Stat - amount);
            if (Stat <= 0f && Active)
            {
                Change(DelinquencyType.NONE);
                GameSignals.REMOVE_STUDENT_FROM_DELINQUENT_LIST.Dispatch(new CharacterParameter(gameObject));
            }
        }

        public override void ResetStates()
        {
            Change(DelinquencyType.NONE);
        }

        public void AddDelinquencyActiveValueObserver(Action<bool> observer)
        {
            activeObservers += observer;
        }

        public void AddDelinquencyTypeIntValueObserver(Action<int> observer)
        {
            typeObservers += observer;
        }

        /// <summary>
        /// Makes it a delinquent of the type, at once active and with a full hold.
        /// </summary>
        public void SetType(DelinquencyType type)
        {
            Change(type);
            if (Active)
            {
                DelinquencyManager.Instance.AssignDefaultGroup(this);
                GameSignals.ADD_STUDENT_TO_DELINQUENT_LIST.Dispatch(new CharacterParameter(gameObject));
            }
        }

        private void Change(DelinquencyType type)
        {
            DelinquencyTypeInt = type.Id;
            Active = type != DelinquencyType.NONE;
            Stat = Active ? FULL_STAT : 0f;
            GroupTypeInt = DelinquencyGroupType.UNASSIGNED.Id;
            typeObservers?.Invoke(DelinquencyTypeInt);
            activeObservers?.Invoke(Active);
        }
    }
}
