/*
 * Requirement met when at least one student's character is male, scanning the list returned by the
 * GetAllStudents query.
 */
using Common;

namespace Game
{
  [Group("Game.Student")]
  public class HasMaleStudent : GameEvent.Requirement
  {
    public override bool IsMet()
    {
      ListDictionary<int, Student> allStudents = Common.Query.QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents");
      // The scan stops at the first male student, and an empty student list yields false.
      for (int i = 0; i < allStudents.Count; i++)
      {
        if (allStudents.GetAt(i).Character.Gender == Gender.MALE)
        {
          return true;
        }
      }

      return false;
    }
    
    
    public override string UnmetText
    {
      get { return LocalizationCenter.GetTranslation("Events/Requirement.HasMaleStudent.Unmet"); }
    }
  }
}
