using UnityEngine;

namespace Game
{
    /// <summary>
    /// The year-end evaluation's colours for a rank that went down or up, and whether the school
    /// can be graded yet: its cleanliness once it has a classroom, its students' grades once it
    /// has students.
    /// </summary>
    public class YearEndEvaluationPanelHandler : AcademiaComponent
    {
        [SerializeField]
        private Color negativeColor = Color.red;

        [SerializeField]
        private Color positiveColor = Color.green;

        public Color NegativeColor => negativeColor;

        public Color PositiveColor => positiveColor;

        public bool CheckSchoolZoneIfReady()
        {
            return ZoneUtils.GetZonesOfType(ZoneType.CLASS.Id).Count > 0;
        }

        public bool CheckSchoolStudentsIfReady()
        {
            return GameQueries.GET_STUDENT_COUNT.Execute() > 0;
        }
    }
}
