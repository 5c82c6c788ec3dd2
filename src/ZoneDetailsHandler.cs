/*
 * Fills and positions a zone detail row when a configurable open signal names a zone. It fires a
 * configurable close signal whenever deserialization starts. Both signal names are serialized
 * strings resolved in Awake.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game {
  public class ZoneDetailsHandler : SignalHandlerAcademiaComponent {

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("signalName")]
    private string openSignalName;

    [SerializeField]
    private ReportGridRow row;

    [SerializeField]
    private Transform rootView;

    [SerializeField]
    private string closeSignalName;

    private Signal closeSignal;

    protected override void Awake() {
      base.Awake();
      Assertion.AssertNotNull(openSignalName);
      Assertion.AssertNotNull(rootView);
      AddSignalListener(GameSignals.DESERIALIZATION_STARTED, ClosePanel);
      // Subscribed through AddSignalListener, so this listener is removed by the base class handling.
      AddSignalListener(GameSignals.GetSignal(openSignalName), OnSignal);
      closeSignal = GameSignals.GetSignal(closeSignalName);
    }

    private void ClosePanel(ISignalParameters parameters) {
      closeSignal.Dispatch();
    }

    private void OnSignal(ISignalParameters parameters) {
      // The zone comes from the "Zone" parameter; a missing or non-Zone value ends the handler
      // before the row is touched.
      var zone = parameters.GetParameter("Zone") as Zone;
      Assertion.AssertNotNull(zone);
      if (zone == null) {
        return;
      }
      row.Init(zone, 0);
      // The row is initialised with zero and then refreshed with the current total day count.
      row.UpdateDisplay(GameQueries.GET_TOTAL_DAYS.Execute());

      var tile = TileUtils.ResolveTile(zone.Center);
      // If the zone's center has no tile, the row is still updated but the view keeps its previous
      // position.
      if (tile == null) {
        return;
      }
      rootView.position = tile.Cell.centerWorldPosition;
    }

  }

}
