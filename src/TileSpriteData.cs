/*
 * Immutable pairing of a tile item ID with a streaming path. Both values are set once in the
 * constructor and exposed read-only.
 */
using Common;

namespace Game
{
	internal class TileSpriteData
	{
		private readonly string tileItemId;
		private readonly string streamingPath;

		public TileSpriteData(string tileItemId, string streamingPath)
		{
			this.tileItemId = tileItemId;
			this.streamingPath = streamingPath;
		}

		public string TileItemId
		{
			get { return tileItemId; }
		}

		public string StreamingPath
		{
			get { return streamingPath; }
		}
	}
}
