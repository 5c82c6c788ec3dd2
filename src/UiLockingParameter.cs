namespace Game
{
    /// <summary>
    /// Names the interface item to lock or unlock.
    /// </summary>
    public readonly struct UiLockingParameter
    {
        public readonly string id;

        public UiLockingParameter(string id)
        {
            this.id = id;
        }
    }
}
