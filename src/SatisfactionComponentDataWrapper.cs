namespace Game
{
    /// <summary>
    /// A student's standing with its satisfaction: whether it has been chosen to drop out, which
    /// keeps it from school activities such as basketball games.
    /// </summary>
    public class SatisfactionComponentDataWrapper : AcademiaComponent
    {
        public override void ResetStates()
        {
            WillDropOut = false;
        }

        public bool WillDropOut { get; private set; }

        public void SetDropoutFlag(bool willDropOut)
        {
            WillDropOut = willDropOut;
        }
    }
}
