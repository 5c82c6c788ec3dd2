/*
 * Registers the movable basketball query's provider, which requests a MovableBasketball from the
 * prefab pool on every call and ignores its argument.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class MovableBasketballPool : AcademiaComponent
	{
		[SerializeField]
		private global::PrefabManager pool;
		private void Awake()
		{
			Assertion.AssertNotNull(pool);
			GameQueries.GET_MOVABLE_BASKETBALL.RegisterProvider((a) => pool.Request("MovableBasketball"));
		}
	}
}
