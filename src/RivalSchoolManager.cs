namespace Game
{
    /// <summary>
    /// The rival school: its name (the RivalSchoolName game variable), which dropouts may leave for.
    /// </summary>
    public class RivalSchoolManager : AcademiaComponent
    {
        private static readonly Common.StringGameVariable NAME = new Common.StringGameVariable("RivalSchoolName");

        private void Awake()
        {
            GameQueries.GET_RIVAL_SCHOOL_NAME.RegisterProvider(_ => NAME.Value);
        }
    }
}
