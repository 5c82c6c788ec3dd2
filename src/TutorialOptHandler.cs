/*
 * After a new game loads, locks camera pan and zoom and opens the tutorial opt-in. Continuing
 * starts the tutorial and closes the prompt; skipping restores the camera and closes it.
 */
using Common.Signal;

namespace Game
{
	public class TutorialOptHandler : SignalHandlerAcademiaComponent
	{
		protected override void Awake()
		{
			base.Awake();
			
			AddSignalListener(GameSignals.NEW_GAME_LOADED, OnNewGameLoaded);
		}

		private void OnNewGameLoaded(ISignalParameters parameters)
		{
			GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM.Dispatch(false);
			GameSignals.OPEN_TUTORIAL_OPT.Dispatch();
		}

		public void OnContinue()
		{
			GameSignals.START_TUTORIAL.Dispatch();
			GameSignals.CLOSE_TUTORIAL_OPT.Dispatch();
		}

		public void OnSkip()
		{
			GameSignals.SET_ALLOW_CAMERA_PAN_AND_ZOOM.Dispatch(true);
			GameSignals.CLOSE_TUTORIAL_OPT.Dispatch();
		}
	}
}
