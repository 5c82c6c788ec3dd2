/*
 * Exercises the world's simulation through the shared World base: worn ground and its footprints,
 * their daily wear and their save and load, a state machine action that moves a transform over a
 * duration, the cloud material's parameters, theme lookups and the loading screen's art. Each test
 * first runs a frame or passes the splash so the scene's handlers are running. It then dispatches
 * signals or console commands, steps the engine and reads results back through queries, grid tiles
 * and private fields. Walk, HasFootprints and NextDay stand in for a step on a tile, the lookup of
 * the tile's "Footprints" item and one day transition with the running time that follows it.
 */
using System;
using System.IO;
using System.Xml;
using Common.Fsm;
using Common.Math;
using Common.Xml;
using CommonEcs;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Worn ground and its footprints, movement over a duration, clouds, the theme and the
    /// loading screen's random art.
    /// </summary>
    public class WorldSimulationTests : World
    {
        /// <summary>
        /// Read through the default world on every access rather than stored, so each test sees the
        /// entity manager current at the call.
        /// </summary>
        private static EntityManager Entities => Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager;

        /// <summary>
        /// Resolved on every access rather than kept, so each read goes through TileUtils at that
        /// moment.
        /// </summary>
        private static TileGrid Grid => TileUtils.ResolveTileGrid();

        /// <summary>
        /// Evaluated afresh on each read; the tests compare it before and after steps and day
        /// transitions.
        /// </summary>
        private static int UnpavedCount => GameQueries.GET_UNPAVED_GROUND_COUNT.Execute();

        /// <summary>A character's step on a tile, as the walking systems signal it.</summary>
        private static void Walk(int x, int y) => CommonEcs.Signal.Dispatch(Entities, new AddUnpavedGround(new int2(x, y)));

        /// <summary>
        /// True only when the tile holds an item under the "Footprints" id.
        /// </summary>
        private static bool HasFootprints(int x, int y) => Grid.GetTile(x, y).GetItem("Footprints") != null;

        /// <summary>
        /// Runs five seconds of engine time after the transition so that frame-driven systems have
        /// handled the signal before the caller asserts.
        /// </summary>
        private static void NextDay()
        {
            // With the one second and fifteen frames of each test below, this shows how many
            // transitions worn ground lasts.
            GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
            Engine.RunFor(5f);
        }

        [Fact]
        public void WalkedGroundGetsFootprintsAndWearsAwayDayByDay()
        {
            // One frame first, so the scene's handlers and systems are running before any signal
            // is sent.
            Engine.Frame();
            // A concrete floor tile, as the floor tool lays it.
            var floor = GameSignals.ADD_OBJECT;
            // ADD_OBJECT is a shared static signal, and AddParameter adds to what it already
            // holds, so the parameters of an earlier dispatch are cleared first.
            floor.ClearParameters();
            floor.AddParameter("TileItemStaticData", TileUtils.ResolveStaticData("ConcreteTile"));
            floor.AddParameter("MinTilePosition", new IntVector2(6, 5));
            floor.Dispatch();

            // (5, 5) is bare ground and (6, 5) is the floor laid above: both count as worn, so the
            // count is 2, but only the bare tile gets footprints.
            Walk(5, 5);
            Walk(6, 5);
            Engine.Frame();
            Assert.Equal(2, UnpavedCount);
            Assert.True(HasFootprints(5, 5));
            // The paved tile wears, but shows no footprints.
            Assert.False(HasFootprints(6, 5));
            // Kept so that, after the tile is walked again, the test can check that the same
            // footprints object remains instead of a new one.
            ObjectData footprints = Grid.GetTile(5, 5).GetItem("Footprints").ObjectData;

            // Worn ground lasts three transitions: (6, 5) survives two here and goes on the third,
            // giving a count of 1. (5, 5) is walked again after the second and then survives the
            // third and fourth, going on the fifth.
            NextDay();
            NextDay();
            Assert.Equal(2, UnpavedCount);
            // Walking on worn ground again gives it its full life back.
            Walk(5, 5);
            NextDay();
            Assert.Equal(1, UnpavedCount);
            // Walking again restores the tile's life without replacing its footprints item.
            Assert.Same(footprints, Grid.GetTile(5, 5).GetItem("Footprints").ObjectData);

            NextDay();
            Assert.Equal(1, UnpavedCount);
            NextDay();
            Assert.Equal(0, UnpavedCount);
            // When the tile's wear runs out, its footprints are taken off as well.
            Assert.False(HasFootprints(5, 5));
        }

        [Fact]
        public void RemovedGroundLosesItsFootprints()
        {
            Engine.Frame();
            Walk(5, 5);
            // (-1, 3) lies outside the grid, yet it still counts toward the worn total of 2.
            Walk(-1, 3);
            Engine.Frame();
            Assert.Equal(2, UnpavedCount);

            CommonEcs.Signal.Dispatch(Entities, new RemoveUnpavedGround(new int2(5, 5)));
            // Off the lot there are no footprints to take off; an unworn tile has nothing to remove.
            CommonEcs.Signal.Dispatch(Entities, new RemoveUnpavedGround(new int2(-1, 3)));
            CommonEcs.Signal.Dispatch(Entities, new RemoveUnpavedGround(new int2(7, 7)));
            // The removals take effect on the next frame; only then is the count checked.
            Engine.Frame();
            Assert.Equal(0, UnpavedCount);
            Assert.False(HasFootprints(5, 5));
        }

        [Fact]
        public void UnpavedGroundIsSavedAndLoadedWithTheDaysItHasLeft()
        {
            Engine.Frame();
            // The scene's own handler, which both writes the save and reads it back.
            var handler = Find<UnpavedGroundHandler>();
            Walk(5, 5);
            Walk(8, 2);
            Engine.Frame();
            // One transition passes before saving, so the saved tiles have one day used. After
            // loading they survive one more (count 2) and go on the second (count 0), three in
            // all, as in the first test.
            NextDay();

            var xml = new StringWriter();
            // The writer is disposed at the end of the using block, which flushes it before
            // xml.ToString() reads the text.
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                // Wrapped in its own element, so FindFirstNodeInChildren hands Deserialize the
                // same node shape that a save holds.
                writer.WriteStartElement("UnpavedGround");
                handler.Serialize(writer);
                writer.WriteEndElement();
            }
            SimpleXmlNode saved = SimpleXmlReader.Read(xml.ToString()).FindFirstNodeInChildren("UnpavedGround");

            // A load clears the school first; a save without ground leaves none.
            Walk(9, 9);
            Engine.Frame();
            // The frame after CLEAR_ALL lets the clearing take effect before the count and the
            // footprints are checked.
            GameSignals.CLEAR_ALL.Dispatch();
            Engine.Frame();
            Assert.Equal(0, UnpavedCount);
            Assert.False(HasFootprints(5, 5));
            // A node with no children restores nothing, so the count stays 0.
            handler.Deserialize(new SimpleXmlNode("UnpavedGround"));
            Assert.Equal(0, UnpavedCount);

            handler.Deserialize(saved);
            // The footprints show only after a frame. (9, 9) was walked after the save, so it is
            // not restored.
            Engine.Frame();
            Assert.Equal(2, UnpavedCount);
            Assert.True(HasFootprints(5, 5));
            Assert.True(HasFootprints(8, 2));
            Assert.False(HasFootprints(9, 9));
            NextDay();
            Assert.Equal(2, UnpavedCount);
            NextDay();
            Assert.Equal(0, UnpavedCount);
        }

        [Fact]
        public void MoveByDurationMovesATransformOverItsDuration()
        {
            Engine.Frame();
            var mover = new GameObject("Mover");
            // GameObjectEntity gives the GameObject its entity, which the move systems act on.
            Entity entity = mover.AddComponent<GameObjectEntity>().Entity;
            // The mover's prefab gives its entity the move and the timer.
            Entities.AddComponentData(entity, new Move());
            Entities.AddComponentData(entity, new DurationTimer());
            var fsm = new Fsm("Mover");
            FsmState moving = fsm.AddState("Moving");
            FsmState arrived = fsm.AddState("Arrived");
            // The action belongs to the Moving state. The last argument of Init names the event it
            // sends when done, which the Arrived transition below takes.
            var move = new MoveByDuration(moving, "Default");
            moving.AddAction(move);
            moving.AddTransition("Arrived", arrived);
            // "Move" leads back from Arrived to Moving, which the zero-duration case uses.
            arrived.AddTransition("Move", moving);

            // From (0, 0, 0) to (10, 0, 0) over one second.
            move.Init(mover.transform, new Vector3(0, 0, 0), new Vector3(10, 0, 0), 1f, "Arrived");
            fsm.Start("Moving");
            // Each pass steps the engine and then lets the state machine update the action.
            for (int i = 0; i < 15; i++)
            {
                Engine.Frame();
                fsm.Update();
            }
            // x = 5 is halfway, so the fifteen frames must add up to half of the one-second
            // duration; it is compared to two decimal places.
            Assert.Equal(5f, mover.transform.position.x, 2);
            // The entity carries Active while the move is under way.
            Assert.True(Entities.HasComponent<Active>(entity));
            while (fsm.GetCurrentState() == moving)
            {
                Engine.Frame();
                fsm.Update();
            }
            // On arrival the position is exactly the target, not an interpolated value near it.
            Assert.Equal(new Vector3(10, 0, 0), mover.transform.position);
            Engine.Frame();
            // Active is taken off only after one more frame.
            Assert.False(Entities.HasComponent<Active>(entity));

            // No duration: it is there at once, without the systems.
            move.Init(mover.transform, new Vector3(2, 2, 0), new Vector3(4, 4, 0), 0f, "Arrived");
            // Sending "Move" enters Moving, and with a zero duration the action jumps to the
            // target and sends "Arrived" within the same call.
            fsm.SendEvent("Move");
            Assert.Same(arrived, fsm.GetCurrentState());
            Assert.Equal(new Vector3(4, 4, 0), mover.transform.position);
            Engine.Frame();
            // The entity never becomes Active for a zero-duration move.
            Assert.False(Entities.HasComponent<Active>(entity));
        }

        [Fact]
        public void CloudsDriftWithWorldTimeAndShowAsTheCameraZoomsOut()
        {
            Engine.Frame();
            var clouds = Find<CloudsHandler>();
            // Material and quad are read from private fields of the handler.
            var material = Get<Material>(clouds, "material");
            var quad = Get<MeshRenderer>(clouds, "quad");
            var camera = GameObject.Find("WorldCamera").GetComponent<Camera>();
            Assert.True(quad.gameObject.activeSelf);
            Assert.Equal("Clouds", quad.sortingLayerName);

            // From a known offset: against the default direction (0.5, 1), at 0.1 a second.
            Engine.SetField(clouds, "position", Vector2.zero);
            Engine.Frame();
            // The direction (0.5, 1) has length √1.25 ≈ 1.118, so one frame moves the offset by
            // −0.1·dt·0.447 in x and −0.1·dt·0.894 in y, checked to six decimals.
            Assert.Equal(-0.1f * Time.deltaTime * 0.5f / Mathf.Sqrt(1.25f), material.GetFloat("_offsetX"), 6);
            Assert.Equal(-0.1f * Time.deltaTime * 1f / Mathf.Sqrt(1.25f), material.GetFloat("_offsetY"), 6);
            // Visibility is InverseLerp(0.5, 1.8, size): clamped to 0 at size 0.5 or below and to
            // 1 at 1.8 or above. A size of 2 gives 1 and a size of 0.4 gives 0 below.
            Assert.Equal(Mathf.InverseLerp(0.5f, 1.8f, Host.WorldScene.WORLD_CAMERA_SIZE), material.GetFloat("_visibility"), 4);
            camera.orthographicSize = 2f;
            Engine.Frame();
            Assert.Equal(1f, material.GetFloat("_visibility"));
            camera.orthographicSize = 0.4f;
            Engine.Frame();
            Assert.Equal(0f, material.GetFloat("_visibility"));

            // Paused, the clouds stand still; turned off in the settings, they are hidden.
            GameSignals.PAUSE.Dispatch();
            // The offset is taken while paused and must be unchanged after a frame.
            float x = material.GetFloat("_offsetX");
            Engine.Frame();
            Assert.Equal(x, material.GetFloat("_offsetX"));
            GameSignals.PLAY.Dispatch();
            // Hiding the clouds in the settings turns off the quad's GameObject, and the offset
            // does not move on.
            GameSignals.APPLY_CLOUDS_SETTINGS_TOGGLE.Dispatch(new VideoSettingsParameter(false));
            Engine.Frame();
            Assert.False(quad.gameObject.activeSelf);
            Assert.Equal(x, material.GetFloat("_offsetX"));
        }

        [Fact]
        public void ThemeAnswersColoursAndIconsByTheirIds()
        {
            Engine.Frame();
            // "FundsText" maps to the first theme colour.
            Assert.Equal(Host.WorldScene.THEME_COLORS[0].color, GameQueries.GET_GAME_COLOR.Execute("FundsText"));
            Assert.Equal("Sanitation", GameQueries.GET_GAME_ICON.Execute("Sanitation").name);
            // An unknown icon id yields null, while an unknown colour id throws an
            // ArgumentException.
            Assert.Null(GameQueries.GET_GAME_ICON.Execute("Unknown"));
            Assert.Throws<ArgumentException>(() => GameQueries.GET_GAME_COLOR.Execute("Unknown"));
        }

        [Fact]
        public void LoadingScreenShowsARandomPictureUntilTheTitleCloses()
        {
            PassSplash();
            var image = Find<RandomImageOnSignal>().GetComponent<RawImage>();
            var texture = (Texture2D)image.texture;
            Assert.Contains(texture.name, Host.WorldScene.LOADING_ART_FILES);
            // The chosen art must be one of the listed files, at 16 × 9.
            Assert.Equal((16, 9), (texture.width, texture.height));

            Find<TitleScreenHandler>().StartSandboxMode();
            Engine.RunFor(1.2f);
            // Unity's Object converts to false once destroyed, so this checks that the texture was
            // destroyed within 1.2 seconds of the title screen closing.
            Assert.False(texture);
        }

        [Fact]
        public void StudentsWalkingTheLawnWearItNotTheFloorAndItRecoversDaysLater()
        {
            PassSplash();
            NewGame();
            // A floored classroom far from the entrance: its students walk there over the lawn.
            for (int x = 20; x <= 25; x++)
            {
                for (int y = 20; y <= 25; y++)
                {
                    Host.Program.Execute($"object ConcreteTile {x} {y}");
                }
            }
            foreach (string line in new[] { "zone ClassroomZone 20 20 25 25", "object StudentChair 20 20", "object StudentChair 21 20", "object OfficeTable 20 23",
                "object Chalkboard 20 25", "AddStudents 1 2", "signal START_SCHOOL_YEAR", "period Math 6 16 22 22" })
            {
                Host.Program.Execute(line);
            }
            // Steps of one second; 60 × 7 = 420 seconds of engine time.
            Time.fixedStep = 1f;
            Engine.RunFor(60f * 7);
            int worn = UnpavedCount;
            // More than 100 tiles must be worn by then.
            Assert.True(worn > 100);
            // The system's map is read directly, to check which tiles it holds.
            var map = Unity.Entities.World.DefaultGameObjectInjectionWorld.GetOrCreateSystem<UnpavedGroundManagerSystem>().Map;
            for (int x = 20; x <= 25; x++)
            {
                for (int y = 20; y <= 25; y++)
                {
                    // No floored classroom tile may be in the map.
                    Assert.False(map.ContainsKey(new int2(x, y)));
                }
            }
            // Four days later (a game minute a second), in class all day, what they walked has recovered.
            Time.fixedStep = 60f;
            Engine.RunFor(60f * 24 * 4);
            Time.fixedStep = Host.Program.STEP;
            Assert.True(UnpavedCount < worn);
        }
    }
}
