namespace Game
{
    /// <summary>
    /// The mouse buttons as the engine numbers them.
    /// </summary>
    public static class PointerInfo
    {
        public const int LEFT_BUTTON = 0;
        public const int RIGHT_BUTTON = 1;
    }
}
