namespace Game
{
    /// <summary>
    /// Names the interface item whose highlight is turned on or off.
    /// </summary>
    public readonly struct UiHighlightParameter
    {
        public readonly string id;

        public UiHighlightParameter(string id)
        {
            this.id = id;
        }
    }
}
