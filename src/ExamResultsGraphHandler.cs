/*
 * Keeps one entry per year of six subject exam scores and plots them through GraphHandler. Each
 * AGGREGATE_EXAM_RESULTS_COMPUTED signal becomes an entry stamped with ResolveCurrentYear and then
 * triggers a redraw that leaves the Y axis alone. ResetValueLists feeds the stored entries into
 * six series looked up by subject text id. The same ids name the XML attributes that Serialize
 * writes and LoadData reads back.
 */
using System.Globalization;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using MEC;
using UnityEngine;

namespace Game
{
	public class ExamResultsGraphHandler : GraphHandler<ExamResultsGraphData>
	{
		private const string YEAR = "Year";

		protected override void Awake()
		{
			base.Awake();
			GameSignals.AGGREGATE_EXAM_RESULTS_COMPUTED.AddListener(StoreNewData);
		}

		protected override void OnDestroy()
		{
			GameSignals.AGGREGATE_EXAM_RESULTS_COMPUTED.RemoveListener(StoreNewData);
			base.OnDestroy();
		}

		/// <summary>
		/// Redraws with updateYAxis false, so the Y axis keeps the range the graph already has. If
		/// AddData drops a repeated year, the redraw still runs.
		/// </summary>
		private void StoreNewData(AggregateExamResults examResults)
		{
			var year = ResolveCurrentYear();
			AddData(new ExamResultsGraphData(year, examResults.language, examResults.math, examResults.science,
				examResults.art, examResults.history, examResults.pe));
			RefreshGraph(false);
		}

		protected override ExamResultsGraphData GenerateYearZeroData()
		{
			return new ExamResultsGraphData(0, 0, 0, 0, 0, 0, 0);
		}

		/// <summary>
		/// The X value is rounded to a whole year. The Y score is formatted as a float without
		/// rounding, unlike the funds tooltip.
		/// </summary>
		protected override string GenerateTooltipText(WMG_Series series, WMG_Node node)
		{
			var value = series.getNodeValue(node);

			var description = LocalizationCenter.GetTranslation(series.seriesName);
			var yearText = LocalizationCenter.GetTranslation(YEAR);
			string year = Mathf.RoundToInt(value.x).ToString(CultureInfo.InvariantCulture);
			string score = TextUtils.AsCommaSeparated(value.y);

			return $"{description} {yearText} {year}: {score}";
		}

		/// <summary>
		/// RefreshGraph calls this after every series has been cleared. Each entry adds one point
		/// per subject with the year as X, so all six series grow in step with DataList.
		/// </summary>
		protected override void ResetValueLists()
		{
			var list = DataList;

			var language = GetSeries(Subject.LANGUAGE.textId);
			var math = GetSeries(Subject.MATH.textId);
			var science = GetSeries(Subject.SCIENCE.textId);
			var art = GetSeries(Subject.ART.textId);
			var history = GetSeries(Subject.HISTORY.textId);
			var pe = GetSeries(Subject.PE.textId);

			for (var i = 0; i < list.Count; i++)
			{
				var data = list[i];
				language.Add(new Vector2(data.year, data.language));
				math.Add(new Vector2(data.year, data.math));
				science.Add(new Vector2(data.year, data.science));
				art.Add(new Vector2(data.year, data.art));
				history.Add(new Vector2(data.year, data.history));
				pe.Add(new Vector2(data.year, data.pe));
			}
		}

		#region Start CultureInfo.InvariantCulture

		public override void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(nameof(ExamResultsGraphHandler));

			var list = DataList;
			for (var i = 0; i < list.Count; i++)
			{
				Write(writer, list[i]);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Year is a plain int. The float scores use the invariant culture, so the written text
		/// does not change with the player's locale.
		/// </summary>
		private void Write(XmlWriter writer, ExamResultsGraphData data)
		{
			writer.WriteStartElement(nameof(ExamResultsGraphData));
			writer.WriteAttributeString(YEAR, data.year.ToString());
			writer.WriteAttributeString(Subject.LANGUAGE.textId, data.language.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString(Subject.MATH.textId, data.math.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString(Subject.SCIENCE.textId, data.science.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString(Subject.ART.textId, data.art.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString(Subject.HISTORY.textId, data.history.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString(Subject.PE.textId, data.pe.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		/// <summary>
		/// A node with another tag is ignored and the current data stays as it is. Otherwise
		/// DataList is rebuilt: children with other tags are skipped, and a child whose year is
		/// already loaded is dropped, so the first one wins. If nothing loads, the year-zero entry
		/// is restored, so the list is never left empty.
		/// </summary>
		public override void Deserialize(SimpleXmlNode node)
		{
			if (!node.TagName.EqualsFast(nameof(ExamResultsGraphHandler)))
			{
				return;
			}
			var list = DataList;
			list.Clear();
			var dataNodes = node.Children;
			for (int i = 0, childrenCount = dataNodes.Count; i < childrenCount; i++)
			{
				var childNode = dataNodes[i];
				if (!childNode.TagName.EqualsFast(nameof(ExamResultsGraphData)))
				{
					continue;
				}

				var data = LoadData(childNode);
				if (ContainsData(data.year))
				{
					continue;
				}
				list.Add(data);
			}
			if (list.Count == 0)
			{
				list.Add(GenerateYearZeroData());
			}
			RefreshGraph(false);
		}

		private static ExamResultsGraphData LoadData(SimpleXmlNode dataNode)
		{
			var year = dataNode.GetAttributeAsInt(YEAR);
			var language = dataNode.GetAttributeAsFloat(Subject.LANGUAGE.textId);
			var math = dataNode.GetAttributeAsFloat(Subject.MATH.textId);
			var science = dataNode.GetAttributeAsFloat(Subject.SCIENCE.textId);
			var art = dataNode.GetAttributeAsFloat(Subject.ART.textId);
			var history = dataNode.GetAttributeAsFloat(Subject.HISTORY.textId);
			var pe = dataNode.GetAttributeAsFloat(Subject.PE.textId);
			return new ExamResultsGraphData(year, language, math, science, art, history, pe);
		}
		#endregion End CultureInfo.InvariantCulture
	}
}
