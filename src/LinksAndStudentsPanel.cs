/*
 * Mini panel showing a zone's link count and the total class size of the classrooms assigned to it
 * under a configurable assignment type.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
  public class LinksAndStudentsPanel : ZoneLinkMiniPanel {

    [SerializeField]
    private ZoneAssignmentType classroomAssignmentType;

    [SerializeField]
    private Text linksCountLabel;

    [SerializeField]
    private Text studentsCountLabel;

    private AssignedZonesResolver assignedClassroomsResolver;

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(linksCountLabel);
      Assertion.AssertNotNull(studentsCountLabel);
      // Built here rather than in a field initializer because classroomAssignmentType is
      // serialized, and Unity has filled it in by Awake.
      assignedClassroomsResolver = new AssignedZonesResolver(classroomAssignmentType);
    }

    public override void UpdateView() {
      linksCountLabel.text = AssignedZones.Count.ToString();
      studentsCountLabel.text = TextUtils.AsCommaSeparated(ResolveStudentCount());
    }

    private int ResolveStudentCount() {
      assignedClassroomsResolver.Assignee = SubjectZone;
      var assignedClassrooms = assignedClassroomsResolver.Zones;
      // When there are no assignments, the student count is 0.
      return assignedClassrooms.HasValue ? ResolveStudentCount(assignedClassrooms.Value) : 0;
    }

    /// <summary>
    /// Sums ClassSize over every classroom key in ZoneMap; for example, classrooms of 30 and 25
    /// give 55. A zone for which no Classroom is found adds nothing.
    /// </summary>
    private static int ResolveStudentCount(AssignedZones assignedClassrooms) {
      var count = 0;
      foreach (var pair in assignedClassrooms.ZoneMap) {
        var zone = pair.Key;
        Assertion.Assert(ZoneType.CLASS.Id.EqualsFast(zone.Type));
        var classroom = ClassroomManager.GetClassroomWithZone(zone);
        if (classroom != null) {
          count += classroom.ClassSize;
        }
      }
      return count;
    }

  }

}
