/*
 * Accountant count display using the generic staff population display unchanged.
 */
namespace Game
{
	using UnityEngine;

	public class AccountantPopulationDisplay : StaffPopulationDisplay<Accountant>
	{
	}
}
