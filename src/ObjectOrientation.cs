namespace Game
{
    /// <summary>
    /// The way an object faces when it is placed.
    /// </summary>
    public class ObjectOrientation
    {
        public static readonly ObjectOrientation DOWN = new ObjectOrientation();

        private ObjectOrientation()
        {
        }
    }
}
