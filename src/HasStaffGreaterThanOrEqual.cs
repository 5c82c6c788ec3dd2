/*
 * Staff requirement met when the count of the configured staff type is at least the configured
 * value, so 3 against 2 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Staff")]
  public class HasStaffGreaterThanOrEqual : StaffCountComparison
  {
    public HasStaffGreaterThanOrEqual() : base("Events/Requirement.HasStaffGreaterThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int staffCount, int compareValue)
    {
      return staffCount >= compareValue;
    }
  }
}
