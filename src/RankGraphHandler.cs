/*
 * Plots the player's and the rival's yearly ranks on an inverted axis, so a better rank draws
 * higher. SCHOOL_AND_RIVAL_RANKS_COMPUTED calls StoreNewData, which adds a record for the current
 * year and refreshes the graph. ResetValueLists maps each rank r to MAX_RANK - r + 1, and the
 * tooltip maps the plotted value back to a rank. Records are saved and reloaded as XML in the same
 * way as the other graphs.
 */
using System.Globalization;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    public class RankGraphHandler : GraphHandler<RankGraphData>
    {
        private const string PLAYER = "Player";
        private const string RIVAL = "Rival";
        private const string YEAR = "Year";

        /// <summary>
        /// A school at this rank plots at the bottom of the graph with value 1. It is also the seed
        /// rank for year zero.
        /// </summary>
        private const int MAX_RANK = 1000;

        protected override void Awake()
        {
            base.Awake();
            GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED.AddListener(StoreNewData);
        }

        protected override void OnDestroy()
        {
            GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED.RemoveListener(StoreNewData);
            base.OnDestroy();
        }

        private void StoreNewData(SchoolAndRivalRanksParameter parameter)
        {
            int currentYear = ResolveCurrentYear();
            // A negative year adds no record and skips the refresh.
            if (currentYear < 0)
            {
                return;
            }

            AddData(new RankGraphData(currentYear, parameter.PlayerRank, parameter.RivalRank));
            RefreshGraph(false, MAX_RANK);
        }

        protected override RankGraphData GenerateYearZeroData()
        {
            // Both schools start at MAX_RANK, which plots at 1.
            return new RankGraphData(0, MAX_RANK, MAX_RANK);
        }

        protected override string GenerateTooltipText(WMG_Series series, WMG_Node node)
        {
            var coords = series.getNodeValue(node);
            var type = LocalizationCenter.GetTranslation(series.seriesName);
            var yearText = LocalizationCenter.GetTranslation(YEAR);
            var year = Mathf.RoundToInt(coords.x).ToString(CultureInfo.InvariantCulture);
            // Turns the plotted value back into a rank: y = 1000 gives 1000 - 1000 + 1 = 1, and y
            // = 1 gives 1000.
            var peopleCount = Mathf.RoundToInt(MAX_RANK - Mathf.RoundToInt(coords.y) + 1).AsCommaSeparated();

            return $"{type} {yearText} {year}: {peopleCount}";
        }

        protected override void ResetValueLists()
        {
            var dataList = DataList;
            var playerSeries = GetSeries(PLAYER);
            var rivalSeries = GetSeries(RIVAL);

            for (int i = 0, iEnd = dataList.Count; i < iEnd; ++i)
            {
                var data = dataList[i];

                // Negative years are left off both series, matching the guard in StoreNewData.
                if (data.year < 0)
                    continue;

                // Rank 1 plots at 1000 and rank 1000 plots at 1. Ranks above MAX_RANK give a zero
                // or negative y.
                playerSeries.Add(new Vector2(data.year, MAX_RANK - data.playerRank + 1));
                rivalSeries.Add(new Vector2(data.year, MAX_RANK - data.rivalRank + 1));
            }
        }

        #region Xml Serialization
        
        public override void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(nameof(RankGraphHandler));
            var dataList = DataList;
            for (var i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                Write(writer, data);
            }
            writer.WriteEndElement();
        }

        private void Write(XmlWriter writer, RankGraphData data)
        {
            writer.WriteStartElement(nameof(RankGraphData));
            writer.WriteAttributeString(YEAR, data.year.ToString());
            writer.WriteAttributeString(PLAYER, data.playerRank.ToString());
            writer.WriteAttributeString(RIVAL, data.rivalRank.ToString());
            writer.WriteEndElement();
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            // A node with another tag returns before clearing, so the current ranks stay in place.
            if (!node.TagName.EqualsFast(nameof(RankGraphHandler))) return;
            var dataList = DataList;
            dataList.Clear();
            var children = node.Children;
            for (int i = 0, iEnd = children.Count; i < iEnd; ++i)
            {
                var childNode = children[i];

                if (!childNode.TagName.EqualsFast(nameof(RankGraphData))) continue;
                var data = LoadData(childNode);
                // A year that ContainsData already reports is skipped, so the first record for a
                // year wins.
                if (ContainsData(data.year)) continue;
                dataList.Add(data);
            }

            // Seeds the MAX_RANK year-zero record when nothing loaded.
            if (dataList.Count == 0)
            {
                dataList.Add(GenerateYearZeroData());
            }

            RefreshGraph(false, MAX_RANK);
        }

        private static RankGraphData LoadData(SimpleXmlNode dataNode)
        {
            var year = dataNode.GetAttributeAsInt(YEAR);
            var playerRank = dataNode.GetAttributeAsInt(PLAYER);
            var rivalRank = dataNode.GetAttributeAsInt(RIVAL);
            return new RankGraphData(year, playerRank, rivalRank);
        }

        #endregion
    }
}
