/*
 * Shared typed signal that announces a schedule cell's requested new index.
 */
using Common.Signal;

namespace Game
{
	public static class SchedulePanelSignals
	{
		public static readonly TypedSignal<SubjectOrderChanged> SUBJECT_ORDER_CHANGED = new TypedSignal<SubjectOrderChanged>();
	}
}
