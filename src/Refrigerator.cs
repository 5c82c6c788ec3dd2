using Common;

namespace Game
{
    /// <summary>
    /// A kitchen's refrigerator: it holds food for MaxContent students (RefrigeratorMaxContent)
    /// and is full once it holds that much. Its food comes in the delivery truck's crates, which
    /// the staff carry in (they come with their area), so a refrigerator stands empty until then.
    /// </summary>
    public class Refrigerator : ObjectDataClassAdapter
    {
        public const string ITEM_ID = "Refrigerator";

        private static readonly IntGameVariable MAX_CONTENT = new IntGameVariable("RefrigeratorMaxContent");

        private int content = 0;

        public static int MaxContent => MAX_CONTENT.Value;

        public bool IsFull => content >= MaxContent;
    }
}
