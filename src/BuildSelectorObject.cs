namespace Game
{
    /// <summary>
    /// An entry of the build panel: what it is (its name), the panel category it is listed under
    /// and the pointer mode that choosing it picks.
    /// </summary>
    public class BuildSelectorObject
    {
        public BuildSelectorObject(string name, string category, string inputMode)
        {
            Name = name;
            Category = category;
            InputMode = inputMode;
        }

        public string Name { get; }

        public string Category { get; }

        public string InputMode { get; }
    }
}
