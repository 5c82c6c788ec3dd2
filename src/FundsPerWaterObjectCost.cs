/*
 * Fund cost scaled by the count of water objects.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class FundsPerWaterObjectCost : MultipliedFundsCost
	{
		protected override int Multiplier => EventUtils.WaterObjectsCount;
	}
}
