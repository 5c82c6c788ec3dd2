/*
 * Immutable request read by ZoneLinkPanelsManager: which pooled prefab to spawn, which zone it
 * sits over, and that zone's resolved assignments.
 */
namespace Game {

  public readonly struct CreateZoneLinkPanel {
    public readonly string prefabName;
    public readonly Zone subjectZone;
    public readonly AssignedZones assignedZones;

    public CreateZoneLinkPanel(string prefabName, Zone subjectZone, AssignedZones assignedZones) {
      this.prefabName = prefabName;
      this.subjectZone = subjectZone;
      this.assignedZones = assignedZones;
    }
  }

}
