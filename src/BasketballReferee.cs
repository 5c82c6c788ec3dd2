using Common;

namespace Game
{
	/// <summary>
	/// Referee counterpart of BasketballPlayer, with only the registered and ready flags.
	/// </summary>
	public class BasketballReferee : AcademiaComponent
	{
		private bool registered;
		private bool isReady;
		private Character character;
		private TaskDoer taskDoer;
		private GoalSelector goalSelector;
		private void Awake()
		{
			character = this.GetRequiredComponent<Character>();
			taskDoer = this.GetRequiredComponent<TaskDoer>();
			goalSelector = this.GetRequiredComponent<GoalSelector>();
		}

		public bool Registered
		{
			get
			{
				return registered;
			}
		}
		public void MarkAsRegistered()
		{
			registered = true;
		}
		public bool IsReady
		{
			get
			{
				return isReady;
			}
		}
		public TaskDoer TaskDoer
		{
			get
			{
				return taskDoer;
			}
		}
		public Character Character
		{
			get
			{
				return character;
			}
		}
		public void MarkAsReady()
		{
			isReady = true;
		}
		/// <summary>
		/// Clears both flags, drops the ball it may hold and rebuilds the goal list, so the referee
		/// stops pursuing match goals.
		/// </summary>
		public void Reset()
		{
			registered = false;
			isReady = false;
			taskDoer.UnmarkAsCarrying();
			goalSelector.ClearAndReplan();
		}
	}
}
