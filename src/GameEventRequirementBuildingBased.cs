/*
 * Requirements on the count of almost-broken objects. The abstract base reads
 * GET_ALMOST_BROKEN_OBJECTS_COUNT in IsMet() and passes it, with the threshold, to the subclass's
 * comparison. Each concrete subclass pairs one operator (equal, at least, at most) with its own
 * one-slot localized message that shows the threshold.
 */
using Common;

namespace Game
{
	[Group("Game.Durability")]
	public abstract class AlmostBrokenObjectsComparison : GameEvent.Requirement
	{
		public NamedInt valueToCompare { get; set; }

		public override bool IsMet()
		{
			int actualAlmostBrokenObjectCount = GameQueries.GET_ALMOST_BROKEN_OBJECTS_COUNT.Execute();
			return IsMet(actualAlmostBrokenObjectCount, valueToCompare.Value);
		}

		protected abstract bool IsMet(int almostBrokenCount, int compareValue);

		/// <summary>
		/// Protected read of the threshold, used by the subclasses' UnmetText.
		/// </summary>
		protected int ValueToCompare
		{
			get { return valueToCompare.Value; }
		}
	}

	[Group("Game.Durability")]
	public class HasAlmostBrokenObjectsEqualTo : AlmostBrokenObjectsComparison
	{
		protected override bool IsMet(int almostBrokenCount, int compareValue)
		{
			// Exact match: a threshold of 2 passes only with exactly 2 almost-broken objects.
			return almostBrokenCount == compareValue;
		}

		public override string UnmetText
		{
			get
			{
				// Slot 0 is refilled on every read, so a changed threshold shows up in the
				// message.
				unmetText.SetParameter(0, ValueToCompare.ToString());
				return unmetText.ToString();
			}
		}

		readonly LocalizedFormattedText unmetText = 
			new LocalizedFormattedText("Events/Requirement.HasAlmostBrokenObjectsEqualTo.Unmet", 1);
	}

	[Group("Game.Durability")]
	public class HasAlmostBrokenObjectsGreaterThanOrEqual : AlmostBrokenObjectsComparison
	{
		protected override bool IsMet(int almostBrokenCount, int compareValue)
		{
			// A threshold of 2 passes with 2 or more.
			return almostBrokenCount >= compareValue;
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
			new LocalizedFormattedText("Events/Requirement.HasAlmostBrokenObjectsGreaterThanOrEqual.Unmet", 1);
	}

	[Group("Game.Durability")]
	public class HasAlmostBrokenObjectsLesserThanOrEqual : AlmostBrokenObjectsComparison
	{
		protected override bool IsMet(int almostBrokenCount, int compareValue)
		{
			// A threshold of 2 passes with 0, 1 or 2, so a threshold of 0 means no object may be
			// almost broken.
			return almostBrokenCount <= compareValue;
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
			new LocalizedFormattedText("Events/Requirement.HasAlmostBrokenObjectsLesserThanOrEqual.Unmet", 1);
	}
}
