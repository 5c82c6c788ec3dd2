/*
 * Immutable payload with the same fields as AddZoneLinkView: start zone and tile, destination
 * zone, and whether students use the link.
 */
namespace Game {

  public readonly struct ShowTentativeZoneLinkView {
    public readonly Zone startZone;
    public readonly Tile startTile;
    public readonly Zone destinationZone;
    public readonly bool isStudentAgent;

    public ShowTentativeZoneLinkView(Zone startZone, Tile startTile, Zone destinationZone, bool isStudentAgent) {
      this.startZone = startZone;
      this.startTile = startTile;
      this.destinationZone = destinationZone;
      this.isStudentAgent = isStudentAgent;
    }
  }

}
