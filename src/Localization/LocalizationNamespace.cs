namespace Game.Localization
{
    /// <summary>
    /// The localization library's namespace. ScenarioHandler names it and uses nothing from it (its
    /// translations come from LocalizationCenter, in namespace Game); it holds this one type so
    /// that it exists.
    /// </summary>
    internal static class LocalizationNamespace
    {
    }
}
