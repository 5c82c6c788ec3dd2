namespace Game
{
    /// <summary>
    /// An entry of the build panel: what it is (its name), the panel category it is listed under
    /// and the pointer mode that choosing it picks; its type marks an entry that its selector
    /// shows otherwise (the special principal).
    /// </summary>
    public class BuildSelectorObject
    {
        public BuildSelectorObject(string name, string category, string inputMode, string type = null)
        {
            Name = name;
            Category = category;
            InputMode = inputMode;
            Type = type;
        }

        public string Name { get; }

        public string Category { get; }

        public string InputMode { get; }

        public string Type { get; }
    }
}
