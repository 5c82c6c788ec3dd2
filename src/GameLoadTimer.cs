/*
 * Logs how many seconds have passed since this component woke, each time SHOW_TIME_SINCE_START
 * fires with a "Label" parameter, but only while the LoadTimeCalculationEnabled game variable is
 * on.
 */
using System;
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game
{
    public class GameLoadTimer : SignalHandlerAcademiaComponent
    {
        private static readonly BoolGameVariable LOAD_TIME_CALCULATION_ENABLED =
            new BoolGameVariable("LoadTimeCalculationEnabled");

        private DateTime startTime;

        protected override void Awake()
        {
            base.Awake();
            startTime = DateTime.Now;
            AddSignalListener(GameSignals.SHOW_TIME_SINCE_START, ShowTimeSinceStart);
        }

        private void ShowTimeSinceStart(ISignalParameters parameters)
        {
            if (!LOAD_TIME_CALCULATION_ENABLED.Value)
            {
                return;
            }
            // A missing or non-string Label becomes null and is printed as an empty name.
            string methodName = parameters.GetParameter("Label") as string;
            Debug.LogFormat("{0} - Time since start: {1} seconds", methodName, (DateTime.Now - startTime).TotalSeconds);
        }
    }
}
