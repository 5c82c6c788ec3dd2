namespace Common
{
    /// <summary>
    /// The localization's signals.
    /// </summary>
    public static class CommonLocalizationSignals
    {
        /// <summary>Loads the language file at its "XmlPath" over the loaded terms.</summary>
        public static readonly Signal.Signal PARSE_LANGUAGE_XML = new Signal.Signal("ParseLanguageXml");
    }
}
