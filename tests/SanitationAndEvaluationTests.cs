/*
 * Builds objects, zones, dirt, classrooms and students through signals and console lines, then
 * checks the text and values of the sanitation report, the pointer debug label, the recycling zone
 * panel, the classrooms report and the evaluation report card. It also checks the school ranking
 * and grade ranges, the dirt rules, and the saving and loading of dirt, container content,
 * evaluation, ranking and graduates. Dispatch sends a signal with named parameters given as name
 * and value pairs, and Execute runs console lines one after another. The Save helper serializes
 * one component under a wrapper element and returns the parsed node that the component's
 * Deserialize reads back. UI values are read through Get by the name of the panel's field.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The sanitation report, the pointer's debug display, the recycling zone's panel,
    /// the classrooms report and the evaluation report card.
    /// </summary>
    public class SanitationAndEvaluationTests : World
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts after one engine frame
        /// has run.
        /// </summary>
        public SanitationAndEvaluationTests()
        {
            Engine.Frame();
        }

        private static void Dispatch(Signal signal, params object[] parameters)
        {
            // Clears names left over from an earlier dispatch of the same shared signal before
            // adding the new ones.
            signal.ClearParameters();
            // Parameters alternate name, value; an odd count makes the last name read past the end
            // and throw, and a name that is not a string fails the cast.
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        private static ObjectData AddObject(string item, int x, int y)
        {
            Dispatch(GameSignals.ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(x, y));
            // Reads the object back from its minimum tile on the item's own tile layer, so the
            // object must cover that tile.
            return TileUtils.ResolveTile(x, y).GetItem(TileUtils.ResolveStaticData(item).TileLayer).ObjectData;
        }

        private static void AddDirt(int x, int y, Maybe<int> level, Maybe<int> amount, bool overwrite = false)
        {
            GameSignals.ADD_DIRT.Dispatch(new AddDirtParameters(new IntVector2(x, y), level, amount, overwrite));
        }

        private static int DirtAt(int x, int y) => TileUtils.ResolveTile(x, y).GetItem("Dirt").ObjectData.GetComponent<DirtData>().DirtValue;

        private static string Label(Component panel, string field) => Get<Text>(panel, field).text;

        private static string[] Rows<T>() where T : Component
        {
            // Only rows active in the hierarchy count, and the names are sorted, so the result
            // does not depend on the order in which rows were created.
            return Engine.FindObjectsOfType<T>().Where(row => row.gameObject.activeInHierarchy)
                .Select(row => Get<Text>(row, "objectName").text).OrderBy(text => text).ToArray();
        }

        [Fact]
        public void SanitationReportCountsTheWasteAndListsTheTrashContainersWithTheirFreeSpace()
        {
            // An amount of dirt on one tile and a dirt level on the next; both tiles count in the
            // dirt total of 2.
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(100));
            AddDirt(6, 5, new Maybe<int>(2), Maybe<int>.Nothing);
            AddObject("Litter", 7, 5);
            AddObject("TrashBag", 8, 5);
            ObjectData can = AddObject("TrashCan", 20, 20);
            AddObject("TrashCan", 22, 20);
            AddObject("TrashDumpster", 10, 6);
            // Gives the first can some content so that its free-space bar is below full.
            can.GetComponent<TrashCan>().Content = 5;

            GameSignals.OPEN_SANITATION_REPORT.Dispatch();
            var display = Find<DirtDisplay>();
            Assert.Equal(new[] { "2", "0", "0", "1", "1", "0", "0", "0" },
                new[] { "dirtCount", "peeCount", "fecesCount", "litterCount", "trashBagCount", "cigaretteButtCount", "foodWasteCount", "unpavedGroundCount" }.Select(field => Label(display, field)));
            Assert.Equal(new[] { "(20, 20)", "(22, 20)" }, Rows<TrashCanItem>());
            Assert.Equal(new[] { "(10, 6)" }, Rows<TrashDumpsterItem>());
            TrashCanItem row = Engine.FindObjectsOfType<TrashCanItem>().First(item => Get<Text>(item, "objectName").text == "(20, 20)");
            // With content 5 the can's bar reads 0.75, the fraction of free space left.
            Assert.Equal(0.75f, Get<ColoredValueBar>(row, "progressBar").Value);

            // Refreshed every three seconds while open.
            AddDirt(9, 9, Maybe<int>.Nothing, new Maybe<int>(1));
            // One second after the new dirt the report still shows 2; after three and a half
            // seconds the next refresh shows 3.
            Engine.RunFor(1f);
            Assert.Equal("2", Label(display, "dirtCount"));
            Engine.RunFor(2.5f);
            Assert.Equal("3", Label(display, "dirtCount"));

            // Removing the can drops its row from the report at once.
            Dispatch(GameSignals.REMOVE_OBJECT, "ObjectData", can);
            Assert.Equal(new[] { "(22, 20)" }, Rows<TrashCanItem>());

            // The row's focus button moves the camera over the can and closes the reports.
            Engine.FindObjectsOfType<TrashCanItem>().First(item => item.gameObject.activeInHierarchy).FocusObject();
            Vector3 center = TileUtils.ResolveTileGrid().WorldGrid.GetTileCenterWorldPosition(22, 20);
            Vector3 camera = Find<WorldCamera>().transform.position;
            // Only x and y are compared, since the camera's depth is not the tile's.
            Assert.Equal((center.x, center.y), (camera.x, camera.y));
            Assert.False(Get<GameObject>(display, "mainPanel").activeSelf);
        }

        [Fact]
        public void PointerDebugDisplayShowsTheTileUnderThePointerAndItsDirt()
        {
            NewGame();
            AddDirt(12, 14, Maybe<int>.Nothing, new Maybe<int>(40));
            Host.Program.MoveMouse(12, 14);
            Engine.Frame();
            var display = Find<PointerDebugDisplay>();
            // The label reads the pointer's tile and that tile's dirt amount, with the closing
            // parenthesis as it appears.
            Assert.Equal("(12, 14); Dirt: 40)", Get<Text>(display, "label").text);
            Host.Program.MoveMouse(13, 14);
            Engine.Frame();
            // A tile with no dirt shows 0.
            Assert.Equal("(13, 14); Dirt: 0)", Get<Text>(display, "label").text);
        }

        [Fact]
        public void RecyclingZoneDetailsShowBinsBagsAndTheirValueAndRename()
        {
            // A 3 × 3 recycling zone from (40, 40) to (42, 42) that holds one bin and two bags.
            Dispatch(GameSignals.CREATE_ZONE, "ZoneType", "RecyclingZone", "MinTilePosition", new IntVector2(40, 40), "MaxTilePosition", new IntVector2(42, 42));
            AddObject("RecyclingBin", 40, 40);
            AddObject("RecyclablesBag", 41, 41);
            AddObject("RecyclablesBag", 42, 42);
            Zone zone = TileUtils.ResolveTile(40, 40).Zone;
            Dispatch(GameSignals.OPEN_RECYCLING_ZONE_DETAILS, "Zone", zone);
            var panel = Find<RecyclingZoneDetailsHandler>();
            // Counts of bins and bags and the bags' value, shown with a dollar sign.
            Assert.Equal(("1", "2", "$50"), (Label(panel, "recyclingBinsCount"), Label(panel, "recyclablesBagsCount"), Label(panel, "recyclablesValue")));
            // Setting the panel's name renames the zone itself.
            panel.ZoneName = "Bins";
            Assert.Equal("Bins", zone.Name);
        }

        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        private static Classroom BuildClassroom(int x, int y, int chairs)
        {
            // The zone spans six tiles on each side, from (x, y) to (x + 5, y + 5).
            Execute($"zone ClassroomZone {x} {y} {x + 5} {y + 5}");
            for (int i = 0; i < chairs; i++)
            {
                // Chairs go along the zone's first row, one per tile from x, so the chair count
                // sets the seats.
                Execute($"object StudentChair {x + i} {y}");
            }
            Execute($"object OfficeTable {x} {y + 3}", $"object Chalkboard {x} {y + 5}");
            // Finds the classroom through the zone at its first tile.
            return ClassroomManager.GetClassroomWithZoneId(TileUtils.ResolveTile(x, y).Zone.Id);
        }

        /// <summary>Each shown row as "name size seats math", top to bottom.</summary>
        private static string[] ClassroomRows()
        {
            var grid = Get<RectTransform>(Find<ClassroomsReportHandler>(), "gridContentRoot");
            // Children are read in sibling order, which is the order on screen; children without a
            // row component or inactive are skipped.
            return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<ClassroomReportGridRow>())
                .Where(row => row != null && row.gameObject.activeSelf)
                .Select(row => $"{Get<InputField>(row, "classNameField").text} {Get<Text>(row, "classSizeLabel").text} {Get<Text>(row, "seatsLabel").text} {row.GetModifiedAbility("Math")}").ToArray();
        }

        [Fact]
        public void ClassroomsReportSortsItsRowsKeepsThemCurrentAndAveragesThemInItsFooter()
        {
            NewGame();
            Classroom big = BuildClassroom(150, 8, 3);
            Classroom small = BuildClassroom(150, 20, 1);
            // Hires one teacher and gives it the Math department, so the Math column has a value
            // while Art has none.
            Execute("mode OpenHireTeacher", "pointer click HireSelectedTeacher");
            Teacher teacher = Find<Teacher>();
            teacher.AssignedDepartment = "Math";
            // Four students but only four seats in total, so the class sizes come out as 3 and 1;
            // the short wait lets the schedule update before the report opens.
            Execute("AddStudents 1 4", "signal UPDATE_SCHEDULE", "wait 0.1", "signal OPEN_CLASSROOM_REPORT");

            var report = Find<ClassroomsReportHandler>();
            // A row's Math value is the teacher's ability with bonus plus the classroom's teaching
            // bonus.
            int ability = teacher.Abilities.GetAbility("Math").PointWithBonus;
            Assert.Equal(new[] { $"{big.Name} 3 3 {ability + big.TeachingBonus}", $"{small.Name} 1 1 {ability + small.TeachingBonus}" }, ClassroomRows());
            // The averages of (3 + 1) / 2 class size and (3 + 1) / 2 seats are both 2.
            Assert.Equal(("2", "2"), (Label(report, "averageClassSizeLabel"), Label(report, "averageSeatsLabel")));
            // The footer's Math value is the mean of both rows' values, rounded to the nearest
            // whole number.
            Assert.Equal(Mathf.RoundToInt((2 * ability + big.TeachingBonus + small.TeachingBonus) / 2f), Get<ClassroomReportTeacherAbilityDisplay>(report, "averageMathLabel").ModifiedValue);
            Assert.False(Get<ClassroomReportTeacherAbilityDisplay>(report, "averageArtLabel").HasTeacher);

            // The class size's column sorts ascending, and a second click turns it over.
            report.Sort(2);
            Assert.StartsWith(small.Name, ClassroomRows()[0]);
            report.Sort(2);
            Assert.StartsWith(big.Name, ClassroomRows()[0]);

            // The row's detention toggle counts in the footer; a removed classroom's row goes.
            Engine.FindObjectsOfType<ClassroomReportGridRow>().First(row => row.Classroom.IsSome).ToggleDetention = true;
            Assert.Equal("1", Label(report, "totalDetentionLabel"));
            GameSignals.REMOVE_ZONE.Dispatch(new ZoneDetailsParameter(big.ZoneId, ZoneType.CLASS.Id));
            Assert.Single(ClassroomRows());
            // With the big room gone, the remaining average of seats is that room's single seat.
            Assert.Equal("1", Label(report, "averageSeatsLabel"));
        }

        private static string CardLabel(string name) => Get<Text>(Find<GameplayEvaluationReportCard>(), name).text;

        [Fact]
        public void ReportCardShowsTheYearEndGradesRanksResultsAndSubjects()
        {
            PassSplash();
            BuildClassroom(150, 8, 2);
            Execute("AddStudents 1 2", "signal OPEN_GAMEPLAY_EVALUATION_PANEL");
            // Before any year ends the card shows no final grade, rank 50 of 50 in colour, a rival
            // at 40 and the Bronze League.
            Assert.Equal(("N/A", "<color=#FCB911FF>50</color>/50", "40", "Bronze League"),
                (CardLabel("finalGrade"), CardLabel("schoolRank"), CardLabel("rivalRank"), CardLabel("league")));

            // One student passes at the passing score exactly, the other fails; a dirty tile.
            Student[] students = Engine.FindObjectsOfType<Student>();
            foreach (Subject subject in Subject.ALL)
            {
                // 50 points in every subject is the passing score exactly; 10 points fails.
                students[0].SubjectLearning.AddPoints(subject.textId, 50);
                students[1].SubjectLearning.AddPoints(subject.textId, 10);
            }
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(1));
            // Recorded before the year starts, so the year's end ranking is captured once.
            var ranks = Record(GameSignals.SCHOOL_AND_RIVAL_RANKS_COMPUTED);
            Execute("signal START_SCHOOL_YEAR", "wait 4");
            // Each next day waits for the transition before it to end.
            for (int day = 0; day < 60 && GameQueries.GET_YEAR.Execute() == 1; day++)
            {
                Execute("signal TRANSITION_TO_NEXT_DAY", "wait 4");
            }
            // The year's end has run when year 2, day 1 is reached.
            Assert.Equal((2, 1), (GameQueries.GET_YEAR.Execute(), GameQueries.GET_DAY.Execute()));

            // Overall (50 cleanliness + 100 delinquency + 50 passing + 0 pedigree) / 4 = 50 points:
            // 24 schools have more, so the school ranks 25th (the silver league's last), 25 up.
            Execute("signal OPEN_GAMEPLAY_EVALUATION_PANEL_HIDE_CLOSE_BUTTON");
            Assert.Equal(new[] { "F", "F", "A", "F", "F" }, new[] { "passingRateGrade", "cleanlinessGrade", "delinquencyGrade", "graduatePedigreeGrade", "finalGrade" }.Select(CardLabel));
            // The rank change of +25 is the drop from 50 to 25 shown as a gain.
            Assert.Equal(("<color=#FCB911FF>25</color>/50", "+25", "41", "Silver League"),
                (CardLabel("schoolRank"), CardLabel("rankChange"), CardLabel("rivalRank"), CardLabel("league")));
            Assert.Equal((25, 41), (ranks.Single().PlayerRank, ranks.Single().RivalRank));
            var card = Find<GameplayEvaluationReportCard>();
            var freshmen = Get<YearLevelResultDisplay[]>(card, "yearLevelResultDisplays")[0];
            var total = Get<YearLevelResultDisplay>(card, "totalResultsDisplay");
            // First the freshmen's passed, failed and left counts, then the totals: one passed,
            // one failed, none left, in both.
            Assert.Equal(new[] { "1", "1", "0", "1", "1", "0" }, new[] { freshmen, total }
                .SelectMany(display => new[] { "passedLabel", "failedLabel", "leftLabel" }.Select(label => Get<Text>(display, label).text)));
            // Math shows 30%, the mean of the two students' 50 and 10 points; subject ids start at
            // 1, hence the minus one.
            Assert.Equal("30%", Get<Text>(Get<OverallStudentSubjectDisplay[]>(card, "subjectDisplays")[Subject.MATH.intId - 1], "valueLabel").text);
            // The variant signal opens the card with its close button hidden.
            Assert.False(Get<Button>(card, "closeButton").gameObject.activeSelf);

            // The evaluation and the ranking are saved and loaded with the game.
            var evaluation = Find<EvaluationPanelHandler>();
            SimpleXmlNode savedEvaluation = Save(evaluation);
            SimpleXmlNode savedRanking = Save(Find<SchoolRankHandler>());
            // Changes the ranking and the evaluation after saving, so the loaded values can be
            // told apart from the changed ones.
            Find<SchoolRankHandler>().UpdateRanks(0);
            evaluation.EvaluationData.SchoolRank = 50;
            evaluation.EvaluationData.GetYearLevelResultsData(0).PassCount = 0;
            evaluation.Deserialize(savedEvaluation);
            Find<SchoolRankHandler>().Deserialize(savedRanking);
            // Rank, card rank, freshman passes, Math result and the passing grade all return to
            // their saved values.
            Assert.Equal((25, 25, 1, 30, "F"), (GameQueries.GET_PLAYER_SCHOOL_RANK.Execute(), evaluation.EvaluationData.SchoolRank,
                evaluation.EvaluationData.GetYearLevelResultsData(0).PassCount, evaluation.EvaluationData.GetSubjectResult(Subject.MATH.intId),
                GameQueries.GET_PASSING_RATE_LETTER_GRADE.Execute()));
        }

        /// <summary>
        /// A tie keeps the player's school above the other; the leagues hold the ranks down to
        /// their lowest; a grade's letter starts at its lowest points.
        /// </summary>
        [Fact]
        public void RankingTiesLeaguesAndGradeRanges()
        {
            var ranking = Find<SchoolRankHandler>();
            // With 98 points the player ranks 1st and the first other school 2nd; with 97 that
            // school moves ahead and the player drops to 2nd.
            ranking.UpdateRanks(98);
            Assert.Equal((1, 2), (GameQueries.GET_PLAYER_SCHOOL_RANK.Execute(), ranking.OtherSchools[0].Rank));
            ranking.UpdateRanks(97);
            Assert.Equal((2, 1, 3), (GameQueries.GET_PLAYER_SCHOOL_RANK.Execute(), ranking.OtherSchools[0].Rank, ranking.OtherSchools[1].Rank));
            // Rank 10 is in league 0, rank 11 opens league 1 and rank 26 is in league 2.
            Assert.Equal((0, 1, 2), (ranking.GetLeagueIndex(10), ranking.GetLeagueIndex(11), ranking.GetLeagueIndex(26)));
            // A letter's lowest points: A from 90, D from 60 and F from 0.
            Assert.Equal((90, 60, 0), (GameQueries.GET_OVERALL_GRADE_MIN_RANGE.Execute("A"), GameQueries.GET_OVERALL_GRADE_MIN_RANGE.Execute("D"), GameQueries.GET_OVERALL_GRADE_MIN_RANGE.Execute("F")));
            // No students and no mess: clean and orderly, but no exams passed yet.
            Assert.Equal(("A", "A", "F"), (GameQueries.GET_CLEANLINESS_LETTER_GRADE.Execute(), GameQueries.GET_DELINQUENCY_LETTER_GRADE.Execute(), GameQueries.GET_PASSING_RATE_LETTER_GRADE.Execute()));
            Assert.Equal(50, GameQueries.GET_OVERALL_GRADE_POINTS.Execute());
        }

        /// <summary>
        /// A level raises the dirt to the level's value and never lowers it, an amount adds to it,
        /// overwrite replaces it; the dirt and the containers' content are saved and loaded.
        /// </summary>
        [Fact]
        public void DirtLevelsAmountsAndOverwriteAndSavedDirtAndContent()
        {
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(250));
            // A level of 1 does not lower 250; an added amount of 30 makes 280; the same level
            // with overwrite sets exactly 100.
            AddDirt(5, 5, new Maybe<int>(1), Maybe<int>.Nothing);
            Assert.Equal(250, DirtAt(5, 5));
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(30));
            Assert.Equal(280, DirtAt(5, 5));
            AddDirt(5, 5, new Maybe<int>(1), Maybe<int>.Nothing, true);
            Assert.Equal(100, DirtAt(5, 5));
            // A content of 4 gives a fullness ratio of 0.4 once loaded back.
            AddObject("TrashDumpster", 10, 6).GetComponent<TrashDumpster>().Content = 4;

            SimpleXmlNode dirt = Save(Find<DirtManager>());
            SimpleXmlNode dumpsters = Save(Find<TrashDumpsterManager>());
            SimpleXmlNode objects = Save(Find<ObjectsManager>());
            // Changes the dirt and the dumpster after saving, so the load has something to undo.
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(7), true);
            TileUtils.ResolveTile(10, 6).GetItem("Objects").ObjectData.GetComponent<TrashDumpster>().Content = 0;
            // Read back in the load's order: the dirt and the dumpsters before the objects, which are placed again.
            Find<DirtManager>().Deserialize(dirt);
            Find<TrashDumpsterManager>().Deserialize(dumpsters);
            // The objects are placed again between Load and Deserialize, as in a full load.
            Find<ObjectsManager>().Load();
            Find<ObjectsManager>().Deserialize(objects);
            Assert.Equal(100, DirtAt(5, 5));
            Assert.Equal(0.4f, TileUtils.ResolveTile(10, 6).GetItem("Objects").ObjectData.GetComponent<TrashDumpster>().GetFullnessRatio());
        }

        private static SimpleXmlNode Save(AcademiaComponent component)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                // Wraps the component's output in one element, so the parsed result has a single
                // top node.
                writer.WriteStartElement("Manager");
                component.Serialize(writer);
                writer.WriteEndElement();
            }
            // Returns the first child of the parsed text, the node handed to the component's
            // Deserialize.
            return SimpleXmlReader.Read(text.ToString()).Children[0];
        }

        [Fact]
        public void SeniorsWhoPassTheYearEndExamsGraduateAndTheirCountIsSaved()
        {
            PassSplash();
            NewGame();
            // Two seniors at year level 4 and one junior at level 3.
            Execute("AddStudents 4 2", "AddStudents 3 1");
            // One senior passes at the passing score, the other fails; the junior passes, but stays.
            Student[] students = Engine.FindObjectsOfType<Student>();
            Student[] seniors = students.Where(student => student.YearLevel == 4).ToArray();
            foreach (Subject subject in Subject.ALL)
            {
                seniors[0].SubjectLearning.AddPoints(subject.textId, 50);
                seniors[1].SubjectLearning.AddPoints(subject.textId, 10);
                // The junior has 60 points in every subject and passes, but only seniors graduate.
                students.Single(student => student.YearLevel == 3).SubjectLearning.AddPoints(subject.textId, 60);
            }
            Execute("signal START_SCHOOL_YEAR", "wait 4");
            for (int day = 0; day < 60 && GameQueries.GET_YEAR.Execute() == 1; day++)
            {
                Execute("signal TRANSITION_TO_NEXT_DAY", "wait 4");
            }
            // Only the senior with 50 points graduates, so the total is one.
            Assert.Equal(1, GameQueries.GET_ACCUMULATED_GRADUATES_COUNT.Execute());

            var graduates = Find<GraduatesManager>();
            SimpleXmlNode saved = Save(graduates);
            // Another exam results count after the save raises the total from 1 to 2.
            GameSignals.EXAM_RESULTS_COUNTS_PROCESSING_DONE.Dispatch(new ExamResultsParameters(2, 1, 0));
            Assert.Equal(2, GameQueries.GET_ACCUMULATED_GRADUATES_COUNT.Execute());
            // Loading the saved node restores the total of 1.
            graduates.Deserialize(saved);
            Assert.Equal(1, GameQueries.GET_ACCUMULATED_GRADUATES_COUNT.Execute());
        }

        [Fact]
        public void AnEmptyTrashCansRowShowsItsFreeSpaceFull()
        {
            AddObject("TrashCan", 20, 20);
            // The console's show line writes the report's content to Output, where an empty can
            // reads 1 of 1 free.
            Execute("signal OPEN_SANITATION_REPORT", "show DirtDisplay");
            Assert.Contains("TrashFreeSpace: 1 of 1", Output);
        }
    }
}
