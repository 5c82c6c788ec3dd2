/*
 * Tracks yearly student, teacher and staff headcounts and plots them as three line series.
 * ANNUAL_POPULATION_COMPUTED triggers StoreNewData, which stamps the counts with the current year,
 * adds the record and refreshes the graph. ResetValueLists then turns each record into one point
 * per series. Serialize and Deserialize save and reload the records, and a year-zero record is
 * seeded when none load.
 */
using System.Globalization;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    public class PopulationGraphHandler : GraphHandler<PopulationGraphData>
    {
        private const string STUDENTS = "Students";
        private const string TEACHERS = "Teachers";
        private const string STAFF = "Staff";
        private const string YEAR = "Year";

        protected override void Awake()
        {
            base.Awake();
            // Subscribed here and unsubscribed in OnDestroy, so the listener lives only as long as
            // this component.
            GameSignals.ANNUAL_POPULATION_COMPUTED.AddListener(StoreNewData);
        }

        protected override void OnDestroy()
        {
            GameSignals.ANNUAL_POPULATION_COMPUTED.RemoveListener(StoreNewData);
            base.OnDestroy();
        }

        private void StoreNewData(AnnualPopulationParameters parameters)
        {
            var currentYear = ResolveCurrentYear();
            AddData(new PopulationGraphData(currentYear, parameters.studentCount, parameters.teacherCount,
                parameters.staffCount));
            RefreshGraph(true, 10);
        }

        protected override PopulationGraphData GenerateYearZeroData()
        {
            // The seed year has zero of every group, so each series starts at the origin.
            return new PopulationGraphData(0, 0, 0, 0);
        }

        protected override string GenerateTooltipText(WMG_Series series, WMG_Node node)
        {
            var coords = series.getNodeValue(node);
            var type = LocalizationCenter.GetTranslation(series.seriesName);
            var yearText = LocalizationCenter.GetTranslation(YEAR);
            var year = Mathf.RoundToInt(coords.x).ToString(CultureInfo.InvariantCulture);
            // Rounds the plotted value to a whole headcount before AsCommaSeparated formats it;
            // for example, 1234.4 becomes 1234.
            var peopleCount = Mathf.RoundToInt(coords.y).AsCommaSeparated();

            return $"{type} {yearText} {year}: {peopleCount}";
        }

        protected override void ResetValueLists()
        {
            var dataList = DataList;
            var studentSeries = GetSeries(STUDENTS);
            var teacherSeries = GetSeries(TEACHERS);
            var staffSeries = GetSeries(STAFF);

            for (int i = 0, iEnd = dataList.Count; i < iEnd; ++i)
            {
                var data = dataList[i];
                // Each record adds exactly one point to every series at x = year, so the three
                // series stay the same length.
                studentSeries.Add(new Vector2(data.year, data.studentCount));
                teacherSeries.Add(new Vector2(data.year, data.teacherCount));
                staffSeries.Add(new Vector2(data.year, data.staffCount));
            }
        }

        #region Xml Serialization
        
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(nameof(PopulationGraphHandler));
            var dataList = DataList;
            for (var i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                Write(writer, data);
            }
            writer.WriteEndElement();
        }

        private void Write(XmlWriter writer, PopulationGraphData data)
        {
            writer.WriteStartElement(nameof(PopulationGraphData));
            writer.WriteAttributeString(YEAR, data.year.ToString());
            // Attribute names reuse the series name constants, so LoadData must read the same
            // keys.
            writer.WriteAttributeString(STUDENTS, data.studentCount.ToString());
            writer.WriteAttributeString(TEACHERS, data.teacherCount.ToString());
            writer.WriteAttributeString(STAFF, data.staffCount.ToString());
            writer.WriteEndElement();
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // A node with another tag returns before clearing, so the current records survive.
            if (!node.TagName.EqualsFast(nameof(PopulationGraphHandler))) return;
            var dataList = DataList;
            dataList.Clear();
            var children = node.Children;
            for (int i = 0, iEnd = children.Count; i < iEnd; ++i)
            {
                var childNode = children[i];

                if (!childNode.TagName.EqualsFast(nameof(PopulationGraphData))) continue;
                var data = LoadData(childNode);
                // A year that ContainsData already reports is skipped, keeping the first record
                // for that year.
                if (ContainsData(data.Year)) continue;
                dataList.Add(data);
            }

            // Seeds year zero when nothing loaded, so the graph has at least one point.
            if (dataList.Count == 0)
            {
                dataList.Add(GenerateYearZeroData());
            }

            // Uses the same RefreshGraph arguments as StoreNewData, so loaded data and live data
            // are drawn alike.
            RefreshGraph(true, 10);
        }

        private static PopulationGraphData LoadData(SimpleXmlNode dataNode)
        {
            var year = dataNode.GetAttributeAsInt(YEAR);
            var studentCount = dataNode.GetAttributeAsInt(STUDENTS);
            var teacherCount = dataNode.GetAttributeAsInt(TEACHERS);
            var staffCount = dataNode.GetAttributeAsInt(STAFF);
            return new PopulationGraphData(year, studentCount, teacherCount, staffCount);
        }

        #endregion
    }
}
