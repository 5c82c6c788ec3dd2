namespace Game
{
    /// <summary>
    /// The staff lounge's coffee selector, which works as the faculty lounge's.
    /// </summary>
    public class StaffLoungeSelectorHandler : FacultyLoungeSelectorHandler
    {
    }
}
