/*
 * Concrete broken-object requirements built on BrokenObjectsComparison: one tests for an exact
 * count, the other for at least the threshold. Each fills its own one-slot localized message with
 * the threshold when read.
 */
using Common;

namespace Game
{
	[Group("Game.Durability")]
	public class HasBrokenObjectsEqualTo : BrokenObjectsComparison
	{
		protected override bool IsMet(int brokenCount, int compareValue)
		{
			// A threshold of 0 passes only when nothing is broken.
			return brokenCount == compareValue;
		}

		public override string UnmetText
		{
			get
			{
				unmetText.SetParameter(0, ValueToCompare.ToString());
				return unmetText.ToString();
			}
		}

		readonly LocalizedFormattedText unmetText = 
			new LocalizedFormattedText("Events/Requirement.HasBrokenObjectsEqualTo.Unmet", 1);
	}

	[Group("Game.Durability")]
	public class HasBrokenObjectsGreaterThanOrEqual : BrokenObjectsComparison
	{
		protected override bool IsMet(int brokenCount, int compareValue)
		{
			// A threshold of 3 passes with 3 or more broken objects.
			return brokenCount >= compareValue;
		}

		public override string UnmetText
		{
			get
			{
				unmetText.SetParameter(0, ValueToCompare.ToString());
				return unmetText.ToString();
			}
		}

		readonly LocalizedFormattedText unmetText = 
			new LocalizedFormattedText("Events/Requirement.HasBrokenObjectsGreaterThanOrEqualTo.Unmet", 1);
	}
}
