using Game;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The reports' part of the scene: the owner of the year's finances and the timeline, whose
    /// five yearly graphs (funds, exam results, passing rate, population and rank) are saved with
    /// the game.
    /// </summary>
    public static class ReportsScene
    {
        private const int MAX_PERCENTAGE = 100;
        private const int MAX_RANK = 1000;

        public static GameObject Load()
        {
            var root = Scene.Create("Reports");
            var finance = Scene.Create("AnnualFinanceManager", root.transform);
            Scene.Add<AnnualFinanceManager>(finance);
            Scene.Add<AnnualPopulationManager>(finance);

            var timeline = Scene.Create("TimelineHandler", root.transform);
            Scene.Add<TimelineHandler>(timeline,
                "fundsGraph", Graph<FundsGraphHandler>(timeline, "FundsGraph", 0, "Funds", "Income", "Expenses"),
                "examResultsGraph", Graph<ExamResultsGraphHandler>(timeline, "ExamResultsGraph", MAX_PERCENTAGE,
                    Subject.LANGUAGE.textId, Subject.MATH.textId, Subject.SCIENCE.textId, Subject.ART.textId, Subject.HISTORY.textId, Subject.PE.textId),
                "passingRateGraph", Graph<PassingRateGraphHandler>(timeline, "PassingRateGraph", MAX_PERCENTAGE, "Passed", "Failed", "Dropout"),
                "populationGraph", Graph<PopulationGraphHandler>(timeline, "PopulationGraph", 0, "Students", "Teachers", "Staff"),
                "rankGraph", Graph<RankGraphHandler>(timeline, "RankGraph", MAX_RANK, "Player", "Rival"));
            finance.SetActive(true);
            timeline.SetActive(true);
            return root;
        }

        /// <summary>
        /// A graph of years 0 to 20 with one series per name, and its handler. The funds and
        /// population graphs scale their y range to their data; the others keep the scene's.
        /// </summary>
        private static T Graph<T>(GameObject timeline, string name, int yMax, params string[] seriesNames) where T : Component
        {
            var go = Scene.Create(name, timeline.transform);
            var graph = go.AddComponent<WMG_Axis_Graph>();
            Engine.SetField(graph, "tooltipNumberDecimals", 2);
            Engine.SetField(graph.xAxis, "_AxisMaxValue", (float)TimelineHandler.MAX_X_AXIS);
            Engine.SetField(graph.yAxis, "_AxisMaxValue", (float)yMax);

            var entries = new SeriesEntry[seriesNames.Length];
            for (int i = 0; i < seriesNames.Length; i++)
            {
                var seriesObject = Scene.Create(seriesNames[i], go.transform);
                var series = Scene.Add<WMG_Series>(seriesObject, "seriesName", seriesNames[i], "theGraph", graph);
                seriesObject.SetActive(true);
                entries[i] = new SeriesEntry();
                Engine.SetField(entries[i], "series", series);
            }

            var handler = Scene.Add<T>(go, "graph", graph, "seriesEntries", entries);
            go.SetActive(true);
            return handler;
        }
    }
}
