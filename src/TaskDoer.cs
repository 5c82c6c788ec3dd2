namespace Game
{
    /// <summary>
    /// A character's part that does its tasks' handling of things: what it carries in its hands
    /// (a ball, say) and how heavy that is. It carries nothing until marked.
    /// </summary>
    public class TaskDoer : AcademiaComponent
    {
        public override void ResetStates()
        {
            UnmarkAsCarrying();
        }

        /// <summary>
        /// The id of what it carries; null while it carries nothing.
        /// </summary>
        public string CarriedItemId { get; private set; }

        public CarryType CarryType { get; private set; }

        public void MarkAsCarrying(string itemId, CarryType carryType)
        {
            Common.Assertion.AssertNotEmpty(itemId, "Carried item");
            CarriedItemId = itemId;
            CarryType = carryType;
        }

        public void UnmarkAsCarrying()
        {
            CarriedItemId = null;
        }
    }
}
