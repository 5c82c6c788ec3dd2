/*
 * Fund effect whose amount is scaled by the count of electric objects.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class AddFundsPerElectricObject : AddMultipliedFunds
	{
		protected override int Multiplier => EventUtils.ElectricObjectsCount;
	}
}
