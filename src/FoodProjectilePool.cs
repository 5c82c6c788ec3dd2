/*
 * Answers GET_FOOD_PROJECTILE queries with a "FoodProjectile" item requested from the serialized
 * prefab pool, and kills all active pool items when CLEAR_ALL fires.
 */
namespace Game
{
    public class FoodProjectilePool : AcademiaComponent
    {
        [UnityEngine.SerializeField]
        private PrefabManager pool;

        protected void Awake()
        {
            Common.Assertion.AssertNotNull(this.pool, null);
            // The provider ignores its argument, and each query makes a new request to the pool.
            GameQueries.GET_FOOD_PROJECTILE.RegisterProvider((object arg) =>
            {
                return this.pool.Request("FoodProjectile");
            });

            GameSignals.CLEAR_ALL.AddListener(OnClearAll);
        }

        private void OnClearAll(Common.Signal.ISignalParameters parameters)
        {
            pool.KillAllActiveItems();
        }
    }
}
