/*
 * Turns Rewired input from player 0 into time-speed signals each time the input processor runs its
 * callback. It does nothing while time controls are locked.
 */
using Rewired;
using UnityEngine;

namespace Game
{
    public class TimerHotkeyManager : MonoBehaviour
    {
        [SerializeField] private InputProcessor inputProcessor;

        private Player player;

        private void Awake()
        {
            inputProcessor.SetInputProcess(ExecuteUpdate);
            player = ReInput.players.GetPlayer(0);
        }

        private void ExecuteUpdate()
        {
            if (GameQueries.IS_TIME_CONTROLS_LOCKED.Execute()) return;

            // The else-if chain dispatches at most one speed per update, and NormalSpeed takes
            // precedence over FastSpeed and FasterSpeed.
            if (player.GetButtonDown("NormalSpeed"))
            {
                GameSignals.PLAY.Dispatch();
            }
            else if (player.GetButtonDown("FastSpeed"))
            {
                GameSignals.PLAY_FORWARD.Dispatch();
            }
            else if (player.GetButtonDown("FasterSpeed"))
            {
                GameSignals.PLAY_FASTER_FORWARD.Dispatch();
            }
        }
    }
}
