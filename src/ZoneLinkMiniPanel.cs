/*
 * Base for pooled mini panels. Init stores the subject zone and its assignments and then calls
 * UpdateView, so subclasses can read both there. Recycle hands the object back through its
 * SwarmItem.
 */
using Common;
using UnityEngine;

namespace Game {

  [RequireComponent(typeof(SwarmItem))]
  public abstract class ZoneLinkMiniPanel : AcademiaComponent {
    private SwarmItem swarm;
    private Zone subjectZone;
    private AssignedZones assignedZones;

    public abstract void UpdateView();

    /// <summary>
    /// Overrides must call this base; otherwise swarm stays null and Recycle fails.
    /// </summary>
    protected virtual void Awake() {
      swarm = this.GetRequiredComponent<SwarmItem>();
    }

    public void Init(Zone subjectZone, AssignedZones assignedZones) {
      this.subjectZone = subjectZone;
      this.assignedZones = assignedZones;
      UpdateView();
    }

    public void Recycle() {
      swarm.Recycle();
    }

    protected Zone SubjectZone => subjectZone;

    protected AssignedZones AssignedZones => assignedZones;

  }

}
