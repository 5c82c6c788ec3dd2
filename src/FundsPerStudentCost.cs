/*
 * Fund cost scaled by the current student count.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public class FundsPerStudentCost : MultipliedFundsCost
	{
		protected override int Multiplier => GameQueries.GET_STUDENT_COUNT.Execute();
	}
}
