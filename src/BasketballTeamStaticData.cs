/*
 * Fixed per-team data: an id plus three offsets. NULL is the default value with id 0, which the
 * TeamId setter rejects. Team A has id 1 and team B id 2. Each of B's offsets mirrors A's in x,
 * with the range ends swapped so min stays below max.
 */
using UnityEngine;

namespace Game
{
	public readonly struct BasketballTeamStaticData
	{
		public readonly byte id;
		public readonly Vector2 minOffset;
		public readonly Vector2 maxOffset;
		public readonly Vector2 ringOffset;
		public static readonly BasketballTeamStaticData NULL = new BasketballTeamStaticData();
		public static readonly BasketballTeamStaticData TEAM_A_DATA = new BasketballTeamStaticData(1, new Vector2(-0.56f, -0.31f), new Vector2(-0.02f, 0.31f), new Vector2(-0.494f, 0.12f));
		public static readonly BasketballTeamStaticData TEAM_B_DATA = new BasketballTeamStaticData(2, new Vector2(0.02f, -0.31f), new Vector2(0.56f, 0.31f), new Vector2(0.494f, 0.12f));
		public BasketballTeamStaticData(byte id, Vector2 minOffset, Vector2 maxOffset, Vector2 ringOffset) {
			this.id = id;
			this.minOffset = minOffset;
			this.maxOffset = maxOffset;
			this.ringOffset = ringOffset;
		}
	}
}
