/*
 * Answers tuition queries by year level from per-year game variables unless an override has been
 * set by signal; another signal clears the override and restores the defaults.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class TuitionHandler : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Indexed by year level minus one, freshmen at 0 through seniors at 3.
        /// </summary>
        private static readonly IntGameVariable[] DEFAULT_TUITION =
        {
        new IntGameVariable("FreshmenTuitionPerStudent"),
        new IntGameVariable("SophomoreTuitionPerStudent"),
        new IntGameVariable("JuniorTuitionPerStudent"),
        new IntGameVariable("SeniorTuitionPerStudent")
        };
        private Maybe<TuitionOverride> tuitionOverride;


        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.CLEAR_TUITION_OVERRIDE, ClearTuitionOverride);
            GameSignals.SET_TUITION_OVERRIDE.AddListener(SetTuitionOverride);
            GameQueries.GET_TUITION.RegisterProvider(ResolveTuition);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the set listener is removed here; the clear listener was added through the base
            // class helper.
            GameSignals.SET_TUITION_OVERRIDE.RemoveListener(SetTuitionOverride);
        }


        private int ResolveTuition(int yearLevel)
        {
            // Levels 1..4 are asserted; without an override, level 3 reads index 2, the junior
            // variable, and with one the override's value for that level is used.
            Assertion.Assert(0 < yearLevel && yearLevel <= 4);
            if (!tuitionOverride.HasValue)
            {
                return DEFAULT_TUITION[yearLevel - 1].Value;
            }
            return tuitionOverride.Value.Get(yearLevel);
        }

        private void SetTuitionOverride(TuitionOverride tuitionOverride)
        {
            this.tuitionOverride = new Maybe<TuitionOverride>(tuitionOverride);
        }

        private void ClearTuitionOverride(ISignalParameters parameters)
        {
            tuitionOverride = Maybe<TuitionOverride>.Nothing;
        }
    }
}
