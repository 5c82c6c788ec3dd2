/*
 * Fund cost scaled by the count of electric objects.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class FundsPerElectrictObjectCost : MultipliedFundsCost
	{
		protected override int Multiplier => EventUtils.ElectricObjectsCount;
	}
}
