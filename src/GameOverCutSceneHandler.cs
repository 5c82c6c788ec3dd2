namespace Game
{
    /// <summary>
    /// Whether the game is over: once the game over screen opens (OPEN_GAME_OVER_SCREEN), its cut
    /// scene has started (HAS_GAME_OVER_CUT_SCENE_STARTED), until a game is loaded again.
    /// </summary>
    public class GameOverCutSceneHandler : SignalHandlerAcademiaComponent
    {
        private bool started;

        protected override void Awake()
        {
            base.Awake();
            AddSignalListener(GameSignals.OPEN_GAME_OVER_SCREEN, _ => started = true);
            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, _ => started = false);
            GameQueries.HAS_GAME_OVER_CUT_SCENE_STARTED.RegisterProvider(_ => started);
        }
    }
}
