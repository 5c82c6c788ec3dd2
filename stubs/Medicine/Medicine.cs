// Stand-in for the Medicine asset (dependency injection for MonoBehaviours). FootprintsHandler names
// its namespace and uses nothing from it; the namespace holds one type so that it exists.
namespace Medicine
{
    internal static class MedicineNamespace
    {
    }
}
