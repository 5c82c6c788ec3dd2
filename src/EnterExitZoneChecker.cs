/*
 * Keeps an enter/exit zone on the lot. After deserialization, entry-position resolution or a land
 * purchase, it removes the first enter/exit zone found, moves the zone position to the lot's
 * maximum x, and creates the zone again if none is left. Whenever the hour changes to 16, it
 * recreates the zone if none exists.
 */
using Common;
using Common.Math;
using Common.Signal;

namespace Game
{
	public class EnterExitZoneChecker : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Position of the one-tile zone: x is replaced by the lot's maximum x on each land-related
		/// signal, while y stays at 6.
		/// </summary>
		private readonly IntVector2 position = new IntVector2(149, 6);

		private const int HOUR_CHECK = 16;

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.DESERIALIZATION_DONE, OnBoughtLand);
			AddSignalListener(GameSignals.RESOLVE_ENTRY_POSITIONS, OnBoughtLand);
			AddSignalListener(GameSignals.BOUGHT_LAND, OnBoughtLand);
			// Registered directly rather than through AddSignalListener, so OnDestroy removes it
			// by hand.
			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
		}

		private void OnBoughtLand(ISignalParameters parameters)
		{
			SimpleList<Zone> zonesOfType = ZoneUtils.GetZonesOfType(ZoneType.ENTER_EXIT.Id);
			if (zonesOfType.Count > 0)
			{
				// Only the first zone found is removed; when there is exactly one, CheckZone below
				// finds none and recreates it at the updated position.
				GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(zonesOfType[0].Id, zonesOfType[0].Type));
			}
			position.x = GameQueries.GET_LOT_MAX_POS_X.Execute();
			CheckZone();
		}

		private void OnHourChanged(HourChanged parameter)
		{
			if (parameter.hour == HOUR_CHECK)
			{
				CheckZone();
			}
		}

		private void CheckZone()
		{
			SimpleList<Zone> zonesOfType = ZoneUtils.GetZonesOfType(ZoneType.ENTER_EXIT.Id);
			if (zonesOfType == null || zonesOfType.IsEmpty())
			{
				Signal createZoneSignal = GameSignals.CREATE_ZONE;
				createZoneSignal.ClearParameters();
				createZoneSignal.AddParameter("ZoneType", ZoneType.ENTER_EXIT.Id);
				createZoneSignal.AddParameter("MinTilePosition", position);
				// Min and max are the same tile, so the created zone covers a single tile.
				createZoneSignal.AddParameter("MaxTilePosition", position);
				createZoneSignal.Dispatch();
			}
		}
	}
}
