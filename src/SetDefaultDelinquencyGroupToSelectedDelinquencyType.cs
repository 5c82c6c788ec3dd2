/*
 * Carries the group type chosen as the default for the selected delinquency type.
 */
namespace Game
{
	public struct SetDefaultDelinquencyGroupToSelectedDelinquencyType
	{
		public readonly DelinquencyGroupType groupType;

		public SetDefaultDelinquencyGroupToSelectedDelinquencyType(DelinquencyGroupType groupType)
		{
			this.groupType = groupType;
		}
	}
}
