/*
 * Mini panel over a classroom zone showing how many zones it is linked to and the class size of
 * its Classroom component, with comma grouping.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game {

  public class ClassroomZoneLinkPanel : ZoneLinkMiniPanel {

    [SerializeField]
    private Text linksCountLabel;

    [SerializeField]
    private Text studentsCountLabel;

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(linksCountLabel);
      Assertion.AssertNotNull(studentsCountLabel);
    }

    public override void UpdateView() {
      linksCountLabel.text = AssignedZones.Count.ToString();
      // The subject zone is expected to carry a Classroom component.
      var classroom = SubjectZone.GetComponent<Classroom>();
      Assertion.AssertNotNull(classroom);
      studentsCountLabel.text = TextUtils.AsCommaSeparated(classroom.ClassSize);
    }

  }

}
