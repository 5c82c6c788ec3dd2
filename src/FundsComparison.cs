/*
 * Base for funds requirements. IsMet() reads the current funds and passes them with valueToCompare
 * to the subclass's comparison. UnmetText fills the one-slot localized message, whose term id the
 * subclass gives, with the threshold formatted by AsCommaSeparated.
 */
using Common;

namespace Game
{
	[Group("Game.Funds")]
	public abstract class FundsComparison : GameEvent.Requirement
	{
		readonly LocalizedFormattedText _unmetText;

		public NamedInt valueToCompare { get; set; }

		protected FundsComparison(string unmetTextTermId)
		{
			_unmetText = new LocalizedFormattedText(unmetTextTermId, 1);
		}

		protected abstract bool IsMet(int funds, int compareValue);

		public override bool IsMet()
		{
			int actualFunds = GameQueries.GET_FUNDS.Execute();
			return IsMet(actualFunds, valueToCompare.Value);
		}

		public override string UnmetText
		{
			get
			{
				_unmetText.SetParameter(0, valueToCompare.Value.AsCommaSeparated());
				return _unmetText.ToString();
			}
		}
	}
}
