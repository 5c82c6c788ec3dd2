namespace Common
{
    /// <summary>
    /// An object that goes back to its pool when it is no longer used, to be handed out again.
    /// </summary>
    public interface IRecyclable
    {
        void Recycle();
    }
}
