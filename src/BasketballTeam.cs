/*
 * Immutable team descriptor: an inclusive range of indices into the shared player list, plus the
 * team's static data.
 */
namespace Game
{
	public readonly struct BasketballTeam
	{
		public readonly byte minIndex;
		public readonly byte maxIndex;
		public readonly BasketballTeamStaticData staticData;
		public BasketballTeam(byte minIndex, byte maxIndex, BasketballTeamStaticData staticData) {
			this.minIndex = minIndex;
			this.maxIndex = maxIndex;
			this.staticData = staticData;
		}
	}
}
