using Common;


namespace Game
{
    /// <summary>
    /// Creates the two basketball stand sprites, each with its stand view's quad, when the parent
    /// view is ready and removes them before it is recycled.
    /// </summary>
    public class BasketballCourtView : AcademiaComponent, IObjectSpriteViewObserver
    {
        [UnityEngine.SerializeField]
        private ObjectSpriteView parentView;

        [UnityEngine.SerializeField]
        private PackedSpriteWrapper[] stands;

        private void Awake()
        {
            Assertion.AssertNotNull(parentView);
            // Exactly two stands are expected, one for each end of the court.
            Assertion.Assert(stands.Length == 2);
            parentView.AddObserver(this);
        }

        public void OnFinishInit()
        {
            for (var i = 0; i < stands.Length; i++)
            {
                stands[i].Prepare("BasketballStand");
                stands[i].CreateSpriteEntity();
                stands[i].GetComponent<BasketballStandView>().Init();
            }
        }

        public void BeforeRecycle()
        {
            for (var i = 0; i < stands.Length; i++)
            {
                stands[i].DestroySpriteEntity();
                stands[i].GetComponent<BasketballStandView>().Recycle();
            }
        }

        public void AfterRecycle()
        {
        }
    }
}
