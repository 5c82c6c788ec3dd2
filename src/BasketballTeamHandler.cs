/*
 * Splits a shared player list into two halves, tracks which team is current and picks a player
 * from that team who stands in the basketball zone. PickInitialTeam chooses a team at random and
 * SwitchCurrentTeam alternates; both only ever assign teamA or teamB.
 */
using Common;
using UnityEngine;

namespace Game
{
	public struct BasketballTeamHandler
	{
		private readonly SimpleList<BasketballPlayer> players;
		private BasketballTeam currentTeam;
		private readonly BasketballTeam teamA;
		private readonly BasketballTeam teamB;
		private readonly Zone basketballZone;
		public BasketballTeamHandler(SimpleList<BasketballPlayer> players, Zone basketballZone) {
			this.players = players;
			this.basketballZone = basketballZone;
			// With 10 players halfPlayers is 5, so team A covers indices 0 to 4 and team B 5 to 9;
			// with 9, A gets 0 to 3 and B 4 to 8.
			byte halfPlayers = (byte)(players.Count / 2);
			teamA = new BasketballTeam(0, (byte)(halfPlayers - 1), BasketballTeamStaticData.TEAM_A_DATA);
			teamB = new BasketballTeam(halfPlayers, (byte)(players.Count - 1), BasketballTeamStaticData.TEAM_B_DATA);
			currentTeam = teamA;
		}
		public void PickInitialTeam()
		{
			currentTeam = UnityEngine.Random.value > 0.5f ? teamB : teamA;
		}
		public void SwitchCurrentTeam()
		{
			currentTeam = currentTeam.staticData.id == BasketballTeamStaticData.TEAM_A_DATA.id ? teamB : teamA;
		}
		public BasketballTeam CurrentTeam
		{
			get
			{
				return currentTeam;
			}
		}

		public Maybe<BasketballPlayer> GetRandomPlayerFromCurrentTeam()
		{
			// Random.Range with ints excludes its upper bound, hence the +1 so maxIndex can be
			// picked.
			int randomIndex = UnityEngine.Random.Range((int)currentTeam.minIndex, currentTeam.maxIndex + 1);
			BasketballPlayer playerAtIndex = players[randomIndex];
			if (CanPlay(playerAtIndex))
			{
				return new Maybe<BasketballPlayer>(playerAtIndex);
			}
			
			// If the random pick is outside the zone, this takes the first player inside it,
			// scanning up from minIndex; it returns Nothing if there is none.
			for (int i = currentTeam.minIndex; i <= currentTeam.maxIndex; ++i)
			{
				BasketballPlayer player = players[i];
				if (CanPlay(player))
				{
					return new Maybe<BasketballPlayer>(player);
				}
			}
			
			return Maybe<BasketballPlayer>.Nothing;
		}
		
		private bool CanPlay(BasketballPlayer player)
		{
			Tile tile = TileUtils.ResolveTile(player.WorldPosition);
			if (tile == null)
			{
				return false;
			}
			return tile.Zone == basketballZone;
		}
	}
}
