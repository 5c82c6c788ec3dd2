/*
 * Mini panel over a kitchen zone showing its link count and the staff count of the kitchen that
 * the GET_KITCHEN query returns for that zone.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game {

  [RequireComponent(typeof(SwarmItem))]
  public class KitchenZoneLinkPanel : ZoneLinkMiniPanel {

    [SerializeField]
    private Text linksCountLabel;

    [SerializeField]
    private Text cooksCountLabel;

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(linksCountLabel);
      Assertion.AssertNotNull(cooksCountLabel);
    }

    public override void UpdateView() {
      linksCountLabel.text = string.Empty;
      linksCountLabel.text = AssignedZones.Count.ToString();
      // The kitchen comes from a query, not from a component on the zone as in the classroom
      // panel.
      var kitchen = KitchenZoneManager.GET_KITCHEN.Execute(SubjectZone);
      cooksCountLabel.text = TextUtils.AsCommaSeparated(kitchen.StaffCount);
    }

  }

}
