using Common;

namespace Game
{
    /// <summary>
    /// The rival school: the school of the ranking beside it (SchoolRankHandler) that starts ten
    /// places ahead of the player's. It answers GET_RIVAL_SCHOOL_RANK and its name (the
    /// RivalSchoolName game variable), which dropouts may leave for.
    /// </summary>
    public class RivalSchoolManager : AcademiaComponent
    {
        private static readonly IntGameVariable NUMBER_OF_OTHER_SCHOOLS = new IntGameVariable("NumberOfOtherSchools");
        private static readonly StringGameVariable NAME = new StringGameVariable("RivalSchoolName");
        private const int RIVAL_LEAD = 10;

        private SchoolRankHandler ranking;

        /// <summary>
        /// The player's school starts last, so the rival is the school that starts at that rank
        /// less the lead.
        /// </summary>
        public SchoolRankEntry RivalSchool => ranking.OtherSchools[System.Math.Max(0, NUMBER_OF_OTHER_SCHOOLS.Value - RIVAL_LEAD)];

        private void Awake()
        {
            ranking = GetRequiredComponent<SchoolRankHandler>();
            GameQueries.GET_RIVAL_SCHOOL_RANK.RegisterProvider(_ => RivalSchool.Rank);
            GameQueries.GET_RIVAL_SCHOOL_NAME.RegisterProvider(_ => NAME.Value);
        }
    }
}
