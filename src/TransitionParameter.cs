using System;

namespace Game
{
    /// <summary>
    /// A scene transition request: the action runs while the screen is covered, the finish action
    /// once it is uncovered again.
    /// </summary>
    public readonly struct TransitionParameter
    {
        public readonly Action TransitionAction;
        public readonly Action FinishAction;
        public readonly bool UseCalendarTransition;

        public TransitionParameter(Action transitionAction, Action finishAction = null, bool useCalendarTransition = false)
        {
            TransitionAction = transitionAction;
            FinishAction = finishAction;
            UseCalendarTransition = useCalendarTransition;
        }
    }
}
