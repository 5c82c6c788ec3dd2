/*
 * Whenever the day changes, resets every UseCountTracker in the inherited Instances collection to
 * zero, so counts cover a single in-game day.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class UseCountTrackerManager : ObjectDataToClassMapper<UseCountTracker>
    {
        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
        }

        private void OnDayChanged(ISignalParameters parameters)
        {
            foreach (UseCountTracker useCountTracker in Instances)
            {
                useCountTracker.Reset();
            }
        }
    }
}
