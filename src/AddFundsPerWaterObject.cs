/*
 * Fund effect scaled by the count of water objects.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class AddFundsPerWaterObject : AddMultipliedFunds
	{
		protected override int Multiplier => EventUtils.WaterObjectsCount;
	}
}
