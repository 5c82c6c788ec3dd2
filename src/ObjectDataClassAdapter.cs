namespace Game
{
    /// <summary>
    /// A class that gives an object behaviour of its own, attached to the object's data.
    /// </summary>
    public class ObjectDataClassAdapter
    {
        public virtual ObjectData ObjectData { get; set; }
    }
}
