/*
 * Turns an ADD_FOOTPRINTS request at a grid position into an ADD_OBJECT signal that places the
 * "Footprints" tile item there, facing down. The matcher only fires when a tile exists at that
 * position, and it skips tiles that have ground cover or already hold the footprints layer.
 */
using Common;
using Common.Signal;
using Medicine;
using Unity.Mathematics;
using UnityEngine;

namespace Game
{
	public class FootprintsHandler : AcademiaComponent
	{
		private IOptionMatcher<Tile> addFootprintsMatcher;
		private TileItemStaticData footprintsData;

		private void Awake()
		{
			GameSignals.ADD_FOOTPRINTS.AddListener(AddFootprints);
		}

		private void AddFootprints(int2 position)
		{
			Option<Tile> tileOption = TileUtils.ResolveTileAsOption(position);
			footprintsData ??= TileUtils.ResolveStaticData("Footprints");
			
			// Built once and reused; it reads footprintsData through the field, so the cached
			// lambda stays valid across calls.
			addFootprintsMatcher ??= new DelegateOptionMatcher<Tile>(tile =>
			{
				if (tile.HasGroundCover || tile.Contains(footprintsData.TileLayer))
				{
					return;
				}
				
				Signal signal = GameSignals.ADD_OBJECT;
				signal.ClearParameters();
				signal.AddParameter("TileItemStaticData", footprintsData);
				signal.AddParameter("MinTilePosition", tile.Position);
				signal.AddParameter("Orientation", ObjectOrientation.DOWN);
				signal.Dispatch();
			});

			tileOption.Match(addFootprintsMatcher);
		}
	}
}
