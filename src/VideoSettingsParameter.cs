namespace Game
{
    /// <summary>
    /// A video setting's toggle as the settings panel applies it, e.g. the clouds shown or not.
    /// </summary>
    public readonly struct VideoSettingsParameter
    {
        public VideoSettingsParameter(bool toggleValue)
        {
            ToggleValue = toggleValue;
        }

        public bool ToggleValue { get; }
    }
}
