using Common;

namespace Game
{
    /// <summary>
    /// Marks a character who works for the school (a teacher, an office staff member): the world
    /// camera follows it when its context panel opens.
    /// </summary>
    public class Staff : AcademiaComponent
    {
    }
}
