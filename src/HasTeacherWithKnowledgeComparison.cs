/*
 * Base for requirements met when some teacher assigned to the configured subject's department has
 * subject ability points that satisfy the subclass comparison against valueToCompare. IsMet walks
 * every teacher from the GetAllTeachers query and returns true at the first match, so one
 * qualifying teacher is enough. When no teacher qualifies, including when there are no teachers,
 * the result is false. UnmetText fills two slots: the translated subject and the threshold.
 */
using System.Collections.Generic;
using Common;

namespace Game
{
  [Group("Game.Teacher")]
  public abstract class HasTeacherWithKnowledgeComparison : GameEvent.Requirement
  {
    private readonly LocalizedFormattedText unmetText;


    public NamedString subject { get; set; }

    public NamedInt valueToCompare { get; set; }


    protected HasTeacherWithKnowledgeComparison(string unmetTextTermId)
    {
      unmetText = new LocalizedFormattedText(unmetTextTermId, 2);
    }


    public override bool IsMet()
    {
      IEnumerable<Teacher> teachers = Common.Query.QuerySystem.Query<IEnumerable<Teacher>>("GetAllTeachers");
      foreach (Teacher teacher in teachers)
      {
        // Teachers in other departments are skipped, whatever points they hold in this subject.
        if (!subject.Value.EqualsFast(teacher.AssignedDepartment))
        {
          continue;
        }

        // The ability is looked up by the subject id itself, and the assertion flags a department
        // teacher who lacks that ability.
        TeacherAbility ability = teacher.Abilities.GetAbility(subject.Value);
        Assertion.AssertNotNull(ability, subject.Value);
        if (IsMet(ability.Points, valueToCompare.Value))
        {
          return true;
        }
      }

      return false;
    }


    protected abstract bool IsMet(int teacherPoints, int compareValue);


    public override string UnmetText
    {
      get
      {
        string subjectName = LocalizationCenter.GetTranslation(subject.Value);
        unmetText.SetParameter(0, subjectName);
        unmetText.SetParameter(1, valueToCompare.Value.ToString());
        return unmetText.ToString();
      }
    }
  }
}
