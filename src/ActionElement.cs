namespace Game
{
    /// <summary>
    /// The binding a hotkey row shows in one of its slots: the element map's id and key name (-1
    /// and empty when the slot is unbound), and whether the first matching binding is still to be
    /// skipped because the primary slot shows it.
    /// </summary>
    public struct ActionElement
    {
        public ActionElement(int id, string name, bool skip)
        {
            Id = id;
            Name = name;
            Skip = skip;
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public bool Skip { get; set; }
    }
}
