/*
 * Base class for a year-by-year line graph. It holds the data entries in a list capped at
 * MAX_X_AXIS_TICKS, maps the inspector's SeriesEntry objects by name, and redraws the WMG graph
 * from them. RefreshGraph clears every series, has the subclass refill them in ResetValueLists,
 * moves the X axis window and can optionally rescale the Y axis. Awake seeds a year-zero entry,
 * and CLEAR_ALL resets the data to that single entry.
 */
using System.Collections.Generic;
using Common;
using Common.Signal;
using MEC;
using UnityEngine;

namespace Game
{
	public abstract class GraphHandler<T> : SignalHandlerAcademiaComponent where T : IGraphData
	{
		[SerializeField]
		private WMG_Axis_Graph graph;

		[SerializeField]
		private SeriesEntry[] seriesEntries;

		private readonly CappedRecentList<T> dataList = new CappedRecentList<T>(MAX_X_AXIS_TICKS);
		private readonly Dictionary<string, SeriesEntry> seriesMap = new Dictionary<string, SeriesEntry>(3);
		private readonly string[] xAxisLabels = new string[MAX_X_AXIS_TICKS];
		private readonly string[] yAxisLabels = new string[Y_AXIS_TICKS];

		private const int MAX_X_AXIS_TICKS = 21;
		private const int Y_AXIS_TICKS = 11;
		private const int DEFAULT_Y_ROUND = 1000;

		protected abstract T GenerateYearZeroData();

		protected abstract string GenerateTooltipText(WMG_Series series, WMG_Node node);
		protected abstract void ResetValueLists();

		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(graph);
			Assertion.Assert(seriesEntries.Length > 0);
			graph.resizeEnabled = false;
			dataList.Add(GenerateYearZeroData());
			PopulateMap();
			AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
		}

		/// <summary>
		/// Restores the single year-zero entry but does not redraw, so the old points stay visible
		/// until the next RefreshGraph.
		/// </summary>
		private void OnClearAll(ISignalParameters parameters)
		{
			dataList.Clear();
			AddData(GenerateYearZeroData());
		}

		/// <summary>
		/// If two entries share a name, the later one replaces the earlier one.
		/// </summary>
		private void PopulateMap()
		{
			for (var i = 0; i < seriesEntries.Length; i++)
			{
				var seriesEntry = seriesEntries[i];
				seriesMap[seriesEntry.Name] = seriesEntry;
			}
		}

		private void Start()
		{
			Timing.RunCoroutine(SetCustomTooltipLabeler());
		}

		/// <summary>
		/// Waits one yield before reading graph.theTooltip, so the labeler is assigned after this
		/// Start rather than during it.
		/// </summary>
		private IEnumerator<float> SetCustomTooltipLabeler()
		{
			yield return 0;
			graph.theTooltip.tooltipLabeler = GenerateTooltipText;
		}

		protected WMG_Axis_Graph Graph => graph;

		protected CappedRecentList<T> DataList => dataList;

		protected void RefreshGraph(bool updateYAxis, int yRoundOff = DEFAULT_Y_ROUND)
		{
			for (var i = 0; i < seriesEntries.Length; i++)
			{
				seriesEntries[i].Clear();
			}

			ResetValueLists();

			for (var i = 0; i < seriesEntries.Length; i++)
			{
				seriesEntries[i].Update();
			}

			UpdateXAxis();

			if (updateYAxis)
			{
				UpdateYAxis(yRoundOff);
			}

			graph.Refresh();
		}

		/// <summary>
		/// Until year 21 the axis keeps its configured range. After that it shows the latest 21
		/// years; for example, year 25 gives a window of 5 to 25 with labels "5" through "25".
		/// </summary>
		private void UpdateXAxis()
		{
			var year = ResolveCurrentYear();
			if (year <= MAX_X_AXIS_TICKS - 1)
			{
				return;
			}
			var firstTickYear = Mathf.Max(0, year - MAX_X_AXIS_TICKS + 1);
			graph.xAxis.AxisMinValue = firstTickYear;
			graph.xAxis.AxisMaxValue = year;
			for (var i = 0; i < xAxisLabels.Length; i++)
			{
				xAxisLabels[i] = (firstTickYear + i).ToString();
			}
			graph.xAxis.axisLabels.SetList(xAxisLabels);
		}

		/// <summary>
		/// Pads the highest value by 10%, adds half a step and rounds to a multiple of yRoundOff,
		/// then labels 11 ticks from 0. With 1000 and a padded maximum of 11,300, the sum 11,800
		/// rounds to 12,000, and the ticks step by 1,200. If every value is at or below zero, the
		/// maximum is 1,000.
		/// </summary>
		private void UpdateYAxis(int yRoundOff)
		{
			var maxYear = Mathf.CeilToInt(GetHighestYValue() * 1.1f);
			const int TICK_SKIP_RATIO = 10;
			var rounder = yRoundOff / 2;
			var maxTick = RoundToNearest(maxYear + rounder, yRoundOff);
			graph.yAxis.AxisMaxValue = maxTick;
			var skip = maxTick / TICK_SKIP_RATIO;
			for (var i = 0; i < Y_AXIS_TICKS; i++)
			{
				yAxisLabels[i] = TextUtils.AsCommaSeparated(i * skip);
			}
			graph.yAxis.axisLabels.SetList(yAxisLabels);
		}

		private static int RoundToNearest(int value, int round)
		{
			var rounder = round / 2;
			var isFloor = value % round < rounder;
			var result = isFloor ? value - value % round : value + round - value % round;
			return result;
		}

		private float GetHighestYValue()
		{
			var result = float.MinValue;
			for (var i = 0; i < seriesEntries.Length; i++)
			{
				var value = seriesEntries[i].HighestYValue;
				if (value > result)
				{
					result = value;
				}
			}

			return Mathf.Max(result, 0);
		}

		/// <summary>
		/// Returns one less than the GET_YEAR result, so a query result of 1 is stored as year 0.
		/// </summary>
		protected static int ResolveCurrentYear()
		{
			return ((Query<object, int>) GameQueries.GET_YEAR).Execute() - 1;
		}

		protected SeriesEntry GetSeries(string name)
		{
			var series = seriesMap.Find(name);
			Assertion.AssertNotNull(series);
			return series;
		}

		/// <summary>
		/// Keeps the first entry for a year and silently discards later data for the same year.
		/// </summary>
		protected void AddData(T data)
		{
			if (ContainsData(data.Year))
			{
				return;
			}
			dataList.Add(data);
		}

		protected bool ContainsData(int year)
		{
			for (var i = 0; i < dataList.Count; i++)
			{
				if (dataList[i].Year == year)
				{
					return true;
				}
			}
			return false;
		}
	}
}
