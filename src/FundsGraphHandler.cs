/*
 * Keeps a yearly history of funds, income and expenses and plots it through GraphHandler. Each
 * ANNUAL_FINANCE_COMPUTED signal becomes one entry stamped with ResolveCurrentYear and triggers a
 * redraw that rescales the Y axis. The FUNDS, INCOME and EXPENSES strings name both the three
 * graph series and the XML attributes, so renaming one changes series lookup and saved data
 * together.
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
	public class FundsGraphHandler : GraphHandler<FundsGraphData>
	{
		private const string FUNDS = "Funds";
		private const string INCOME = "Income";
		private const string EXPENSES = "Expenses";
		private const string YEAR = "Year";

		protected override void Awake()
		{
			base.Awake();
			GameSignals.ANNUAL_FINANCE_COMPUTED.AddListener(StoreNewData);
		}

		protected override void OnDestroy()
		{
			GameSignals.ANNUAL_FINANCE_COMPUTED.RemoveListener(StoreNewData);
			base.OnDestroy();
		}

		/// <summary>
		/// Unlike the exam handler, this redraws with updateYAxis true, so the Y axis is resized to
		/// the new highest value. AddData ignores a year that is already stored.
		/// </summary>
		private void StoreNewData(AnnualFinanceParameters parameters)
		{
			var year = ResolveCurrentYear();
			AddData(new FundsGraphData(year, parameters.funds, parameters.income, parameters.expenses));
			RefreshGraph(true);
		}

		protected override FundsGraphData GenerateYearZeroData()
		{
			return new FundsGraphData(0, 0, 0, 0);
		}

		/// <summary>
		/// The score is rounded to a whole number before formatting, which matches the integer
		/// data.
		/// </summary>
		protected override string GenerateTooltipText(WMG_Series series, WMG_Node node)
		{
			var value = series.getNodeValue(node);

			var description = LocalizationCenter.GetTranslation(series.seriesName);
			var yearText = LocalizationCenter.GetTranslation(YEAR);
			string year = Mathf.RoundToInt(value.x).ToString(CultureInfo.InvariantCulture);
			string score = TextUtils.AsCommaSeparated(Mathf.RoundToInt(value.y));

			return $"{description} {yearText} {year}: {score}";
		}

		protected override void ResetValueLists()
		{
			var list = DataList;

			var funds = GetSeries(FUNDS);
			var income = GetSeries(INCOME);
			var expenses = GetSeries(EXPENSES);

			for (var i = 0; i < list.Count; i++)
			{
				var data = list[i];
				funds.Add(new Vector2(data.year, data.funds));
				income.Add(new Vector2(data.year, data.income));
				expenses.Add(new Vector2(data.year, data.expenses));
			}
		}

		#region Start CultureInfo.InvariantCulture

		public override void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(nameof(FundsGraphHandler));

			var list = DataList;
			for (var i = 0; i < list.Count; i++)
			{
				Write(writer, list[i]);
			}

			writer.WriteEndElement();
		}

		private void Write(XmlWriter writer, FundsGraphData data)
		{
			writer.WriteStartElement(nameof(FundsGraphData));
			writer.WriteAttributeString(YEAR, data.year.ToString());
			writer.WriteAttributeString(FUNDS, data.funds.ToString());
			writer.WriteAttributeString(INCOME, data.income.ToString());
			writer.WriteAttributeString(EXPENSES, data.expenses.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Follows the same rules as the exam handler. A wrong tag leaves the data untouched.
		/// Otherwise the list is rebuilt, skipping foreign children and later duplicates of a year,
		/// and falls back to the year-zero entry when empty. The graph is then redrawn with a
		/// rescaled Y axis.
		/// </summary>
		public override void Deserialize(SimpleXmlNode node)
		{
			if (!node.TagName.EqualsFast(nameof(FundsGraphHandler)))
			{
				return;
			}
			var list = DataList;
			list.Clear();
			var dataNodes = node.Children;
			for (int i = 0, childrenCount = dataNodes.Count; i < childrenCount; i++)
			{
				var childNode = dataNodes[i];
				if (!childNode.TagName.EqualsFast(nameof(FundsGraphData)))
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
			RefreshGraph(true);
		}

		/// <summary>
		/// Every attribute is read as an int, matching the plain ToString output of Write.
		/// </summary>
		private static FundsGraphData LoadData(SimpleXmlNode dataNode)
		{
			var year = dataNode.GetAttributeAsInt(YEAR);
			var funds = dataNode.GetAttributeAsInt(FUNDS);
			var income = dataNode.GetAttributeAsInt(INCOME);
			var expenses = dataNode.GetAttributeAsInt(EXPENSES);
			return new FundsGraphData(year, funds, income, expenses);
		}

		#endregion End CultureInfo.InvariantCulture
	}
}
