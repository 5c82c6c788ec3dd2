/*
 * Tests the zone link screens through the console's commands and mouse. "mode" opens a screen, a
 * drag from and to the same tile is a click, and a mouse move followed by a frame is a hover. Each
 * test builds cafeterias, common areas, offices and usable classrooms. It links them by clicks and
 * then compares the records from GET_ASSIGNED_ZONES with the private collections of the line, icon
 * and mini panel managers. The tests cover selection rules, refused unlinks, the show-all toggle,
 * routing of lines around walls, and links through a save and a zone's removal.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The zone link screens, which link classrooms to cafeterias, common areas and the
    /// principal's office, and kitchens to cafeterias, with the links' lines, icons and mini panels.
    /// </summary>
    public class ZoneLinkTests : World
    {
        public ZoneLinkTests()
        {
            // Runs before every test, since xUnit builds a new instance for each.
            PassSplash();
        }

        private static void Mode(string inputMode) => Host.Program.Execute("mode " + inputMode);

        /// <summary>
        /// A left-button drag that starts and ends on one tile.
        /// </summary>
        private static void Click(int x, int y) => Host.Program.Drag($"{x} {y} {x} {y}", KeyCode.Mouse0);

        private static void Hover(int x, int y)
        {
            Host.Program.MoveMouse(x, y);
            // The frame lets the hover take effect before the caller reads icons or panels.
            Engine.Frame();
        }

        private static Zone CreateZone(string type, int x1, int y1, int x2, int y2)
        {
            Host.Program.Execute($"zone {type} {x1} {y1} {x2} {y2}");
            // The new zone is read back from the tile at its first corner.
            return Tile(x1, y1).Zone;
        }

        /// <summary>
        /// A classroom zone with the objects that make it usable, in its top right corner.
        /// </summary>
        private static Zone CreateClassroom(int x1, int y1, int x2, int y2)
        {
            // The objects are placed from the top right corner; for (20, 10, 24, 14) the chair is
            // at (24, 14), the table at (23, 13) and the chalkboard at (23, 12).
            Zone classroom = CreateZone("ClassroomZone", x1, y1, x2, y2);
            Host.Program.Execute($"object StudentChair {x2} {y2}");
            Host.Program.Execute($"object OfficeTable {x2 - 1} {y2 - 1}");
            Host.Program.Execute($"object Chalkboard {x2 - 1} {y2 - 2}");
            return classroom;
        }

        private static Tile Tile(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y);

        /// <summary>The zones linked to the zone; null when it has no record.</summary>
        private static AssignedZones Links(ZoneAssignmentType type, Zone zone) => GameQueries.GET_ASSIGNED_ZONES.Execute(new GetAssignedZones(type, zone));

        private static List<ZoneLinkLineView> Lines()
        {
            var views = Get<SimpleList<ZoneLinkLineView>>(Find<ZoneLinkLineViewManager>(), "activeViews");
            // The active views are copied into a List so they can be queried and compared.
            return Enumerable.Range(0, views.Count).Select(i => views[i]).ToList();
        }

        private static Vector3[] Points(ZoneLinkLineView line)
        {
            var renderer = Get<LineRenderer>(line, "lineRenderer");
            // The renderer's positions, in the order the line runs.
            return Enumerable.Range(0, renderer.positionCount).Select(renderer.GetPosition).ToArray();
        }

        /// <summary>
        /// The centre of a tile's cell, which line points are compared against exactly.
        /// </summary>
        private static Vector3 Center(int x, int y) => Tile(x, y).Cell.centerWorldPosition;

        private static ZoneLinkLineView TentativeLine() => Get<ZoneLinkLineView>(Find<ZoneLinkLineViewManager>(), "tentativeLineView");

        private static Dictionary<Zone, SwarmItem> Icons() => Get<Dictionary<Zone, SwarmItem>>(Find<ZoneLinkIconIndicatorManager>(), "activeIconsMap");

        /// <summary>
        /// True when the named indicator ("addIndicator", "removeIndicator" or "disabledIndicator")
        /// is active.
        /// </summary>
        private static bool IconShown(string field) => Get<Transform>(Find<ZoneLinkIconIndicatorManager>(), field).gameObject.activeSelf;

        private static Dictionary<Zone, ZoneLinkMiniPanel> Panels() => Get<Dictionary<Zone, ZoneLinkMiniPanel>>(Find<ZoneLinkPanelsManager>(), "map");

        private static GameObject ShowAllToggle() => Get<GameObject>(Find<ShowZoneLinkMiniPanelsHandler>(), "rootView");

        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException when the zone has no mini panel.
        /// </summary>
        private static string Label(Zone zone, string field) => Get<Text>(Panels()[zone], field).text;

        [Fact]
        public void LinkingClassroomsToACafeteriaDrawsTheirLinesIconsAndPanelsUntilTheScreenCloses()
        {
            List<string> signals = Record(GameSignals.ZONE_ASSIGNMENT_ADDED, ZoneManager.RESET_ALL_ZONE_COLORS);
            Zone cafeteria = CreateZone("CafeteriaZone", 10, 10, 12, 12);
            Zone classroom = CreateClassroom(20, 10, 24, 14);
            Zone otherClassroom = CreateClassroom(10, 20, 14, 24);

            // The screen opens a mini panel for every cafeteria and usable classroom on the lot,
            // and the cafeteria starts with no links.
            Mode("CafeteriaToClassroomLink");
            Assert.True(InputLayerUtils.IsActive("ZoneLinkInputLayer"));
            Assert.True(ShowAllToggle().activeSelf);
            Assert.Equal(new[] { cafeteria, classroom, otherClassroom }, Panels().Keys);
            Assert.Equal("0", Label(cafeteria, "linksCountLabel"));

            // Hovering an unlinked classroom shows the add icon and the way the link would take.
            Hover(22, 12);
            Assert.True(IconShown("addIndicator"));
            Assert.True(TentativeLine().gameObject.activeSelf);
            // The tentative line ends at the centre of the hovered tile.
            Assert.Equal(Center(22, 12), Points(TentativeLine()).Last());

            // Each click records the link both ways: the cafeteria lists both classrooms, each
            // classroom lists the cafeteria, and each click raises one ZoneAssignmentAdded.
            Click(22, 12);
            Click(12, 22);
            Assert.Equal(new[] { classroom, otherClassroom }, Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, cafeteria).ZoneMap.Keys);
            Assert.Equal(new[] { cafeteria }, Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, classroom).ZoneMap.Keys);
            Assert.Equal(new[] { "ZoneAssignmentAdded", "ZoneAssignmentAdded" }, signals);
            // Each line runs from the cafeteria's centre to the classroom's, a tile at a time: the
            // start, then the way's 13 tiles (the start again among them).
            Assert.Equal(new[] { classroom, otherClassroom }, Lines().Select(line => line.DestinationZone));
            Vector3[] points = Points(Lines()[0]);
            Assert.Equal(Center(11, 11), points[0]);
            Assert.Equal(Center(22, 12), points.Last());
            Assert.Equal(1 + 13, points.Length);
            Assert.Equal(new[] { cafeteria, classroom, otherClassroom }, Icons().Keys);
            // The counts are per side: the cafeteria shows 2 links and 0 students, and a classroom
            // shows 1 link.
            Assert.Equal("2", Label(cafeteria, "linksCountLabel"));
            Assert.Equal("0", Label(cafeteria, "studentsCountLabel"));
            Assert.Equal("1", Label(classroom, "linksCountLabel"));

            // Leaving the screen clears the lines, icons and panels and finally resets the zone
            // colours.
            Mode("Nothing");
            Assert.False(InputLayerUtils.IsActive("ZoneLinkInputLayer"));
            Assert.False(ShowAllToggle().activeSelf);
            Assert.Empty(Lines());
            Assert.Empty(Icons());
            Assert.Empty(Panels());
            Assert.Equal("ResetAllZoneColors", signals.Last());
        }

        [Fact]
        public void AClickOnALinkedZoneUnlinksItButNeverTheSubjectsLastLinkNorWhileUnlinkingIsOff()
        {
            List<string> signals = Record(GameSignals.ZONE_ASSIGNMENT_REMOVED, GameSignals.UI_CLICKED_NEGATIVE);
            Zone commonArea = CreateZone("CommonAreaZone", 10, 10, 12, 12);
            Zone cafeteria = CreateZone("CafeteriaZone", 30, 10, 32, 12);
            Zone classroom = CreateClassroom(20, 10, 24, 14);
            Zone otherClassroom = CreateClassroom(10, 20, 14, 24);
            Mode("CommonAreaToClassroomLink");
            // Both classrooms are linked to the common area, the only one on the lot.
            Click(22, 12);
            Click(12, 22);

            // Over a linked zone the remove icon shows.
            Hover(22, 12);
            Assert.True(IconShown("removeIndicator"));
            // The click removes the link, its line and its icon.
            Click(22, 12);
            Assert.Equal(new[] { otherClassroom }, Links(ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA, commonArea).ZoneMap.Keys);
            Assert.Equal(new[] { otherClassroom }, Lines().Select(line => line.DestinationZone));
            Assert.False(Icons().ContainsKey(classroom));

            // The last link stays: its icon shows disabled and a click is refused.
            Hover(12, 22);
            Assert.True(IconShown("disabledIndicator"));
            Click(12, 22);
            // Only one removal took place; the refused click raises UiClickedNegative instead.
            Assert.Equal(new[] { "ZoneAssignmentRemoved", "UiClickedNegative" }, signals);
            Assert.True(Links(ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA, commonArea).IsAssigned(otherClassroom));

            // A tutorial turns unlinking off on the cafeteria's screen.
            Mode("CafeteriaToClassroomLink");
            // Links both classrooms to the cafeteria before unlinking is turned off.
            Click(22, 12);
            Click(12, 22);
            GameSignals.SET_CAFETERIA_TO_CLASSROOM_UNLINK_ENABLED.Dispatch(false);
            Click(22, 12);
            Assert.Equal(2, Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, cafeteria).Count);
            // With unlinking off, the click neither removes a link nor raises a signal.
            Assert.Equal(2, signals.Count);
        }

        [Fact]
        public void OnlyPublicCafeteriasCanBeSelectedAndNotWhileATutorialLocksTheSelection()
        {
            List<string> selections = Record(GameSignals.ZONE_LINK_SELECTED_ZONE_CHANGED);
            Zone cafeteria = CreateZone("CafeteriaZone", 10, 10, 12, 12);
            Zone otherCafeteria = CreateZone("CafeteriaZone", 30, 10, 32, 12);
            Zone classroom = CreateClassroom(10, 20, 14, 24);
            // The drag in this mode makes a staff-only cafeteria at (20, 10) to (22, 12).
            Host.Program.Execute("mode CafeteriaStaff CafeteriaZone");
            Host.Program.Drag("20 10 22 12", KeyCode.Mouse0);
            Assert.True(Tile(20, 10).Zone.StaffOnly);

            // The first cafeteria is selected as the screen opens; the staff's cannot be.
            Mode("CafeteriaToClassroomLink");
            // This click links the classroom to the cafeteria selected on opening; the final check
            // of the lines after it is selected again depends on this link.
            Click(12, 22);
            Click(21, 11);
            // A click on the staff-only cafeteria changes nothing, so the only change recorded is
            // the one from opening.
            Assert.Single(selections);
            Click(31, 11);
            Assert.Equal(2, selections.Count);
            // The other cafeteria is now selected and has no links, so no line shows.
            Assert.Empty(Lines());
            Click(12, 22);
            Assert.True(Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, otherCafeteria).IsAssigned(classroom));

            GameSignals.LOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR.Dispatch();
            Click(11, 11);
            // While locked, a click on a cafeteria changes no selection.
            Assert.Equal(2, selections.Count);
            GameSignals.UNLOCK_CAFETERIA_TO_CLASSROOM_LINK_SUBJECT_SELECTOR.Dispatch();
            Click(11, 11);
            Assert.Equal(3, selections.Count);
            // Once unlocked, the first cafeteria is selected again and its line to the classroom
            // shows.
            Assert.Equal(new[] { classroom }, Lines().Select(line => line.DestinationZone));
        }

        [Fact]
        public void OnlyThePrincipalsOfficeTakesClassroomsAndWithoutKitchensTheKitchenScreenLinksNothing()
        {
            Zone office = CreateZone("OfficeZone", 10, 10, 13, 12);
            Zone principalsOffice = CreateZone("OfficeZone", 30, 10, 33, 12);
            Zone classroom = CreateClassroom(20, 20, 24, 24);
            Zone cafeteria = CreateZone("CafeteriaZone", 40, 10, 42, 12);
            foreach (int x in new[] { 10, 30 })
            {
                // For x = 10 this places the table at 10, the fax at 12 and the cabinet at 13 on
                // row 10, inside the office that spans 10 to 13.
                Host.Program.Execute($"object AdminTable {x} 10");
                Host.Program.Execute($"object Fax {x + 2} 10");
                Host.Program.Execute($"object FileCabinet {x + 3} 10");
            }
            Mode("HirePrincipal");
            // A click in the second office under HirePrincipal makes it the one the principal's
            // screen selects.
            Click(31, 12);

            // The principal's office is selected first, and the other office cannot be.
            Mode("PrincipalsOfficeToClassroomLink");
            Click(11, 12);
            Click(22, 22);
            Assert.Equal(new[] { classroom }, Links(ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE, principalsOffice).ZoneMap.Keys);
            // The plain office has a record with no links, not a null one.
            Assert.Empty(Links(ZoneAssignmentType.CLASSROOMS_TO_PRINCIPALS_OFFICE, office).ZoneMap);
            // Only the principal's office and the classroom get panels; the plain office and the
            // cafeteria get none.
            Assert.Equal(new[] { principalsOffice, classroom }, Panels().Keys);
            Assert.Equal("1", Label(principalsOffice, "linksCountLabel"));

            // No kitchen to select: a click on a cafeteria makes no link.
            Mode("KitchenToCafeteriaLink");
            Click(41, 11);
            Assert.Empty(Links(ZoneAssignmentType.KITCHEN_TO_CAFETERIA, cafeteria).ZoneMap);
            Assert.Empty(Lines());
            // On the kitchen screen the cafeteria still gets a panel.
            Assert.Equal(new[] { cafeteria }, Panels().Keys);
        }

        [Fact]
        public void MiniPanelsShowForTheSelectedAndHoveredZonesUnlessTheSavedToggleShowsThemAll()
        {
            Zone cafeteria = CreateZone("CafeteriaZone", 10, 10, 12, 12);
            Zone classroom = CreateClassroom(20, 10, 24, 14);
            Mode("CafeteriaToClassroomLink");
            // Before any hover, only the selected cafeteria's panel shows.
            Assert.True(Panels()[cafeteria].gameObject.activeSelf);
            Assert.False(Panels()[classroom].gameObject.activeSelf);
            Hover(22, 12);
            Assert.True(Panels()[classroom].gameObject.activeSelf);
            // (16, 12) lies in no zone, so moving there hides the classroom's panel.
            Hover(16, 12);
            Assert.False(Panels()[classroom].gameObject.activeSelf);

            Host.Program.Execute("pointer click ShowAllZoneLinkInfo");
            Assert.True(Panels()[classroom].gameObject.activeSelf);
            Assert.True(GameQueries.IS_ZONE_LINK_MINI_PANELS_VISIBLE.Execute());
            // The toggle is saved in PlayerPrefs, where on stores 1.
            Assert.Equal(1, PlayerPrefs.GetInt("Academia.ShowAllZoneLinkInfo"));
            Host.Program.Execute("pointer click ShowAllZoneLinkInfo");
            // Turning the toggle off hides the classroom's panel again but keeps the selected
            // cafeteria's.
            Assert.False(Panels()[classroom].gameObject.activeSelf);
            Assert.True(Panels()[cafeteria].gameObject.activeSelf);
        }

        [Fact]
        public void ALinkLineWalksAroundWallsFromAFreeTileAndRunsStraightToAClassroomOutOfReach()
        {
            Zone cafeteria = CreateZone("CafeteriaZone", 10, 10, 12, 12);
            Zone classroom = CreateClassroom(20, 10, 24, 14);
            Zone walledClassroom = CreateClassroom(0, 0, 2, 2);
            // The cafeteria's centre holds a bench, a wall runs between it and the classroom and
            // two more close the lot's corner, where the other classroom is.
            Host.Program.Execute("object Bench 11 11");
            // A wall in column 16 across rows 8 to 14 stands between the cafeteria and the
            // classroom.
            for (int y = 8; y <= 14; y++)
            {
                Host.Program.Execute($"object BrickWall 16 {y}");
            }
            // Walls in column 3 and row 3, from 0 to 3, close off the tiles 0 to 2 where the
            // walled classroom lies.
            for (int i = 0; i <= 3; i++)
            {
                Host.Program.Execute($"object BrickWall 3 {i}");
                Host.Program.Execute($"object BrickWall {i} 3");
            }

            Mode("CafeteriaToClassroomLink");
            Click(22, 12);
            Click(0, 0);
            Vector3[] aroundWall = Points(Lines()[0]);
            // The bench blocks the cafeteria's centre, so the line starts on another tile of the
            // cafeteria.
            Assert.NotEqual(Center(11, 11), aroundWall[0]);
            Assert.Same(cafeteria, aroundWall[0].ResolveTile().Zone);
            Assert.DoesNotContain(aroundWall, point => point.ResolveTile().HasPhysicalBlocker);
            // The way goes round the wall's end, through row 15, one past its last tile.
            Assert.Contains(aroundWall, point => point.ResolveTile().Position.y == 15);
            Assert.Equal(Center(22, 12), aroundWall.Last());

            // The way stops next to the corner's walls and the line goes on to the classroom.
            Vector3[] outOfReach = Points(Lines()[1]);
            // The walled classroom spans 0 to 2, so its centre is (1, 1).
            Assert.Equal(Center(1, 1), outOfReach.Last());
            Tile nearest = outOfReach[outOfReach.Length - 2].ResolveTile();
            // The way's last tile lies in column 4 or row 4, just outside the walls in column 3
            // and row 3.
            Assert.True(nearest.Position.x == 4 || nearest.Position.y == 4);
        }

        [Fact]
        public void TheLinksKeepThroughASaveAndLeaveWithARemovedZone()
        {
            Zone cafeteria = CreateZone("CafeteriaZone", 10, 10, 12, 12);
            Zone commonArea = CreateZone("CommonAreaZone", 30, 10, 32, 12);
            Zone classroom = CreateClassroom(20, 10, 24, 14);
            Mode("CafeteriaToClassroomLink");
            Click(22, 12);
            Mode("CommonAreaToClassroomLink");
            Click(22, 12);
            // The classroom is linked to the cafeteria and to the common area, and the screens are
            // then closed.
            Mode("Nothing");

            Assert.Equal(new[] { cafeteria }, Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, classroom).ZoneMap.Keys);

            var text = new StringWriter();
            // The XML declaration is left out, so the text holds only the wrapper element, which
            // Children[0] hands to Deserialize.
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("ZoneAssignmentCenter");
                Find<ZoneAssignmentCenter>().Serialize(writer);
                writer.WriteEndElement();
            }
            // A new center on its own GameObject reads the saved links.
            var loaded = new GameObject("LoadedCenter").AddComponent<ZoneAssignmentCenter>();
            loaded.Deserialize(SimpleXmlReader.Read(text.ToString()).Children[0]);
            Assert.Equal(new[] { classroom }, Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, cafeteria).ZoneMap.Keys);
            Assert.Equal(new[] { classroom }, Links(ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA, commonArea).ZoneMap.Keys);

            Mode("RemoveZone");
            Click(22, 12);
            // Removing the classroom's zone empties both the cafeteria's and the common area's
            // records.
            Assert.Empty(Links(ZoneAssignmentType.CLASSROOM_TO_CAFETERIA, cafeteria).ZoneMap);
            Assert.Empty(Links(ZoneAssignmentType.CLASSROOM_TO_COMMON_AREA, commonArea).ZoneMap);
        }
    }
}
