using Common;
using Unity.Entities;

namespace Game
{
    /// <summary>
    /// The game's typed queries. A query without a parameter takes object and is executed with
    /// none.
    /// </summary>
    public static class GameQueries
    {
        public static readonly Query<object, bool> IS_SCENE_TRANSITION_IDLE = new Query<object, bool>();

        // Clock
        public static readonly Query<object, int> GET_DAY = new Query<object, int>();
        public static readonly Query<object, int> GET_YEAR = new Query<object, int>();
        public static readonly Query<object, bool> IS_SCHOOL_STARTED = new Query<object, bool>();

        // School grades
        public static readonly Query<object, string> GET_CLEANLINESS_LETTER_GRADE = new Query<object, string>();
        public static readonly Query<object, string> GET_DELINQUENCY_LETTER_GRADE = new Query<object, string>();
        public static readonly Query<object, string> GET_GRADUATE_PEDIGREE_LETTER_GRADE = new Query<object, string>();
        public static readonly Query<object, string> GET_PASSING_RATE_LETTER_GRADE = new Query<object, string>();

        // Tile grid
        public static readonly Query<object, Maybe<Entity>> GET_GRID_ENTITY = new Query<object, Maybe<Entity>>();
    }
}
