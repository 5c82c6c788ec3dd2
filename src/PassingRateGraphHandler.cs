/*
 * Records each year's exam pass, fail and dropout counts and plots them as percentages of the
 * student population. When EXAM_RESULTS_COUNTS_PROCESSING_DONE fires, StoreNewData pairs the
 * counts with the current year and the total student count, adds the record and refreshes the
 * graph. ResetValueLists then rebuilds the Passed, Failed and Dropout series. Records are saved as
 * one element per year and loaded back in Deserialize, which refreshes the graph the same way.
 */
#region

using System.Globalization;
using System.Xml;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;

#endregion

namespace Game
{
    public class PassingRateGraphHandler : GraphHandler<PassingRateGraphData>
    {
        private const string PASSED = "Passed";
        private const string FAILED = "Failed";
        private const string DROPOUT = "Dropout";
        private const string YEAR = "Year";

        private const string STUDENT_COUNT = "StudentCount";

        private const string PASSED_COUNT = "PassedCount";
        private const string FAILED_COUNT = "FailedCount";
        private const string DROPOUT_COUNT = "DropoutCount";

        protected override void Awake()
        {
            base.Awake();
            // The listener added here is removed in OnDestroy, so a destroyed handler gets no more
            // results.
            GameSignals.EXAM_RESULTS_COUNTS_PROCESSING_DONE.AddListener(StoreNewData);
        }

        protected override void OnDestroy()
        {
            GameSignals.EXAM_RESULTS_COUNTS_PROCESSING_DONE.RemoveListener(StoreNewData);
            base.OnDestroy();
        }

        protected override PassingRateGraphData GenerateYearZeroData()
        {
            // A student count of 1 with every other count at zero plots the seed year at 0% on
            // every series.
            return new PassingRateGraphData(0, 1, 0, 0, 0);
        }

        protected override string GenerateTooltipText(WMG_Series series, WMG_Node node)
        {
            var coords = series.getNodeValue(node);
            var seriesText = LocalizationCenter.GetTranslation(series.seriesName);
            var yearText = LocalizationCenter.GetTranslation(YEAR);
            var year = Mathf.RoundToInt(coords.x).ToString(CultureInfo.InvariantCulture);
            var lN = series.theGraph.tooltipNumberDecimals;
            var lambda = Mathf.Pow(10, lN);
            // Rounds the percentage to the graph's tooltip decimals. With 2 decimals lambda is
            // 100, so 66.666 becomes round(6666.6)/100 = 66.67.
            var percentage = (Mathf.Round(coords.y * lambda) / lambda).ToString(CultureInfo.InvariantCulture);

            return $"{seriesText} {yearText} {year}: {percentage}%";
        }

        private void StoreNewData(ExamResultsParameters parameter)
        {
            var currentYear = ResolveCurrentYear();
            // The student total is read when the signal is handled, not taken from the signal
            // parameters.
            var studentCount = GameQueries.GET_TOTAL_STUDENT_COUNT.Execute();
            AddData(new PassingRateGraphData(currentYear, studentCount, parameter.PassedCount, parameter.DropoutCount,
                parameter.FailedCount));
            RefreshGraph(false, 1000);
        }

        protected override void ResetValueLists()
        {
            var dataList = DataList;
            var passedSeries = GetSeries(PASSED);
            var failedSeries = GetSeries(FAILED);
            var dropoutSeries = GetSeries(DROPOUT);

            for (int i = 0, iEnd = dataList.Count; i < iEnd; ++i)
            {
                var data = dataList[i];
                var total = data.StudentCount;
                // A year with no students adds 0 to all three series, which keeps the series
                // aligned and avoids a division by zero.
                if (total == 0)
                {
                    passedSeries.Add(new Vector2(data.Year, 0));
                    failedSeries.Add(new Vector2(data.Year, 0));
                    dropoutSeries.Add(new Vector2(data.Year, 0));
                    continue;
                }

                passedSeries.Add(new Vector2(data.Year, ComputeDataPoint(data.PassedCount, total)));

                failedSeries.Add(new Vector2(data.Year,
                    ComputeDataPoint(data.FailedCount, total)));

                dropoutSeries.Add(new Vector2(data.Year,
                    ComputeDataPoint(data.DropoutCount, total)));
            }
        }

        private static float ComputeDataPoint(int infoCount, int studentCount)
        {
            // The count is capped at the student total, so non-negative counts give 0 to 100. For
            // example, 45 passed of 60 gives 75, and 70 of 60 gives 100.
            return (float)Mathf.Min(infoCount, studentCount) / studentCount * 100f;
        }

        #region Xml Serialization
        
        public override void Serialize(XmlWriter writer)
        {
            // The root element name must match the tag Deserialize checks and the key
            // TimelineHandler uses to route the node.
            writer.WriteStartElement(nameof(PassingRateGraphHandler));
            var dataList = DataList;
            for (var i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                Write(writer, data);
            }
            writer.WriteEndElement();
        }

        private void Write(XmlWriter writer, PassingRateGraphData data)
        {
            writer.WriteStartElement(nameof(PassingRateGraphData));
            writer.WriteAttributeString(YEAR, data.Year.ToString());
            writer.WriteAttributeString(STUDENT_COUNT, data.StudentCount.ToString());
            writer.WriteAttributeString(PASSED_COUNT, data.PassedCount.ToString());
            writer.WriteAttributeString(FAILED_COUNT, data.FailedCount.ToString());
            writer.WriteAttributeString(DROPOUT_COUNT, data.DropoutCount.ToString());
            writer.WriteEndElement();
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // A node with another tag returns before the list is cleared, so the current data
            // stays untouched.
            if (!node.TagName.EqualsFast(nameof(PassingRateGraphHandler))) return;
            var dataList = DataList;
            dataList.Clear();
            var children = node.Children;
            for (int i = 0, iEnd = children.Count; i < iEnd; ++i)
            {
                var childNode = children[i];

                if (!childNode.TagName.EqualsFast(nameof(PassingRateGraphData))) continue;
                var data = LoadData(childNode);
                // A year that ContainsData already reports is skipped, so a repeated year keeps
                // its first record.
                if (ContainsData(data.Year)) continue;
                dataList.Add(data);
            }

            // An empty save, or one with no matching children, still leaves the year-zero seed so
            // the graph has a point.
            if (dataList.Count == 0)
            {
                dataList.Add(GenerateYearZeroData());
            }

            RefreshGraph(false, 1000);
        }

        private static PassingRateGraphData LoadData(SimpleXmlNode dataNode)
        {
            var year = dataNode.GetAttributeAsInt(YEAR);
            var studentCount = dataNode.GetAttributeAsInt(STUDENT_COUNT);
            var passedCount = dataNode.GetAttributeAsInt(PASSED_COUNT);
            var failedCount = dataNode.GetAttributeAsInt(FAILED_COUNT);
            var dropoutCount = dataNode.GetAttributeAsInt(DROPOUT_COUNT);
            // Passes dropoutCount before failedCount to match the constructor's parameter order.
            return new PassingRateGraphData(year, studentCount, passedCount, dropoutCount, failedCount);
        }

        #endregion
    }
}
