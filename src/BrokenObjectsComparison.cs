/*
 * Requirement that reads the live broken-object count and passes it, with the configured
 * threshold, to the comparison a subclass supplies. IsMet() fetches the count and the protected
 * overload decides.
 */
using Common;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
	[Group("Game.Durability")]
	public abstract class BrokenObjectsComparison : GameEvent.Requirement {
		public NamedInt valueToCompare { get; set; }

		public override bool IsMet() {
			int actualBrokenObjectCount = GameQueries.GET_BROKEN_OBJECTS_COUNT.Execute();
			return this.IsMet(actualBrokenObjectCount, this.valueToCompare.Value);
		}

		protected abstract bool IsMet(int brokenCount, int compareValue);

		protected int ValueToCompare {
			get { return this.valueToCompare.Value; }
		}
	}
}
