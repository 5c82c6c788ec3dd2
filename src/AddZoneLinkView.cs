/*
 * Immutable payload describing a link from a start zone and tile to a destination zone, plus
 * whether students are the ones using it.
 */
namespace Game {

  public readonly struct AddZoneLinkView {
    public readonly Zone startZone;
    public readonly Tile startTile;
    public readonly Zone destinationZone;
    public readonly bool isStudentAgent;

    public AddZoneLinkView(Zone startZone, Tile startTile, Zone destinationZone, bool isStudentAgent) {
      this.startZone = startZone;
      this.startTile = startTile;
      this.destinationZone = destinationZone;
      this.isStudentAgent = isStudentAgent;
    }
  }

}
