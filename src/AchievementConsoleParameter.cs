namespace Game
{
    /// <summary>
    /// A console request on achievements: the command's name, the achievement it names and a
    /// progress value.
    /// </summary>
    public readonly struct AchievementConsoleParameter
    {
        public readonly string Command;
        public readonly string AchievementIdToChange;
        public readonly int NewProgressValue;

        public AchievementConsoleParameter(string command, string achievementId = null, int newProgressValue = 0)
        {
            Command = command;
            AchievementIdToChange = achievementId;
            NewProgressValue = newProgressValue;
        }

        /// <summary>
        /// A progress change with no command name.
        /// </summary>
        public AchievementConsoleParameter(string achievementId, int newProgressValue) : this(null, achievementId, newProgressValue)
        {
        }
    }
}
