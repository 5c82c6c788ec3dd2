/*
 * Holds string constants: icon ids for event kinds such as funds, prestige, students, staff roles
 * and goons, and color keys for default, positive, negative and funds text and for button states.
 * Each value is the constant's name in PascalCase.
 */
namespace Game
{
    /// <summary>
    /// Because these are const, their values are copied into the assemblies that use them, so
    /// changing one means rebuilding those too.
    /// </summary>
    public static class EventIconIds
    {
        public const string FUNDS = "Funds";
        public const string PRESTIGE = "Prestige";
        public const string STUDENT = "Student";
        public const string OBJECT = "Object";
        public const string GARBAGE = "Garbage";

        public const string LEARNING = "Learning";
        public const string NEED = "Need";
        public const string PET = "Pet";

        public const string WORKER = "Worker";
        public const string JANITOR = "Janitor";
        public const string TEACHER = "Teacher";
        public const string COOK = "Cook";
        public const string NURSE = "Nurse";
        public const string PRINCIPAL = "Principal";
        public const string VICE_PRINCIPAL = "VicePrincipal";
        public const string MONITOR = "Monitor";
        public const string COUNSELOR = "Counselor";
        public const string ACCOUNTANT = "Accountant";
        public const string LAWYER = "Lawyer";

        public const string GOON = "Goon";

        public const string EMPTY = "Empty";
    }

    public static class GameColors
    {
        public const string DEFAULT = "Default";

        public const string POSITIVE_TEXT = "PositiveText";
        public const string NEGATIVE_TEXT = "NegativeText";
        public const string FUNDS_TEXT = "FundsText";

        /// <summary>
        /// Each button colour set has normal, highlight and pressed keys, with one set for positive
        /// and one for negative.
        /// </summary>
        public const string BUTTON_NORMAL_POSITIVE = "ButtonNormalPositive";
        public const string BUTTON_HIGHLIGHT_POSITIVE = "ButtonHighlightPositive";
        public const string BUTTON_PRESSED_POSITIVE = "ButtonPressedPositive";

        public const string BUTTON_NORMAL_NEGATIVE = "ButtonNormalNegative";
        public const string BUTTON_HIGHLIGHT_NEGATIVE = "ButtonHighlightNegative";
        public const string BUTTON_PRESSED_NEGATIVE = "ButtonPressedNegative";
    }
}
