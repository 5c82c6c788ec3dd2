using Common;

namespace Game
{
    /// <summary>
    /// Asks for the student with an id; the answer is null when no student has it.
    /// </summary>
    public class GetStudentWithId : QueryRequest
    {
        public static readonly GetStudentWithId INSTANCE = new GetStudentWithId();

        public int StudentId { get; set; }
    }
}
