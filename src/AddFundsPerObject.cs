/*
 * Fund effect scaled by the number of objects with the configured name.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class AddFundsPerObject : AddMultipliedFunds
	{
		public NamedString objectName { get; set; }

		protected override int Multiplier => GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectName.Value));
	}
}
