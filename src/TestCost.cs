/*
 * Cost in the test group that exposes a text, an int and a float parameter and has a fixed label.
 */
using Common;

namespace Game
{
	[Group("Test")]
	public class TestCost : GameEvent.Cost
	{
		public NamedString textParam { get; set; }

		public NamedInt intParam { get; set; }

		public NamedFloat floatParam { get; set; }

		/// <summary>
		/// Get-only auto-property with no initializer, so it stays false.
		/// </summary>
		public override bool CanAfford { get; }

		public override string Text => "Test cost";

		public override void Pay()
		{
		}
	}
}
