/*
 * Staff requirement met when the count of the configured staff type is at most the configured
 * value, so 1 against 2 passes.
 */
using Common;

namespace Game
{
  [Group("Game.Staff")]
  public class HasStaffLesserThanOrEqual : StaffCountComparison
  {
    public HasStaffLesserThanOrEqual() : base("Events/Requirement.HasStaffLesserThanOrEqual.Unmet")
    {
    }


    protected override bool IsMet(int staffCount, int compareValue)
    {
      return staffCount <= compareValue;
    }
  }
}
