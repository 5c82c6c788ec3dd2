/*
 * Abstract asset type whose subclasses each draw a tile item in Render.
 */
using UnityEngine;

namespace Game
{
	internal abstract class TileRenderer : ScriptableObject
	{
		public abstract void Render(TileItem tileItem);
	}
}
