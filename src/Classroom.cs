namespace Game
{
    /// <summary>
    /// A classroom: the zone it is in and how many students its class holds. The classrooms come
    /// with the classes' area, whose manager makes them and answers GetAllClassrooms.
    /// </summary>
    public class Classroom
    {
        public Zone Zone { get; }

        public int ClassSize { get; }
    }
}
