namespace Game
{
    /// <summary>
    /// A sound effect to play, by its id, and whether it is a sound of the interface.
    /// </summary>
    public readonly struct MusicIdParameter
    {
        public readonly string id;
        public readonly bool isUiSound;

        public MusicIdParameter(string id, bool isUiSound = false)
        {
            this.id = id;
            this.isUiSound = isUiSound;
        }
    }
}
