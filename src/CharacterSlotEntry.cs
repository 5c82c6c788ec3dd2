namespace Game
{
    /// <summary>
    /// An object that a character slot serves: its kind's name and its data.
    /// </summary>
    public class CharacterSlotEntry
    {
        public CharacterSlotEntry(string name, ObjectData objectData)
        {
            Name = name;
            ObjectData = objectData;
        }

        public string Name { get; }

        public ObjectData ObjectData { get; }
    }
}
