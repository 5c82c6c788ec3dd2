using Common;
using Common.Signal;

namespace Game
{
    /// <summary>
    /// The universities whose passers count for the graduate pedigree grade. A scenario names
    /// its target universities by subject and clears them when it is left; the grade itself
    /// (graduates and their exams) comes with the students' area.
    /// </summary>
    public static class GraduatePedigreeUniversitiesHandler
    {
        public static readonly TypedSignal<ReadOnlySimpleList<Subject>> SET_TARGET_UNIVERSITIES = new TypedSignal<ReadOnlySimpleList<Subject>>();
        public static readonly Signal CLEAR_TARGET_UNIVERSITIES = new Signal("ClearTargetUniversities");
    }
}
