using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// A toilet's row: its cubicles and how much they are used a day.
    /// </summary>
    public class ToiletReportGridRow : ReportGridRow
    {
        [SerializeField]
        private Text cubicleText;

        public int Cubicle { get; private set; }

        protected override string[] GetTypeNames() => new[] { ZoneType.TOILET.DescriptionId, "StaffToilet" };

        protected override void UpdateUsage()
        {
            base.UpdateUsage();
            var cubicles = Zone.GetObjects("ToiletCubicle");
            Cubicle = cubicles?.Count ?? 0;
            cubicleText.text = Cubicle.ToString();
            if (cubicles != null)
            {
                ComputeUsage(cubicles);
            }
        }
    }
}
