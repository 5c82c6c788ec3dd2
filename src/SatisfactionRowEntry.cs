/*
 * One row of the satisfaction report: a thought label and a count, where setting the count also
 * shows the row only while it is above zero. Init must run first to give the row its thought id
 * and the object to toggle. UpdateText then picks one of three shared formats by the happy,
 * unhappy or dropped-out index, fills in the row's id and translates the result into the label.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class SatisfactionRowEntry : AcademiaComponent
    {
        [SerializeField] private Text thought;
        [SerializeField] private Text needCount;

        //These text formats are cached to avoid allot of allocations in the text generation for the status screen.
        private static readonly FormattedText HAPPY_THOUGHT_FORMAT = new FormattedText("Satisfaction/Thought.Happy.{0}", 1);
        private static readonly FormattedText UNHAPPY_THOUGHT_FORMAT = new FormattedText("Satisfaction/Thought.Unhappy.{0}", 1);
        private static readonly FormattedText DROPPED_OUT_THOUGHT_FORMAT = new FormattedText("Satisfaction/Thought.DroppedOut.{0}", 1);

        /// <summary>
        /// Set by Init; Count and UpdateText depend on this and stringId, so they must not run
        /// before Init.
        /// </summary>
        private GameObject rootGameObject;
        private string stringId;
        private int count = 0;

        public const int HAPPY_THOUGHT_INDEX = 0;
        public const int UNHAPPY_THOUGHT_INDEX = 1;
        public const int DROPPED_OUT_THOUGHT_INDEX = 2;
        
        
        private void ShowBasedOnCount()
        {
            // A zero count hides the whole row, e.g. Count = 0 deactivates it and Count = 2 shows
            // it again.
            rootGameObject.SetActive(count > 0);
        }

        public int Count
        {
            get => count;
            set
            {
                count = value;
                // The label is rewritten on every set, even when the value is unchanged.
                needCount.text = count.ToString();
                ShowBasedOnCount();
            }
        }

        public void Init(string newStringId, GameObject newRootGameObject)
        {
            stringId = newStringId;
            rootGameObject = newRootGameObject;
        }

        public void UpdateText(int state)
        {
            switch (state)
            {
                case HAPPY_THOUGHT_INDEX:
                    // The formats are static and shared by every row, so the parameter is set and
                    // read back to back before any other row can change it.
                    HAPPY_THOUGHT_FORMAT.SetParameter(0, stringId);
                    thought.text = LocalizationCenter.GetTranslation(HAPPY_THOUGHT_FORMAT.ToString());
                    break;
                case UNHAPPY_THOUGHT_INDEX:
                    UNHAPPY_THOUGHT_FORMAT.SetParameter(0, stringId);
                    thought.text = LocalizationCenter.GetTranslation(UNHAPPY_THOUGHT_FORMAT.ToString());
                    break;
                case DROPPED_OUT_THOUGHT_INDEX:
                    DROPPED_OUT_THOUGHT_FORMAT.SetParameter(0, stringId);
                    thought.text = LocalizationCenter.GetTranslation(DROPPED_OUT_THOUGHT_FORMAT.ToString());
                    break;
                default:
                    // An unknown state blanks the label and zeroes Count, which also hides the
                    // row, before the assertion reports it.
                    thought.text = string.Empty;
                    Count = 0;
                    Assertion.Assert(false);
                    break;
            }
        }
    }
}
