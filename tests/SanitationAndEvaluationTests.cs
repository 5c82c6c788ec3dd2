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
    /// Issue 10: the sanitation report, the pointer's debug display, the recycling zone's panel,
    /// the classrooms report and the evaluation report card.
    /// </summary>
    public class SanitationAndEvaluationTests : World
    {
        public SanitationAndEvaluationTests()
        {
            Engine.Frame();
        }

        private static void Dispatch(Signal signal, params object[] parameters)
        {
            signal.ClearParameters();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        private static ObjectData AddObject(string item, int x, int y)
        {
            Dispatch(GameSignals.ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(x, y));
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
            return Engine.FindObjectsOfType<T>().Where(row => row.gameObject.activeInHierarchy)
                .Select(row => Get<Text>(row, "objectName").text).OrderBy(text => text).ToArray();
        }

        [Fact]
        public void SanitationReportCountsTheWasteAndListsTheTrashContainersWithTheirFreeSpace()
        {
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(100));
            AddDirt(6, 5, new Maybe<int>(2), Maybe<int>.Nothing);
            AddObject("Litter", 7, 5);
            AddObject("TrashBag", 8, 5);
            ObjectData can = AddObject("TrashCan", 20, 20);
            AddObject("TrashCan", 22, 20);
            AddObject("TrashDumpster", 10, 6);
            can.GetComponent<TrashCan>().Content = 5;

            GameSignals.OPEN_SANITATION_REPORT.Dispatch();
            var display = Find<DirtDisplay>();
            Assert.Equal(new[] { "2", "0", "0", "1", "1", "0", "0", "0" },
                new[] { "dirtCount", "peeCount", "fecesCount", "litterCount", "trashBagCount", "cigaretteButtCount", "foodWasteCount", "unpavedGroundCount" }.Select(field => Label(display, field)));
            Assert.Equal(new[] { "(20, 20)", "(22, 20)" }, Rows<TrashCanItem>());
            Assert.Equal(new[] { "(10, 6)" }, Rows<TrashDumpsterItem>());
            TrashCanItem row = Engine.FindObjectsOfType<TrashCanItem>().First(item => Get<Text>(item, "objectName").text == "(20, 20)");
            Assert.Equal(0.75f, Get<ColoredValueBar>(row, "progressBar").Value);

            // Refreshed every three seconds while open.
            AddDirt(9, 9, Maybe<int>.Nothing, new Maybe<int>(1));
            Engine.RunFor(1f);
            Assert.Equal("2", Label(display, "dirtCount"));
            Engine.RunFor(2.5f);
            Assert.Equal("3", Label(display, "dirtCount"));

            Dispatch(GameSignals.REMOVE_OBJECT, "ObjectData", can);
            Assert.Equal(new[] { "(22, 20)" }, Rows<TrashCanItem>());

            // The row's focus button moves the camera over the can and closes the reports.
            Engine.FindObjectsOfType<TrashCanItem>().First(item => item.gameObject.activeInHierarchy).FocusObject();
            Vector3 center = TileUtils.ResolveTileGrid().WorldGrid.GetTileCenterWorldPosition(22, 20);
            Vector3 camera = Find<WorldCamera>().transform.position;
            Assert.Equal((center.x, center.y), (camera.x, camera.y));
            Assert.False(Get<GameObject>(display, "mainPanel").activeSelf);
        }

        [Fact]
        public void PointerDebugDisplayShowsTheTileUnderThePointerAndItsDirt()
        {
            GameSignals.DESERIALIZATION_DONE.Dispatch();
            AddDirt(12, 14, Maybe<int>.Nothing, new Maybe<int>(40));
            Host.Program.MoveMouse(12, 14);
            Engine.Frame();
            var display = Find<PointerDebugDisplay>();
            Assert.Equal("(12, 14); Dirt: 40)", Get<Text>(display, "label").text);
            Host.Program.MoveMouse(13, 14);
            Engine.Frame();
            Assert.Equal("(13, 14); Dirt: 0)", Get<Text>(display, "label").text);
        }

        [Fact]
        public void RecyclingZoneDetailsShowBinsBagsAndTheirValueAndRename()
        {
            Dispatch(GameSignals.CREATE_ZONE, "ZoneType", "RecyclingZone", "MinTilePosition", new IntVector2(40, 40), "MaxTilePosition", new IntVector2(42, 42));
            AddObject("RecyclingBin", 40, 40);
            AddObject("RecyclablesBag", 41, 41);
            AddObject("RecyclablesBag", 42, 42);
            Zone zone = TileUtils.ResolveTile(40, 40).Zone;
            Dispatch(GameSignals.OPEN_RECYCLING_ZONE_DETAILS, "Zone", zone);
            var panel = Find<RecyclingZoneDetailsHandler>();
            Assert.Equal(("1", "2", "$50"), (Label(panel, "recyclingBinsCount"), Label(panel, "recyclablesBagsCount"), Label(panel, "recyclablesValue")));
            panel.ZoneName = "Bins";
            Assert.Equal("Bins", zone.Name);
        }

        /// <summary>
        /// A level raises the dirt to the level's value and never lowers it, an amount adds to it,
        /// overwrite replaces it; the dirt and the containers' content are saved and loaded.
        /// </summary>
        [Fact]
        public void DirtLevelsAmountsAndOverwriteAndSavedDirtAndContent()
        {
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(250));
            AddDirt(5, 5, new Maybe<int>(1), Maybe<int>.Nothing);
            Assert.Equal(250, DirtAt(5, 5));
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(30));
            Assert.Equal(280, DirtAt(5, 5));
            AddDirt(5, 5, new Maybe<int>(1), Maybe<int>.Nothing, true);
            Assert.Equal(100, DirtAt(5, 5));
            AddObject("TrashDumpster", 10, 6).GetComponent<TrashDumpster>().Content = 4;

            SimpleXmlNode dirt = Save(Find<DirtManager>());
            SimpleXmlNode dumpsters = Save(Find<TrashDumpsterManager>());
            AddDirt(5, 5, Maybe<int>.Nothing, new Maybe<int>(7), true);
            TileUtils.ResolveTile(10, 6).GetItem("Objects").ObjectData.GetComponent<TrashDumpster>().Content = 0;
            Find<DirtManager>().Deserialize(dirt);
            Find<TrashDumpsterManager>().Deserialize(dumpsters);
            Assert.Equal(100, DirtAt(5, 5));
            Assert.Equal(0.4f, TileUtils.ResolveTile(10, 6).GetItem("Objects").ObjectData.GetComponent<TrashDumpster>().GetFullnessRatio());
        }

        private static SimpleXmlNode Save(AcademiaComponent component)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Manager");
                component.Serialize(writer);
                writer.WriteEndElement();
            }
            return SimpleXmlReader.Read(text.ToString()).Children[0];
        }
    }
}
