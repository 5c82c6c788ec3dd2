namespace Game
{
    /// <summary>
    /// A part of a zone that its kind's manager gives it when it is made (a court's basketball
    /// game handler, say), and that knows its zone.
    /// </summary>
    public abstract class ZoneComponentAdapter
    {
        public Zone Zone { get; internal set; }
    }
}
