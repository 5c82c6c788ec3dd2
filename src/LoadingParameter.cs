using System;

namespace Game
{
    /// <summary>
    /// A save file to load, with the actions to run while the screen is covered, when loading
    /// begins and when it has finished.
    /// </summary>
    public readonly struct LoadingParameter
    {
        public readonly string Path;
        public readonly Action TransitionAction;
        public readonly Action BeginAction;
        public readonly Action FinishAction;

        public LoadingParameter(string path, Action transitionAction, Action beginAction, Action finishAction)
        {
            Path = path;
            TransitionAction = transitionAction;
            BeginAction = beginAction;
            FinishAction = finishAction;
        }
    }
}
