// Stand-in for the Rewired input asset: players whose named actions the host or a test presses.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
                Engine.Cleared += players.Clear;
            }

            public Player GetPlayer(int playerId)
            {
                if (!players.TryGetValue(playerId, out Player player))
                {
                    player = new Player();
                    players[playerId] = player;
                }
                return player;
            }
        }
    }

    public class Player
    {
        private readonly HashSet<string> pressed = new HashSet<string>();
        private int pressFrame = -1;

        /// <summary>Presses an action for the next frame.</summary>
        public void Press(string actionName)
        {
            if (pressFrame != Time.frameCount + 1)
            {
                pressed.Clear();
            }
            pressed.Add(actionName);
            pressFrame = Time.frameCount + 1;
        }

        public bool GetButtonDown(string actionName) => Time.frameCount == pressFrame && pressed.Contains(actionName);
    }
}
