namespace Game
{
    /// <summary>
    /// The build of this program, which every save is stamped with, and the text a build is shown
    /// as.
    /// </summary>
    public static class BuildNumber
    {
        public const int BuildNumberAsInt = 91;

        public static string BuildText => ResolveBuildText(BuildNumberAsInt);

        public static string ResolveBuildText(int buildNumber)
        {
            return "Build " + buildNumber;
        }
    }
}
