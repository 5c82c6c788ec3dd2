namespace Game
{
    /// <summary>
    /// The way an object faces on the lot.
    /// </summary>
    public sealed class ObjectOrientation
    {
        public static readonly ObjectOrientation DOWN = new ObjectOrientation();
    }
}
