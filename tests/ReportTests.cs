/*
 * Drives the game through signals and console commands, passes whole school years by dispatching
 * one day transition per game day, and then checks the points, axis bounds, labels and tooltips of
 * the yearly graph handlers. The Points, Percentages, Labels, Graph and Series helpers reach each
 * handler's graph and series fields by name and copy their values into arrays, so assertions
 * compare plain values. Save writes a component's element under an AcademiaSave root, and Load
 * finds that element again by the same key, so a Load must use the key its Save used. Several
 * tests also show that figures arriving after a year's end are not plotted for that year.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Common;
using Common.Xml;
using RTC.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The yearly graphs of funds, exam results, passing rate, population and rank, the
    /// year's finances that feed the funds graph, and the timeline that keeps the graphs with the
    /// save.
    /// </summary>
    public class ReportTests : World
    {
        /// <summary>
        /// Read once for the whole class; PassYear dispatches exactly this many transitions, so
        /// each call crosses one year's end.
        /// </summary>
        private static readonly int DAYS_PER_YEAR = new IntGameVariable("DaysPerYear").Value;

        /// <summary>
        /// Passes the splash, starts the school year, then lets the engine run so the start is
        /// handled before a test changes anything.
        /// </summary>
        private static void StartSchoolYear()
        {
            PassSplash();
            GameSignals.START_SCHOOL_YEAR.Dispatch();
            Engine.RunFor(5f);
        }

        private static void PassYear()
        {
            for (int day = 0; day < DAYS_PER_YEAR; day++)
            {
                // Each dispatched day is followed by five seconds of engine time, so that day's
                // handling runs before the next day is sent.
                GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
                Engine.RunFor(5f);
            }
        }

        private static Vector2[] Points(Component handler, string seriesName)
        {
            var values = Series(handler, seriesName).pointValues;
            // Copies the series' points in index order into a new array, so an assertion compares
            // the values at this moment.
            return Enumerable.Range(0, values.Count).Select(i => values[i]).ToArray();
        }

        private static double[] Percentages(Component handler, string seriesName)
        {
            // Rounds each y to two decimals: one of three students is 33.333…, which becomes 33.33
            // and can be compared exactly.
            return Points(handler, seriesName).Select(p => Math.Round(p.y, 2)).ToArray();
        }

        private static string[] Labels(WMG_Axis axis)
        {
            return Enumerable.Range(0, axis.axisLabels.Count).Select(i => axis.axisLabels[i]).ToArray();
        }

        private static WMG_Axis_Graph Graph(Component handler) => Get<WMG_Axis_Graph>(handler, "graph");

        private static WMG_Series Series(Component handler, string seriesName)
        {
            // Single throws unless exactly one entry has the name, so a misspelled series name
            // fails the test instead of reading another series.
            return Get<SeriesEntry[]>(handler, "seriesEntries").Single(e => e.Name == seriesName).Series;
        }

        /// <summary>The manager's element of a save, written as the persistence manager writes it.</summary>
        private static string Save(AcademiaComponent manager, string key)
        {
            // The using block disposes the writer before ToString, which flushes everything
            // written into the StringWriter.
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("AcademiaSave");
                // The key element sits directly under the root, which is where Load looks for it.
                writer.WriteStartElement(key);
                manager.Serialize(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        private static void Load(AcademiaComponent manager, string key, string xml)
        {
            // Finds the first child element named key in the parsed text and hands that node to
            // the manager.
            manager.Deserialize(SimpleXmlReader.Read(xml).FindFirstNodeInChildren(key));
        }

        [Fact]
        public void FundsGraphPlotsEachYearsFundsIncomeAndExpensesAtItsEnd()
        {
            StartSchoolYear();
            // Recorded before any funds change, so both years' computed finances are captured.
            var years = Record(GameSignals.ANNUAL_FINANCE_COMPUTED);
            RTConsole.Instance.Execute("AddFunds 500");
            // A loan of 10,000 is income; its daily payments are expenses.
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            GameSignals.APPLY_LOAN.Dispatch();
            PassYear();
            PassYear();

            Assert.Equal(2, years.Count);
            // The first year's income is the 500 added plus the 10,000 loan; the second year has
            // none.
            Assert.Equal((10500, 0), (years[0].income, years[1].income));
            Assert.True(years[1].expenses > 0);
            // Each year ends with the funds of the year before, plus its income, minus its expenses.
            Assert.Equal(Host.GameScene.STARTING_FUNDS + 10500 - years[0].expenses, years[0].funds);
            Assert.Equal(years[0].funds - years[1].expenses, years[1].funds);

            var funds = Find<FundsGraphHandler>();
            // Every series starts with a point (0, 0) for year zero, followed by one point per
            // finished year.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, years[0].funds), new Vector2(2, years[1].funds) }, Points(funds, "Funds"));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 10500), new Vector2(2, 0) }, Points(funds, "Income"));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, years[0].expenses), new Vector2(2, years[1].expenses) }, Points(funds, "Expenses"));
            // The y axis reaches the highest point plus a tenth, rounded to a thousand.
            Assert.Equal(52950, years[0].funds);
            // The highest point is 52,950; a tenth more is 58,245, and the axis ends at 59,000, so
            // the rounding goes up to the next thousand.
            Assert.Equal(59000, Graph(funds).yAxis.AxisMaxValue);
            // The second label is one tenth of 59,000, written with a thousands separator.
            Assert.Equal("5,900", Labels(Graph(funds).yAxis)[1]);
            // The tooltip reads "series Year n: value", with the value's thousands separator.
            Assert.Equal("Funds Year 1: 52,950", Graph(funds).PointerEnter(Series(funds, "Funds"), 1));
        }

        [Fact]
        public void TheRunningYearsFinancesAreKeptWithTheSave()
        {
            StartSchoolYear();
            var finance = Find<AnnualFinanceManager>();
            var years = Record(GameSignals.ANNUAL_FINANCE_COMPUTED);
            RTConsole.Instance.Execute("AddFunds 700");
            // The save is taken after 700 has been added and before the next 300.
            string save = Save(finance, "AnnualFinanceManager");
            RTConsole.Instance.Execute("AddFunds 300");

            Load(finance, "AnnualFinanceManager", save);
            PassYear();
            // Loading restores the running year's income to 700, so the year's end reports 700
            // rather than 1,000, and only one year is recorded.
            Assert.Equal(700, years.Single().income);
        }

        [Fact]
        public void OwnersYearEndFiguresArePlottedOncePerYear()
        {
            StartSchoolYear();
            // A year level followed by a student count, here three students at level 1.
            RTConsole.Instance.Execute("AddStudents 1 3");
            PassYear();
            // Sent after the year's end has already plotted its figures, so these values do not
            // show in the graphs below.
            GameSignals.ANNUAL_POPULATION_COMPUTED.Dispatch(new AnnualPopulationParameters(120, 8, 4));
            GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED.Dispatch(new SchoolAndRivalRanksParameter(37, 27));
            GameSignals.AGGREGATE_EXAM_RESULTS_COMPUTED.Dispatch(new AggregateExamResults(72, 80, 65, 90, 55, 88));

            // Only the first figures of a year are kept: those of the year's end, its students.
            var population = Find<PopulationGraphHandler>();
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 3) }, Points(population, "Students"));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0) }, Points(population, "Staff"));
            // With three students the y axis ends at 10.
            Assert.Equal(10, Graph(population).yAxis.AxisMaxValue);

            // Ranks plot upside down, a better rank higher; the tooltip reads the rank back. The
            // year's ranks and exam results are the evaluation's, at the year's end: a school
            // without students ranks 25th, its rival 41st, and scores nothing.
            var rank = Find<RankGraphHandler>();
            // Rank 25 plots at 976 and rank 41 at 960, that is 1001 minus the rank; the year-zero
            // point is 1.
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 976) }, Points(rank, "Player"));
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 960) }, Points(rank, "Rival"));
            Assert.Equal(1000, Graph(rank).yAxis.AxisMaxValue);
            Assert.Equal("Your School Year 1: 25", Graph(rank).PointerEnter(Series(rank, "Player"), 1));

            var exams = Find<ExamResultsGraphHandler>();
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0) }, Points(exams, "Math"));
            // The series named "PE" has the tooltip name "Physical Education".
            Assert.Equal("Physical Education Year 1: 0", Graph(exams).PointerEnter(Series(exams, "PE"), 1));
        }

        [Fact]
        public void TimelineKeepsEveryGraphWithTheSave()
        {
            StartSchoolYear();
            RTConsole.Instance.Execute("AddFunds 500");
            PassYear();
            // Like the population above, these come after the year's end and are not plotted.
            GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED.Dispatch(new SchoolAndRivalRanksParameter(37, 27));
            GameSignals.AGGREGATE_EXAM_RESULTS_COMPUTED.Dispatch(new AggregateExamResults(72.25f, 80, 65, 90, 55, 88));
            var timeline = Find<TimelineHandler>();
            var funds = Find<FundsGraphHandler>();
            var rank = Find<RankGraphHandler>();
            var exams = Find<ExamResultsGraphHandler>();
            // Saved while the graphs hold year zero and the first year's end.
            string save = Save(timeline, "TimelineHandler");

            // A load clears the game first; figures that come in before the load are replaced.
            GameSignals.CLEAR_ALL.Dispatch();
            // Arrives between the clear and the load, and is overwritten by the loaded years.
            GameSignals.ANNUAL_POPULATION_COMPUTED.Dispatch(new AnnualPopulationParameters(120, 8, 4));

            Load(timeline, "TimelineHandler", save);
            // The funds at the first year's end, with 500 added and no loan.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 50500) }, Points(funds, "Funds"));
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 976) }, Points(rank, "Player"));
            // The Language series keeps the evaluation's 0, not the 72.25 sent after the year's
            // end.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0) }, Points(exams, "Language"));
            // The loaded years replace those of the game: the population graph had the year's end's
            // figures (no students) when it was saved.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0) }, Points(Find<PopulationGraphHandler>(), "Students"));
        }

        [Fact]
        public void PassingRatesArePercentagesOfTheStudentsFromAnOlderSave()
        {
            StartSchoolYear();
            var passingRate = Find<PassingRateGraphHandler>();
            var population = Find<PopulationGraphHandler>();
            var rank = Find<RankGraphHandler>();
            GameSignals.CLEAR_ALL.Dispatch();
            // Twenty-five population years, 0 to 24, with ten students per year number.
            string populationYears = string.Concat(Enumerable.Range(0, 25).Select(year => $"<PopulationGraphData Year=\"{year}\" Students=\"{year * 10}\" Teachers=\"1\" Staff=\"1\" />"));
            string save = "<AcademiaSave><TimelineHandler>"
                + "<PassingRateGraphHandler>"
                + "<PassingRateGraphData Year=\"0\" StudentCount=\"0\" PassedCount=\"0\" FailedCount=\"0\" DropoutCount=\"0\" />"
                + "<PassingRateGraphData Year=\"1\" StudentCount=\"3\" PassedCount=\"1\" FailedCount=\"1\" DropoutCount=\"1\" />"
                + "<PassingRateGraphData Year=\"2\" StudentCount=\"200\" PassedCount=\"150\" FailedCount=\"30\" DropoutCount=\"20\" />"
                + "<PassingRateGraphData Year=\"2\" StudentCount=\"10\" PassedCount=\"10\" FailedCount=\"0\" DropoutCount=\"0\" />"
                + "<PassingRateGraphData Year=\"3\" StudentCount=\"100\" PassedCount=\"120\" FailedCount=\"0\" DropoutCount=\"0\" />"
                + "</PassingRateGraphHandler>"
                + "<AttendanceGraphHandler><AttendanceGraphData Year=\"1\" /></AttendanceGraphHandler>"
                + "<PopulationGraphHandler>" + populationYears + "</PopulationGraphHandler>"
                + "<RankGraphHandler><Note /></RankGraphHandler>"
                + "</TimelineHandler></AcademiaSave>";

            Load(Find<TimelineHandler>(), "TimelineHandler", save);
            // No students plots 0%, a later entry for a year is dropped and a rate stops at 100%.
            Assert.Equal(new[] { 0, 33.33, 75, 100 }, Percentages(passingRate, "Passed"));
            Assert.Equal(new[] { 0, 33.33, 15, 0 }, Percentages(passingRate, "Failed"));
            Assert.Equal(new[] { 0, 33.33, 10, 0 }, Percentages(passingRate, "Dropout"));
            Assert.Equal("Passed Year 1: 33.33%", Graph(passingRate).PointerEnter(Series(passingRate, "Passed"), 1));
            // The graph keeps the latest 21 years.
            var students = Points(population, "Students");
            Assert.Equal(21, students.Length);
            // Of years 0 to 24, the latest 21 run from (4, 40) to (24, 240).
            Assert.Equal((new Vector2(4, 40), new Vector2(24, 240)), (students.First(), students.Last()));
            // A graph whose saved element holds no year starts again from year zero.
            Assert.Equal(new[] { new Vector2(0, 1) }, Points(rank, "Player"));
        }
        [Fact]
        public void AfterTwentyYearsTheXAxisShowsTheLatestTwentyOneYears()
        {
            StartSchoolYear();
            // A game day a frame; each year's end plots the year's population.
            Time.fixedStep = 24 * 60;
            var population = Find<PopulationGraphHandler>();
            var graph = Graph(population);
            // The loop stops once year 22 begins, that is after the 21st year's end has been
            // plotted.
            while (GameQueries.GET_YEAR.Execute() < 22)
            {
                Engine.Frame();
                if (GameQueries.GET_YEAR.Execute() == 21)
                {
                    // Throughout year 21 the x axis still starts at 0 and ends at MAX_X_AXIS.
                    Assert.Equal((0, TimelineHandler.MAX_X_AXIS), (graph.xAxis.AxisMinValue, graph.xAxis.AxisMaxValue));
                }
            }
            // Restores the default step so later tests run at normal speed.
            Time.fixedStep = Host.Program.STEP;

            Assert.Equal(new Vector2(21, 0), Points(population, "Students").Last());
            // After 22 points (years 0 to 21) the axis shifts to show years 1 to 21, and the
            // labels follow it.
            Assert.Equal((1, 21), (graph.xAxis.AxisMinValue, graph.xAxis.AxisMaxValue));
            Assert.Equal(Enumerable.Range(1, 21).Select(year => year.ToString()), Labels(graph.xAxis));
        }

        [Fact]
        public void TheYearsEndPlotsTheStudentsAndTheTeachers()
        {
            StartSchoolYear();
            // Hires a teacher through the hiring mode and a click, then adds two students at level
            // 1.
            foreach (string line in new[] { "mode OpenHireTeacher", "pointer click HireSelectedTeacher", "AddStudents 1 2" })
            {
                Host.Program.Execute(line);
            }
            // Confirms the hire took place before the year is passed.
            Assert.Equal(1, GameQueries.GET_REMOVABLE_TEACHER_COUNT.Execute());
            PassYear();
            var population = Find<PopulationGraphHandler>();
            Assert.Equal(new Vector2(1, 2), Points(population, "Students").Last());
            Assert.Equal(new Vector2(1, 1), Points(population, "Teachers").Last());
        }
    }
}
