/*
 * Staff requirement met only when the count of the configured staff type exactly equals the
 * configured value.
 */
using Common;

namespace Game
{
  [Group("Game.Staff")]
  public class HasStaffEqualTo : StaffCountComparison
  {
    public HasStaffEqualTo() : base("Events/Requirement.HasStaffEqualTo.Unmet")
    {
    }


    protected override bool IsMet(int staffCount, int compareValue)
    {
      return staffCount == compareValue;
    }
  }
}
