using Common.Math;

namespace Game
{
    /// <summary>
    /// Whose tasks a priority is for (janitors or workers), by id; with the bounds of tiles to
    /// prioritize when it is sent to their task manager.
    /// </summary>
    public class TaskPriorityActor
    {
        public static readonly TaskPriorityActor NONE = new TaskPriorityActor(-1);
        public static readonly TaskPriorityActor JANITOR = new TaskPriorityActor(0);
        public static readonly TaskPriorityActor WORKER = new TaskPriorityActor(1);

        private TaskPriorityActor(int id)
        {
            Id = id;
        }

        /// <summary>
        /// The actor of the template, over the tiles from min to max (both included).
        /// </summary>
        public TaskPriorityActor(TaskPriorityActor actor, IntVector2 min, IntVector2 max)
        {
            Id = actor.Id;
            Min = new IntVector2(min.x, min.y);
            Max = new IntVector2(max.x, max.y);
        }

        public int Id { get; }

        public IntVector2 Min { get; }

        public IntVector2 Max { get; }
    }
}
