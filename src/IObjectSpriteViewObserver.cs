namespace Game
{
    /// <summary>
    /// A part of an object's view that acts as the view is made and recycled.
    /// </summary>
    public interface IObjectSpriteViewObserver
    {
        /// <summary>
        /// The view has made its sprite: the object's sprite layer entities can be made.
        /// </summary>
        void OnFinishInit();

        void BeforeRecycle();

        void AfterRecycle();
    }
}
