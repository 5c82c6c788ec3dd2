namespace Common.Utils
{
    /// <summary>
    /// The maker's utilities namespace. ExpelStudentHandler, StudentProfileHandler and
    /// TraitsDisplay name it and use nothing from it (their utilities, TextUtils and VectorUtils,
    /// are in namespace Common); it holds this one type so that it exists.
    /// </summary>
    internal static class UtilsNamespace
    {
    }
}
