/*
 * Drives a hosted game world through clicks, console commands and signals, then checks the tile
 * context panel and the pointer views by finding scene objects by name. Objects are placed with
 * the ADD_OBJECT signal. A click is a left-button drag that starts and ends on one tile, followed
 * by one frame. The panel's state is read from its GuiPanelHandler. Signals are recorded before
 * acting so that counts cover only a test's own steps, and the same grid coordinates serve for
 * placing, clicking and reading tiles.
 */
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A click on the world opens the tile context of the top item there; the panel's
    /// labels and buttons act on it (selling, cancelling, repairing, doors, flags, the trophy
    /// case); the pointer's durability notice, the panel's closing on a change of tool and the
    /// pointer's tooltip.
    /// </summary>
    public class TileContextTests : World
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins with PassSplash already
        /// run.
        /// </summary>
        public TileContextTests()
        {
            PassSplash();
        }

        /// <summary>A click, and the frame that the grid selector waits before it opens the panel.</summary>
        private static void Click(int x, int y)
        {
            // Starting and ending on the same tile makes this a click; the drag from 20 20 to 30
            // 30 in the first test shows that a longer drag opens nothing.
            Host.Program.Drag($"{x} {y} {x} {y}", KeyCode.Mouse0);
            Engine.Frame();
        }

        /// <summary>
        /// Reads the tile at the grid coordinates the clicks use, resolving the grid anew on each
        /// call.
        /// </summary>
        private static Tile Tile(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y);

        private static void AddObject(string item, int x, int y)
        {
            // The signal's parameters are cleared first so that only this call's two parameters
            // are set when it is dispatched.
            GameSignals.ADD_OBJECT.ClearParameters();
            // The static data is looked up by item name, and the position is passed as the item's
            // minimum tile.
            GameSignals.ADD_OBJECT.AddParameter("TileItemStaticData", TileUtils.ResolveStaticData(item));
            GameSignals.ADD_OBJECT.AddParameter("MinTilePosition", new IntVector2(x, y));
            GameSignals.ADD_OBJECT.Dispatch();
        }

        /// <summary>
        /// The panel is found by the type resolved from its name on every access, so each read sees
        /// the panel as it is at that moment.
        /// </summary>
        private static Component Panel => Host.Program.FindComponent(Host.Scene.ResolveType("TileContextPanel"));

        private static bool Opened => Panel.GetComponent<GuiPanelHandler>().Opened;

        /// <summary>
        /// Falls back to TextMeshProUGUI when the object has no Text component; a name with no
        /// object throws, so use Shown for anything that may be absent.
        /// </summary>
        private static string Label(string name) => GameObject.Find(name).GetComponent<Text>()?.text ?? GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

        /// <summary>
        /// Null-safe: an object that is not found counts as not shown, as does one hidden by itself
        /// or by any parent.
        /// </summary>
        private static bool Shown(string name) => GameObject.Find(name)?.activeInHierarchy == true;

        /// <summary>
        /// Buttons are pressed by object name through the console's pointer click command.
        /// </summary>
        private static void Press(string button) => Host.Program.Execute("pointer click " + button);

        private static Durability Break(int x, int y, int durability)
        {
            // Needs an item with a Durability component on the tile's Objects layer; the value is
            // set directly, then RESOLVE_DURABILITY_VIEW is dispatched so that the views showing
            // durability update.
            Durability item = Tile(x, y).GetItem("Objects").ObjectData.GetComponent<Durability>();
            item.CurrentDurability = durability;
            GameSignals.RESOLVE_DURABILITY_VIEW.ClearParameters();
            GameSignals.RESOLVE_DURABILITY_VIEW.AddParameter("Durability", item);
            GameSignals.RESOLVE_DURABILITY_VIEW.Dispatch();
            // Returned so that a test can follow the item's repair task afterwards.
            return item;
        }

        [Fact]
        public void AClickOnTheWorldOpensTheTileContextOfTheTopItemUnlessAPanelOrZoneEditHoldsItBack()
        {
            AddObject("Computer", 20, 20);
            AddObject("ConcreteTile", 22, 20);
            AddObject("ConcreteTile", 24, 20);
            AddObject("BrickWallTask", 24, 20);
            // Recorded after the placements, so it counts only the opens caused by the clicks
            // below.
            List<string> opened = Record(GameSignals.OPEN_TILE_CONTEXT);

            Click(20, 20);
            Assert.True(Opened);
            Assert.Equal("Computer", Label("ItemName"));
            Assert.Single(opened);

            // Bare floor opens nothing; a task waiting over the floor comes first.
            Click(22, 20);
            // Still one entry: the concrete floor alone opened nothing.
            Assert.Single(opened);
            Click(24, 20);
            // The task's name is shown rather than the floor's beneath it, and the task offers a
            // cancel button but no dismantle one.
            Assert.Equal("Build Brick Wall", Label("ItemName"));
            Assert.True(Shown("CancelTask"));
            Assert.False(Shown("Dismantle"));

            // An open character panel and zone edit hold the tile context back.
            GameObject.Find("IS_STAFF_CONTEXT_OPENED").GetComponent<GuiPanelHandler>().Open();
            Click(20, 20);
            // The count of two comes from the first computer click and the task click; the click
            // made with the staff panel open added none.
            Assert.Equal(2, opened.Count);
            GameObject.Find("IS_STAFF_CONTEXT_OPENED").GetComponent<GuiPanelHandler>().Close();
            Host.Program.Execute("mode ZoneEdit");
            Click(20, 20);
            Assert.Equal(2, opened.Count);
            // Back in mode Nothing, clicks open the panel again, which brings the count to three.
            Host.Program.Execute("mode Nothing");
            Click(20, 20);
            Assert.Equal(3, opened.Count);

            // A drag is no click.
            Host.Program.Drag("20 20 30 30", KeyCode.Mouse0);
            Assert.Equal(3, opened.Count);
        }

        [Fact]
        public void ThePanelShowsTheObjectAndSellsCancelsAndRepairsIt()
        {
            AddObject("Computer", 20, 20);
            AddObject("BrickWallTask", 22, 20);
            AddObject("Easel", 24, 20);
            // Recorded before the first click, so its single entry belongs to the Dismantle press
            // below.
            List<string> dismantled = Record(GameSignals.CREATE_DISMANTLE_TASK_OBJECT);

            Click(20, 20);
            Assert.Equal("Students learn on it in the computer lab.", Label("ItemDescription"));
            // Prices carry a rich-text colour tag around the amount, so the whole string is
            // compared.
            Assert.Equal("Sell <color=#FFD800FF>+$250</color>", Label("SellPrice"));
            Assert.Equal("Electricity cost <color=#FFD800FF>$3/Day</color>", Label("ElectricityCost"));
            // The computer shows no water cost, and with its durability untouched it offers no
            // repair.
            Assert.False(Shown("WaterCost"));
            Assert.False(Shown("RepairObject"));
            Press("Dismantle");
            Assert.Single(dismantled);
            // Dismantling both asks for a dismantle task and closes the panel.
            Assert.False(Opened);

            // Cancelling a build task refunds its price and takes it off.
            List<FundParameters> refunds = Record(GameSignals.ADD_FUNDS);
            Click(22, 20);
            Press("CancelTask");
            // Assert.Single hands back the one ADD_FUNDS payload, whose amount is the brick wall
            // task's refund of 20.
            Assert.Equal(20, Assert.Single(refunds).amount);
            // Afterwards the Structures task layer of that tile is empty.
            Assert.Null(Tile(22, 20).GetTaskItem("Structures"));

            // A worn computer offers its repair, which needs the funds for it.
            Durability durability = Break(20, 20, 10);
            Click(20, 20);
            Assert.True(Shown("RepairObject"));
            Assert.Equal("Repair <color=#FFD800FF>-$225</color>", Label("RepairLabel"));
            List<ShowFundsText> texts = Record(GameSignals.SHOW_FUNDS_TEXT);
            // Funds of 100 are below the 225 repair, so the press shows a message and places no
            // repair task.
            GameSignals.SET_FUNDS.Dispatch(100);
            Press("RepairObject");
            Assert.Equal("Not enough funds to repair the Computer.", Assert.Single(texts).text);
            Assert.False(durability.HasRepairTask);
            // With 1000 in funds the panel is opened again, and the second press places the repair
            // task and marks the tile's object as a repair marker.
            GameSignals.SET_FUNDS.Dispatch(1000);
            Click(20, 20);
            Press("RepairObject");
            Assert.True(durability.HasRepairTask);
            Assert.True(Tile(20, 20).GetItem("Objects").ObjectData.IsRepairMarker());
            // Clicking another tile first makes the next click on the computer rebuild the panel
            // rather than only move it; with a repair waiting, no repair button is shown.
            Click(24, 20);
            Click(20, 20);
            Assert.False(Shown("RepairObject"));

            // Dismantling drops the waiting repair.
            Press("Dismantle");
            Assert.False(durability.HasRepairTask);
        }

        [Fact]
        public void DoorsFlagpolesAndTheTrophyCaseHaveTheirOwnControls()
        {
            AddObject("Door", 20, 20);
            AddObject("Flagpole", 22, 20);
            AddObject("TrophyCase", 24, 20);
            // One list for three signals keeps their dispatch order, so its last entry is the
            // latest signal.
            List<string> signals = Record(GameSignals.DOOR_PERMISSION_CHANGED, GameSignals.OPEN_FLAGS_PANEL, GameSignals.OPEN_ACHIEVEMENTS_PANEL);

            Click(20, 20);
            // The door sits on the Structures layer, while the flagpole below is on Objects.
            Door door = Tile(20, 20).GetItem("Structures").ObjectData.GetComponent<Door>();
            Assert.Equal("Everyone", Label("DoorPermissionLabel"));
            // From Everyone, Previous gives Locked, and two Next presses from Locked reach
            // StaffOnly; each press dispatches one DOOR_PERMISSION_CHANGED, three in all.
            Press("PreviousDoorSelection");
            Assert.Equal("Locked", Label("DoorPermissionLabel"));
            Assert.Equal(DoorPermission.LOCKED.Id, door.DoorPermissionId);
            Press("NextDoorSelection");
            Press("NextDoorSelection");
            Assert.Equal(DoorPermission.STAFF_ONLY.Id, door.DoorPermissionId);
            Assert.Equal(new[] { "DoorPermissionChanged", "DoorPermissionChanged", "DoorPermissionChanged" }, signals);

            // The flagpole flies the school's flag until the flags panel picks another for it.
            Click(22, 20);
            // Opening the flagpole hides the door controls left over from the door.
            Assert.False(Shown("DoorPermissionRoot"));
            Assert.Equal("Philippines", Label("FlagLabel"));
            Press("SelectFlag");
            Assert.Equal("OpenFlagsPanel", signals[^1]);
            // Dispatching SELECT_FLAG with id 2 sets the flagpole's FlagId, its label and its
            // picture, and the picture is the same sprite instance that the sprite query returns
            // for id 2.
            FlagpoleHandler.SELECT_FLAG.Dispatch(2);
            Assert.Equal("Canada", Label("FlagLabel"));
            Flagpole flagpole = Tile(22, 20).GetItem("Objects").ObjectData.GetComponent<Flagpole>();
            Assert.Equal(2, flagpole.FlagId);
            Assert.Same(GameQueries.GET_FLAG_SPRITE_FROM_ID.Execute(2), GameObject.Find("FlagPicture").GetComponent<Image>().sprite);

            // The trophy case cannot be sold; its button opens the achievements and closes the panel.
            Click(24, 20);
            // The flag controls go away, no Dismantle button is shown for the trophy case, and its
            // object button reads Achievements.
            Assert.False(Shown("FlagLabel"));
            Assert.False(Shown("Dismantle"));
            Assert.Equal("Achievements", Label("TileObjectLabel"));
            Press("TileObject");
            Assert.Equal("OpenAchievementsPanel", signals[^1]);
            Assert.False(Opened);

            // The doors' and flags' owners save their state by place and read it back.
            var writer = new System.IO.StringWriter();
            // The XML declaration is left out, so the written text holds only the wrapping element
            // and DoorManager's own output.
            using (var xml = System.Xml.XmlWriter.Create(writer, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xml.WriteStartElement("DoorManager");
                GameObject.Find("DoorManager").GetComponent<DoorManager>().Serialize(xml);
                xml.WriteEndElement();
            }
            // The door is saved by its tile position together with the permission's Id, here the
            // staff-only permission set above.
            Assert.Contains("<Door X=\"20\" Y=\"20\" Permission=\"DoorPermissionStaffOnly\" />", writer.ToString());
            var node = new Common.Xml.SimpleXmlNode("DoorManager");
            var child = new Common.Xml.SimpleXmlNode("Door");
            child.AddAttribute("X", "20");
            child.AddAttribute("Y", "20");
            child.AddAttribute("Permission", DoorPermission.LOCKED.Id);
            node.Children.Add(child);
            // Reading back a hand-built node finds the door at 20 20 by its position and sets
            // Locked on the same component the test holds.
            GameObject.Find("DoorManager").GetComponent<DoorManager>().Deserialize(node);
            Assert.Equal(DoorPermission.LOCKED.Id, door.DoorPermissionId);
        }

        [Fact]
        public void ThePanelClosesAsWrittenAndRebuildsAfterALanguageChange()
        {
            AddObject("Computer", 20, 20);
            Click(20, 20);
            Host.Program.Execute("mode ZoneEdit");
            // Switching to zone edit leaves the open panel as it is; choosing an object to place
            // closes it.
            Assert.True(Opened);
            Host.Program.Execute("mode Objects Easel");
            Assert.False(Opened);

            // Mode Nothing again, so clicks open the panel.
            Host.Program.Execute("mode Nothing");
            // Dirt opens nothing, on a second click either.
            AddObject("Dirt", 22, 20);
            Click(22, 20);
            Click(22, 20);
            Assert.False(Opened);
            Click(20, 20);
            // CLEAR_ALL closes the panel that the click before it opened.
            GameSignals.CLEAR_ALL.Dispatch();
            Assert.False(Opened);

            // The same tile only moves the panel, unless the language changed.
            Click(20, 20);
            // The label is overwritten by hand to see whether a click rebuilds it: a second click
            // on the same tile keeps stale, and after the language is applied the same click
            // writes Computer again.
            GameObject.Find("ItemName").GetComponent<Text>().text = "stale";
            Click(20, 20);
            Assert.Equal("stale", Label("ItemName"));
            Find<LanguageSelectionHandler>().Apply();
            Click(20, 20);
            Assert.Equal("Computer", Label("ItemName"));
        }

        [Fact]
        public void ThePointerShowsAWornObjectsNoticeAndTheTooltipFollowsIt()
        {
            NewGame();
            AddObject("Computer", 20, 20);
            AddObject("DrinkingFountain", 22, 20);
            // Durability 0 on the computer and 15 on the fountain give the two wordings checked
            // below; durability 80, set later, gives no notice.
            Break(20, 20, 0);
            Break(22, 20, 15);

            Host.Program.MoveMouse(20, 20);
            Engine.Frame();
            Assert.True(Shown("DurabilityNotice"));
            Assert.Equal("Computer is broken.", Label("DurabilityLabel"));
            Host.Program.MoveMouse(22, 20);
            Engine.Frame();
            Assert.Equal("Drinking Fountain is almost broken.", Label("DurabilityLabel"));
            // Tile 21 20 holds no object, so moving the pointer there hides the notice.
            Host.Program.MoveMouse(21, 20);
            Engine.Frame();
            Assert.False(Shown("DurabilityNotice"));
            Break(22, 20, 80);
            Host.Program.MoveMouse(22, 20);
            Engine.Frame();
            Assert.False(Shown("DurabilityNotice"));

            // The tooltip shows while the pointer is over TooltipIcon and hides on exit.
            Host.Program.Execute("pointer enter TooltipIcon");
            Assert.True(Shown("Tooltip"));
            var text = (RectTransform)GameObject.Find("TooltipText").transform;
            // The text's pivot follows the pointer's place on screen. At x 100, y 500 it hangs
            // from its top-left corner, pivot (0, 1). At 100 pixels from the right edge and y 50
            // it turns to the bottom-right, pivot (1, 0), with the text moved 20 to the left.
            Input.mousePosition = new Vector3(100f, 500f);
            Engine.Frame();
            Assert.Equal(new Vector2(0f, 1f), text.pivot);
            Input.mousePosition = new Vector3(Screen.width - 100f, 50f);
            Engine.Frame();
            Assert.Equal(new Vector2(1f, 0f), text.pivot);
            Assert.Equal(-20f, text.anchoredPosition.x);
            Host.Program.Execute("pointer exit TooltipIcon");
            Assert.False(Shown("Tooltip"));
        }
    }
}
