namespace Game
{
    /// <summary>
    /// Shows or hides the interface object registered under an id.
    /// </summary>
    public readonly struct SetUiVisibility
    {
        public readonly string id;
        public readonly bool visible;

        public SetUiVisibility(string id, bool visible)
        {
            this.id = id;
            this.visible = visible;
        }
    }
}
