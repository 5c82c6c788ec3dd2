/*
 * Tests the zone details panels, each opened by its own signal. They cover the required-object
 * rows and the renaming of each room type, the daily costs and the reuse of the rows, and the
 * loan, learning bonus and garbage labels. They also cover the panels closing when a save loads,
 * the single-tile enter/exit zone, and the room labels that walls produce and that reach the light
 * map. The helpers stand in for the tools: CreateZone and AddObject fill a shared static signal
 * from name and value pairs and dispatch it, Open adds the zone, and Label and Rows read the
 * panels' private Text fields.
 */
using System;
using System.Linq;
using Common;
using Common.Math;
using Common.Signal;
using EntityBufferElement = CommonEcs.EntityBufferElement;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The zones' details panels, the rooms' indoor and outdoor labels and the lot's
    /// enter/exit zone.
    /// </summary>
    public class ZoneDetailsTests : World
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this frame runs before every test.
        /// </summary>
        public ZoneDetailsTests()
        {
            Engine.Frame();
        }

        /// <summary>A drag of the zone tool; returns the new zone.</summary>
        private static Zone CreateZone(string type, int x1, int y1, int x2, int y2)
        {
            // The signal returns nothing, so the new zone is read back from the tile at the drag's
            // first corner.
            Dispatch(GameSignals.CREATE_ZONE, "ZoneType", type, "MinTilePosition", new IntVector2(x1, y1), "MaxTilePosition", new IntVector2(x2, y2));
            return TileUtils.ResolveTileGrid().GetTile(x1, y1).Zone;
        }

        /// <summary>A click of the object tool.</summary>
        private static void AddObject(string item, int x, int y)
        {
            // Places the object with its minimum tile at (x, y).
            Dispatch(GameSignals.ADD_OBJECT, "TileItemStaticData", TileUtils.ResolveStaticData(item), "MinTilePosition", new IntVector2(x, y));
        }

        /// <summary>A click of the zone edit tool on the zone; a null zone stands for a signal without one.</summary>
        private static void Open(Signal signal, Zone zone)
        {
            // A null zone dispatches with no "Zone" parameter at all, which is the case the panel
            // must survive by keeping its last zone.
            if (zone == null)
            {
                Dispatch(signal);
                return;
            }
            Dispatch(signal, "Zone", zone);
        }

        /// <summary>
        /// Parameters alternate name and value, so i steps by 2 and reads i + 1. For example,
        /// ("Zone", court) adds one parameter. An odd count makes parameters[i + 1] throw
        /// IndexOutOfRangeException.
        /// </summary>
        private static void Dispatch(Signal signal, params object[] parameters)
        {
            // The signals are shared statics, so the previous dispatch's parameters are cleared
            // first.
            signal.ClearParameters();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                signal.AddParameter((string)parameters[i], parameters[i + 1]);
            }
            signal.Dispatch();
        }

        private static string Label(Component panel, string field) => Get<Text>(panel, field).text;

        /// <summary>Each required-object row as "name count", in the panel's order.</summary>
        private static string[] Rows(Component panel)
        {
            // The rows are the handler's private "displays" list; each row joins its name label
            // and its count label, as in "Drinking Fountain 2".
            var handler = panel.GetComponentInChildren<RequiredObjectsDisplayHandler>();
            var displays = Get<SimpleList<RequiredObjectDisplay>>(handler, "displays");
            var rows = new string[displays.Count];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = Get<Text>(displays[i], "objectNameLabel").text + " " + Get<Text>(displays[i], "countLabel").text;
            }
            return rows;
        }

        [Fact]
        public void EveryRoomTypeOpensItsPanelWithItsRequiredObjectsAndRename()
        {
            // One entry per panel. OfficeZone appears twice because the accountant's and the
            // lawyer's panels are opened by different signals on the same zone type.
            var rooms = new (string zoneType, Signal signal, Type panel)[]
            {
                ("AVRoomZone", GameSignals.OPEN_AV_ROOM_DETAILS, typeof(AVRoomDetailsPanel)),
                ("ArtRoomZone", GameSignals.OPEN_ART_ROOM_DETAILS, typeof(ArtRoomDetailsPanel)),
                ("CommonAreaZone", GameSignals.OPEN_COMMON_AREA_DETAILS, typeof(CommonAreaDetailsPanel)),
                ("ComputerLabZone", GameSignals.OPEN_COMPUTER_LAB_DETAILS, typeof(ComputerLabDetailsPanel)),
                ("CourtZone", GameSignals.OPEN_COURT_DETAILS, typeof(CourtDetailsPanel)),
                ("FieldZone", GameSignals.OPEN_FIELD_DETAILS, typeof(FieldDetailsPanel)),
                ("LibraryZone", GameSignals.OPEN_LIBRARY_DETAILS, typeof(LibraryDetailsPanel)),
                ("MusicRoomZone", GameSignals.OPEN_MUSIC_ROOM_DETAILS, typeof(MusicRoomDetailsPanel)),
                ("PoolZone", GameSignals.OPEN_POOL_DETAILS, typeof(PoolDetailsPanel)),
                ("SchoolParkZone", GameSignals.OPEN_SCHOOL_PARK_ZONE_DETAILS, typeof(SchoolParkDetailsPanel)),
                ("ScienceLabZone", GameSignals.OPEN_SCIENCE_LAB_DETAILS, typeof(ScienceLabDetailsPanel)),
                ("OvalTrackZone", GameSignals.OPEN_TRACK_DETAILS, typeof(TrackDetailsPanel)),
                ("OfficeZone", GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS, typeof(AccountantOfficeDetailsPanel)),
                ("OfficeZone", GameSignals.OPEN_LAWYER_OFFICE_DETAILS, typeof(LawyerOfficeDetailsPanel)),
            };
            for (int i = 0; i < rooms.Length; i++)
            {
                var (zoneType, signal, panelType) = rooms[i];
                // Zone i covers x from 5i to 5i + 3 and y from 0 to 3, a 4 × 4 square with a
                // one-tile gap between zones; for example, i = 2 covers x 10 to 13.
                Zone zone = CreateZone(zoneType, i * 5, 0, i * 5 + 3, 3);
                Open(signal, zone);

                // Each panel is found by its type after its signal opens it.
                var panel = (Component)Host.Program.FindComponent(panelType);
                ZoneStaticData data = zone.StaticData;
                // A new zone holds no objects, so every requirement is expected in order, with its
                // translated name and a count of 0.
                Assert.Equal(Enumerable.Range(0, data.RequirementsCount).Select(r => LocalizationCenter.GetTranslation(data.GetRequirementAt(r).ObjectName) + " 0"), Rows(panel));
                var nameField = panel.GetComponentInChildren<InputField>();
                // Not every panel has a name field; where one exists, setting its text must rename
                // the zone at once.
                if (nameField != null)
                {
                    nameField.text = "Room " + i;
                    Assert.Equal("Room " + i, zone.Name);
                }
            }
        }

        [Fact]
        public void PanelShowsDailyCostsAndPlacedObjectsAndReopeningRecyclesTheRows()
        {
            // The name is set before opening, so the panel's field must show it.
            Zone court = CreateZone("CourtZone", 10, 10, 15, 15);
            AddObject("BasketballCourt", 11, 11);
            AddObject("DrinkingFountain", 12, 12);
            AddObject("DrinkingFountain", 13, 12);
            court.Name = "Main Court";
            Open(GameSignals.OPEN_COURT_DETAILS, court);

            var panel = Find<CourtDetailsPanel>();
            Assert.Equal("Main Court", Get<InputField>(panel, "nameField").text);
            // The court's own electricity (5) and the fountains' water (2 each) count; the objects
            // with no cost of that kind add nothing.
            Assert.Equal("$5/day", Label(panel, "electricityCostLabel"));
            Assert.Equal("$4/day", Label(panel, "waterCostLabel"));
            // Objects of one kind share a row with their count: two fountains make a single row
            // with 2.
            Assert.Equal(new[] { "Basketball Court 1", "Drinking Fountain 2" }, Rows(panel));

            // Reopening recycles the rows to the pool, which hands the same rows out again.
            var handler = panel.GetComponentInChildren<RequiredObjectsDisplayHandler>();
            var displays = Get<SimpleList<RequiredObjectDisplay>>(handler, "displays");
            // The two row objects from the first opening, kept to compare after reopening.
            var firstRows = new[] { displays[0], displays[1] };
            Open(GameSignals.OPEN_COURT_DETAILS, court);
            Assert.Equal(new[] { "Basketball Court 1", "Drinking Fountain 2" }, Rows(panel));
            Assert.Equal(2, displays.Count);
            // Sorting both sides by hash code makes the check independent of the order in which
            // the pool hands the rows back.
            Assert.Equal(firstRows.OrderBy(row => row.GetHashCode()), new[] { displays[0], displays[1] }.OrderBy(row => row.GetHashCode()));
        }

        [Fact]
        public void PanelOpenedWithoutAZoneKeepsItsLastOneAndRenamesNothing()
        {
            var panel = Find<ArtRoomDetailsPanel>();
            // Set before any zone was opened; this must not fail, and there is no zone for it to
            // rename.
            panel.ZoneName = "Nowhere";

            Zone artRoom = CreateZone("ArtRoomZone", 10, 10, 12, 12);
            Open(GameSignals.OPEN_ART_ROOM_DETAILS, artRoom);
            // Typing into the field renames the zone that was opened.
            Get<InputField>(panel, "nameField").text = "Studio";
            Assert.Equal("Studio", artRoom.Name);

            Open(GameSignals.OPEN_ART_ROOM_DETAILS, null);
            // The dispatch without a zone leaves the field showing the last zone's name.
            Assert.Equal("Studio", Get<InputField>(panel, "nameField").text);
            panel.ZoneName = "Gallery";
            // Setting a new name after the zoneless opening leaves the art room's name as it was.
            Assert.Equal("Studio", artRoom.Name);
        }

        [Fact]
        public void AccountantOfficeShowsTheCurrentLoan()
        {
            Zone office = CreateZone("OfficeZone", 10, 10, 12, 12);
            AddObject("Fax", 11, 11);
            var panel = Find<AccountantOfficeDetailsPanel>();
            Open(GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS, office);
            // The fax is the office's only object, and its $2 is the whole electricity cost.
            Assert.Equal("$2/day", Label(panel, "electricityCostLabel"));
            Assert.Equal("No current loan", Label(panel, "currentLoanLabel"));

            // A loan is opened and applied and the MoneyManager research is completed; the panel
            // is opened again before its loan label is read.
            GameSignals.OPEN_BANK_LOAN.Dispatch();
            GameSignals.APPLY_LOAN.Dispatch();
            GameSignals.COMPLETE_RESEARCH.ClearParameters();
            GameSignals.COMPLETE_RESEARCH.AddParameter("ResearchCategory", "MoneyManager");
            GameSignals.COMPLETE_RESEARCH.Dispatch();
            Open(GameSignals.OPEN_ACCOUNTANT_OFFICE_DETAILS, office);
            Assert.Equal("$11,000 / $11,000", Label(panel, "currentLoanLabel"));
        }

        [Fact]
        public void SubjectRoomShowsItsLearningBonusAndUpkeepPerDay()
        {
            Zone lab = CreateZone("ScienceLabZone", 10, 10, 12, 12);
            Open(GameSignals.OPEN_SCIENCE_LAB_DETAILS, lab);
            var info = Find<ScienceLabDetailsPanel>().GetComponent<SpecialRoomInfoHandler>();
            Assert.Equal("Science +25%", Label(info, "learningBonusLabel"));
            // 4,000 a year over a 40-day year.
            Assert.Equal("$100/day", Label(info, "dailyCostLabel"));
        }

        [Fact]
        public void GarbageZoneCountsItsTrashBagsAndDumpsters()
        {
            Zone garbage = CreateZone("GarbageZone", 10, 10, 12, 12);
            // The dumpster stands at the zone's corner (10, 10), inside the zone, so it counts as
            // 1.
            AddObject("TrashDumpster", 10, 10);
            var panel = Find<GarbageZoneDetailsHandler>();
            Open(GameSignals.OPEN_GARBAGE_ZONE_DETAILS, garbage);
            Assert.Equal("0", Label(panel, "garbageBagsCount"));
            Assert.Equal("1", Label(panel, "dumpstersCount"));

            AddObject("TrashBag", 11, 11);
            AddObject("TrashBag", 12, 11);
            // (20, 20) lies outside the zone, which spans 10 to 12, so only two of the three bags
            // count.
            AddObject("TrashBag", 20, 20);
            // The counts are read again on this second opening.
            Open(GameSignals.OPEN_GARBAGE_ZONE_DETAILS, garbage);
            Assert.Equal("2", Label(panel, "garbageBagsCount"));
            // This panel's name field is "nameInputField", not the "nameField" of the other
            // panels.
            Get<InputField>(panel, "nameInputField").text = "Back Lot";
            Assert.Equal("Back Lot", garbage.Name);
        }

        [Fact]
        public void LoadingASaveClosesTheOpenPanels()
        {
            // Record collects the names of these four signals as they are dispatched.
            var closed = Record(GameSignals.CLOSE_COURT_DETAILS, GameSignals.CLOSE_POOL_DETAILS, GameSignals.CLOSE_SCIENCE_LAB_DETAILS, GameSignals.CLOSE_TRACK_DETAILS);
            GameSignals.DESERIALIZATION_STARTED.Dispatch();
            // Sorted, so the check requires each of the four exactly once, in any order.
            Assert.Equal(new[] { "CloseCourtDetails", "ClosePoolDetails", "CloseScienceLabDetails", "CloseTrackDetails" }, closed.OrderBy(name => name));
        }

        [Fact]
        public void EnterExitZoneStaysOneTileAtTheLotsRightEdge()
        {
            NewGame();
            // The index of the lot's last column, where the zone must stand.
            int edge = Host.GameScene.LOT_COLUMNS - 1;
            SimpleList<Zone> zones = ZoneUtils.GetZonesOfType("EnterExitZone");
            GameSignals.BOUGHT_LAND.Dispatch();
            Assert.Equal(1, zones.Count);
            Zone first = zones[0];
            // After the land purchase there is exactly one enter/exit zone, a single tile in row 6
            // of the last column.
            Assert.Equal(new[] { new IntVector2(edge, 6) }, first.Positions);

            // At four in the afternoon the zone is made again only if it is gone.
            Time.fixedStep = 1f;
            // 600 frames of one second each, after which the hour must read 16. The usual step is
            // set back before asserting.
            for (int minute = 0; minute < 10 * 60; minute++)
            {
                Engine.Frame();
            }
            Time.fixedStep = Host.Program.STEP;
            Assert.Equal(16, GameQueries.GET_HOUR.Execute());
            // The same instance is still there, so it was not made again while it existed.
            Assert.Same(first, zones[0]);
            Assert.Equal(1, zones.Count);

            SaveAndLoad();
            zones = ZoneUtils.GetZonesOfType("EnterExitZone");
            Assert.Equal(1, zones.Count);
            // After a save and load the zone is a new instance, still alone, and it is the one on
            // the edge tile.
            Assert.NotSame(first, zones[0]);
            Assert.Same(zones[0], TileUtils.ResolveTileGrid().GetTile(edge, 6).Zone);
        }

        [Fact]
        public void WallsMakeIndoorRoomsThatReachTheLightMap()
        {
            // Each change of the outdoor labels is recorded, to count the passes below.
            var outdoorChanges = Record(GameSignals.OUTDOOR_LABELS_CHANGED);
            Tile inside = TileUtils.ResolveTileGrid().GetTile(21, 21);
            Tile outside = TileUtils.ResolveTileGrid().GetTile(0, 0);
            int firstPass = inside.RoomLabelTimestamp;
            // Before any wall, both tiles share one label, which reads as outdoor for the current
            // pass.
            Assert.Equal(inside.RoomLabel, outside.RoomLabel);
            Assert.False(GameQueries.IS_INDOOR.Execute(new IsIndoor(outside.RoomLabel, firstPass)));

            // Each i places one wall on each side of the square from 20 to 23, a 4 × 4 ring of 12
            // walls around the 2 × 2 inside of 21 and 22.
            for (int i = 20; i <= 23; i++)
            {
                AddObject("Wall", i, 20);
                AddObject("Wall", i, 23);
                AddObject("Wall", 20, i);
                AddObject("Wall", 23, i);
            }
            // Objects that stand outside the structures' layer start no pass.
            int pass = inside.RoomLabelTimestamp;
            AddObject("Bench", 22, 22);
            // The timestamp is the pass number; the bench leaves it unchanged.
            Assert.Equal(pass, inside.RoomLabelTimestamp);

            Assert.NotEqual(inside.RoomLabel, outside.RoomLabel);
            // Wall tiles take label 0, as (20, 20) shows.
            Assert.Equal(0, TileUtils.ResolveTileGrid().GetTile(20, 20).RoomLabel);
            Assert.True(GameQueries.IS_ROOM_LABELING_SYNC.Execute(new IsRoomLabelingSync(pass)));
            Assert.True(GameQueries.IS_INDOOR.Execute(new IsIndoor(inside.RoomLabel, pass)));
            Assert.False(GameQueries.IS_INDOOR.Execute(new IsIndoor(outside.RoomLabel, pass)));
            // An answer for an older pass cannot be trusted and reads as indoor.
            Assert.False(GameQueries.IS_ROOM_LABELING_SYNC.Execute(new IsRoomLabelingSync(firstPass)));
            Assert.True(GameQueries.IS_INDOOR.Execute(new IsIndoor(outside.RoomLabel, firstPass)));
            // One OUTDOOR_LABELS_CHANGED per pass run since firstPass.
            Assert.Equal(pass - firstPass, outdoorChanges.Count);

            // The labels reach the grid's cells, and the next light map update colours the room
            // as indoors.
            Engine.RunFor(1.1f);
            EntityManager entities = Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager;
            Entity gridEntity = GameQueries.GET_GRID_ENTITY.Execute().Value;
            DynamicBuffer<EntityBufferElement> cells = entities.GetBuffer<EntityBufferElement>(gridEntity);
            // Cells are stored row by row, so the tile (21, 21) is at 21 · LOT_COLUMNS + 21.
            int insideIndex = 21 * Host.GameScene.LOT_COLUMNS + 21;
            Assert.Equal(new RoomLabel(inside.RoomLabel, pass), entities.GetComponentData<RoomLabel>(cells[insideIndex].entity));
            var colors = Unity.Entities.World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<TileLightTextureSystem>().NativeColors;
            Assert.Equal(0, colors[insideIndex].a);
            // Indoor tiles get alpha 0 and outdoor tiles 255; index 0 is the tile (0, 0), outside
            // the room.
            Assert.Equal(255, colors[0].a);

            // R prints each label's tile count for the pass. The 12 ring walls take 0, the 4
            // inside tiles take 2 and the other 15984 take 1, 16000 tiles in all.
            Input.Press(KeyCode.R);
            Engine.Frame();
            Assert.Contains("Tile labels of pass " + pass + ": 0 x12, 1 x15984, 2 x4", Output);
        }
    }
}
