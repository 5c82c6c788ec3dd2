/*
 * Checks character bodies, desk use counts, character selection, camera following, the oval track,
 * the pool, the court stands and the chalkboards by driving the game through the host's text
 * commands and dispatched signals. Each test builds a scene with zone, object, hire and period
 * commands. It then advances the loop with Engine frames or the clock helpers and asserts on
 * components, signal parameters and sprite entities. RunUntilHour and RunUntil are the only ways
 * the tests wait for scheduled behaviour. Remove stands in for the demolish tool by dispatching
 * the same removal signal with one object.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Com.LuisPedroFonseca.ProCamera2D;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The characters' bodies and the objects they use (desk work with its clip and use
    /// count), the character selection and the camera's following, the oval track's joggers and
    /// instructor, the pool's swimmers and dividers, the court's stands and the chalkboards.
    /// </summary>
    public class BodiesAndTrackTests : World
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so each Fact starts from a game
        /// that is already past the splash.
        /// </summary>
        public BodiesAndTrackTests()
        {
            PassSplash();
        }

        /// <summary>
        /// Runs the command lines in the given order. A later line can depend on an earlier one,
        /// such as a drag that needs the mode set just before it.
        /// </summary>
        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        /// <summary>
        /// GameObject.Find only sees active objects and returns null when none has the name, which
        /// the hover check at the end of the selection test relies on.
        /// </summary>
        private static GameObject Named(string name) => GameObject.Find(name);

        /// <summary>
        /// Tests compare this text against action names such as "Work", "JogAtOvalTrack" and
        /// "SwimInPool".
        /// </summary>
        private static string Action(GameObject character) => character.GetComponent<Character>().ActionDescription;

        /// <summary>Runs the clock, a game minute a frame, to a quarter past the hour.</summary>
        private static void RunUntilHour(int hour)
        {
            Time.fixedStep = 1f;
            // If the requested hour is already the current one, no frame runs here and only the
            // fifteen-unit run follows.
            while (GameQueries.GET_HOUR.Execute() != hour)
            {
                Engine.Frame();
            }
            // This runs before the step is restored, so the fifteen units pass at the same
            // one-per-frame pace as the loop above.
            Engine.RunFor(15f);
            Time.fixedStep = Host.Program.STEP;
        }

        /// <summary>The sprite entities of the world that show the sprite.</summary>
        private static int SpriteEntities(string spriteId)
        {
            EntityManager manager = Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager;
            // The Entity.Null check skips wrappers whose entity has been released, so
            // GetComponentData is only asked for live entities. For example, a placed pool gives
            // three wrappers with "SwimmingPoolDiv1" and a count of 3.
            return Engine.FindObjectsOfType<Common.PackedSpriteWrapper>()
                .Count(wrapper => wrapper.SpriteEntity != Entity.Null && manager.GetComponentData<CommonEcs.LayeredSprite>(wrapper.SpriteEntity).spriteId == spriteId);
        }

        /// <summary>Runs the loop, a frame at a time, until the condition holds (at most a game hour).</summary>
        private static void RunUntil(System.Func<bool> condition)
        {
            // The condition is checked before every frame, so a condition that already holds runs
            // no frame at all.
            for (float time = 0f; !condition() && time < 60f; time += Host.Program.STEP)
            {
                Engine.Frame();
            }
            // Checking again after the loop makes a timeout fail the test instead of letting it
            // fall through.
            Assert.True(condition());
        }

        /// <summary>The demolish tool's removal of the object.</summary>
        private static void Remove(ObjectData objectData)
        {
            Common.Signal.Signal remove = GameSignals.REMOVE_OBJECT;
            // The signal object is shared, so parameters left from an earlier dispatch are cleared
            // before the object is added.
            remove.ClearParameters();
            remove.AddParameter("ObjectData", objectData);
            remove.Dispatch();
        }

        /// <summary>An accountant working in a usable office from (10, 10), its desk at (10, 10).</summary>
        private static GameObject AccountantAtWork(params string[] more)
        {
            // The one-tile drag at (11, 11) hires the accountant inside the zone, and "mode
            // Nothing" drops the hire tool so later commands start with no tool.
            Execute("zone OfficeZone 10 10 14 14", "object AdminTable 10 10", "object Fax 12 10", "object FileCabinet 10 12", "mode HireAccountant", "drag 11 11 11 11", "mode Nothing");
            GameObject accountant = Named("Accountant");
            // The caller's extra commands run after the hire but before the clock moves, so a
            // second office they build is ready before seven.
            Execute(more);
            RunUntilHour(7);
            Assert.Equal("Work", Action(accountant));
            return accountant;
        }

        [Fact]
        public void AnOfficeWorkersBodyLoopsItsClipAtWorkAndStopsItCentredAfter()
        {
            var body = AccountantAtWork().GetComponent<BodyAnimation>();
            Assert.True(body.IsAnimating);
            // Still animating a full minute later shows that the clip loops rather than playing
            // once.
            Engine.RunFor(60f);
            Assert.True(body.IsAnimating);

            // By one o'clock the accountant is no longer working. The clip has stopped and the
            // body's bodyTransform has been put back to a zero local offset.
            RunUntilHour(13);
            Assert.False(body.IsAnimating);
            Assert.Equal(Vector3.zero, Get<Transform>(body, "bodyTransform").localPosition);
        }

        [Fact]
        public void TheDeskCountsItsUsesFromItsSlotAndTheNewDayResetsThem()
        {
            // A lawyer in an office of its own works at its desk too.
            GameObject accountant = AccountantAtWork("zone OfficeZone 20 10 24 14", "object AdminTable 20 10", "object Fax 22 10", "object FileCabinet 20 12", "mode HireLawyer", "drag 21 11 21 11", "mode Nothing");
            // Each desk has been used once by the time both staff are at work: the accountant's at
            // (10, 10) and the lawyer's at (20, 10).
            Assert.Equal(2, Find<UseCountTrackerManager>().Instances.Count(counter => counter.UseCount == 1));
            // It works from the desk's slot, the tile behind it, which it remembers.
            CharacterSlot slot = CharacterSlotManager.GET_CHARACTER_SLOT_AT_TILE_POSITION.Execute(new Common.Math.IntVector2(10, 11));
            // The slot the accountant remembers under DESK_SLOT is the same object the slot
            // manager returns for (10, 11), one tile above the desk's (10, 10).
            Assert.Same(slot, accountant.GetComponent<Character>().GetRememberedSlot(Host.BodiesScene.DESK_SLOT));
            Assert.Equal(new Common.Math.IntVector2(10, 11), TileUtils.ResolveTileGrid().ResolveTileAtWorld(accountant.transform.position).Position);
            // The tracker is reached through the slot's "AdminTable" entry, which shows that the
            // slot keeps a link to its desk object.
            UseCountTracker tracker = slot.GetEntry("AdminTable").ObjectData.GetComponent<UseCountTracker>();
            Assert.Equal(1, tracker.UseCount);

            // A single day-change dispatch sets every tracker the manager holds back to zero.
            GameSignals.DAY_CHANGED.Dispatch();
            Assert.All(Find<UseCountTrackerManager>().Instances, counter => Assert.Equal(0, counter.UseCount));

            // A removed desk takes its slot with it.
            Remove(tracker.ObjectData);
            // After removal the slot query for (10, 11) returns null, the tracker leaves the
            // manager's list and the desk's ObjectData is inactive.
            Assert.Null(CharacterSlotManager.GET_CHARACTER_SLOT_AT_TILE_POSITION.Execute(new Common.Math.IntVector2(10, 11)));
            Assert.DoesNotContain(tracker, Find<UseCountTrackerManager>().Instances);
            Assert.False(tracker.ObjectData.Active);
        }

        [Fact]
        public void SavedUseCountsComeBackToTheirObjectsWhenTheyArePlacedAfterTheLoad()
        {
            Execute("object AdminTable 20 20");
            var manager = Find<UseCountTrackerManager>();
            // With one table placed, it owns the only tracker, at index 0.
            manager.Instances[0].UseCount = 4;
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                manager.Serialize(writer);
            }
            var node = new SimpleXmlNode("UseCountTrackerManager");
            var document = new XmlDocument();
            document.LoadXml("<r>" + text + "</r>");
            // Only each element's name and attributes are copied into the SimpleXmlNode tree. The
            // round trip therefore needs Serialize to keep its values in attributes of top-level
            // elements.
            foreach (XmlElement element in document.DocumentElement.ChildNodes)
            {
                var child = new SimpleXmlNode(element.Name);
                foreach (XmlAttribute attribute in element.Attributes)
                {
                    child.AddAttribute(attribute.Name, attribute.Value);
                }
                node.Children.Add(child);
            }

            // The count is cleared before Deserialize, so the 4 read afterwards can only have come
            // from the node.
            manager.Instances[0].UseCount = 0;
            manager.Deserialize(node);
            Assert.Equal(4, manager.Instances[0].UseCount);
            manager.Instances[0].UseCount = 0;
            // A table placed later gets its own tracker at index 1. The assertion shows that it
            // starts at 0 and takes nothing from the loaded data.
            Execute("object AdminTable 30 30");
            Assert.Equal(0, manager.Instances[1].UseCount);
        }

        [Fact]
        public void AClickOnAHoveredCharacterOpensItsContextPanelsUnlessSelectionIsOff()
        {
            Execute("AddStudents 1 1");
            GameObject student = Named("Student1");
            List<string> opened = Record(GameSignals.OPEN_STAFF_CONTEXT, GameSignals.OPEN_GOON_CONTEXT_PANEL, GameSignals.OPEN_PET_CONTEXT_PANEL, GameSignals.OPEN_TEACHER_CONTEXT);
            Execute("select Student1");
            // Record keeps the signals in dispatch order. Selecting a student sends all four
            // context signals in exactly this order.
            Assert.Equal(new[] { "OpenStaffContext", "OpenGoonContextPanel", "OpenPetContextPanel", "OpenTeacherContext" }, opened);
            Assert.Same(student, GameSignals.OPEN_TEACHER_CONTEXT.GetParameter("CharacterObject"));
            // The hover indicator is parented to the selected character's transform, and the name
            // label shows that character's LocalizedName.
            Assert.Same(student.transform, Named("HoverIndicator").transform.parent);
            Assert.Equal(student.GetComponent<Character>().LocalizedName, Named("SelectedName").GetComponent<UnityEngine.UI.Text>().text);

            opened.Clear();
            // With selection turned off, the same select command opens no panel.
            GameSignals.SET_ALLOW_CHARACTER_SELECTION.Dispatch(false);
            Execute("select Student1");
            Assert.Empty(opened);

            // A pointer off the lot hovers nothing.
            Input.mousePosition = new Vector3(-5000f, -5000f, 0f);
            Engine.Frame();
            // One frame after the pointer leaves the lot, the indicator can no longer be found by
            // name.
            Assert.Null(Named("HoverIndicator"));
        }

        [Fact]
        public void TheCameraFollowsTheSelectedStudentAndTheGameOverTargetAndLetsGoOnClose()
        {
            Execute("AddStudents 1 1");
            GameObject student = Named("Student1");
            ProCamera2D camera = ProCamera2D.Instance;
            // The first camera target is the pan target. Its horizontal influence drops to 0 while
            // a student is followed, and its vertical influence is back at 1 after the close.
            CameraTarget pan = camera.CameraTargets[0];
            Execute("select Student1");
            Assert.Equal(student.transform, camera.CameraTargets.Last().TargetTransform);
            Assert.Equal(0f, pan.TargetInfluenceH);

            GameSignals.CLOSE_STUDENT_PROFILE.Dispatch();
            // Closing the profile removes the follow target and leaves only the pan target.
            Assert.Single(camera.CameraTargets);
            Assert.Equal(1f, pan.TargetInfluenceV);

            var end = new GameObject("GameOverTarget");
            // The game-over target is appended after the pan target and is removed again when the
            // year changes.
            GameSignals.START_GAME_OVER_CUT_SCENE.Dispatch(new GameOverStartedParameter(end.transform, 2f));
            Assert.Equal(end.transform, camera.CameraTargets.Last().TargetTransform);
            GameSignals.YEAR_CHANGED.Dispatch();
            Assert.Single(camera.CameraTargets);
        }

        [Fact]
        public void StudentsJogTheirLaneAroundTheTrackAndTheInstructorStandsAtItsCentre()
        {
            Execute("zone OvalTrackZone 1 1 9 9", "object OvalTrack 5 5", "AddStudents 1 1");
            // The track sits at (5, 5), so distances are measured from the centre of that tile.
            Vector3 centre = TileUtils.ResolveTileGrid().WorldGrid.GetTileCenterWorldPosition(5, 5);
            // The 6 and 9 in this command match the TimeFrom and TimeTo given to the teacher's
            // entry below.
            Execute("period PE 6 9 5 5");
            GameObject student = Named("Student1");
            var traversal = student.GetComponent<OvalTrackTraversal>();
            RunUntil(() => student.GetComponent<Character>().HandsAnimation == "Running");
            Assert.Equal("JogAtOvalTrack", Action(student));
            // While running, the traversal's speed multiplier stays between 1 and 2.
            Assert.InRange(traversal.SpeedMultiplier, 1f, 2f);
            var seen = new HashSet<Vector3>();
            for (int i = 0; i < 20; i++)
            {
                Engine.RunFor(1f);
                float distance = (student.transform.position - centre).magnitude;
                // Within the lanes (1.2 to 3.2 from the centre) and a quarter tile of offset.
                Assert.InRange(distance, 0.9f, 3.5f);
                seen.Add(traversal.CurrentWaypointPosition);
            }
            // More than two distinct waypoints in twenty one-unit samples shows the student moving
            // on around the loop, not bouncing between two points.
            Assert.True(seen.Count > 2);

            // A teacher in a period there walks to the centre.
            Execute("mode OpenHireTeacher", "pointer click HireSelectedTeacher");
            Engine.Frame();
            var teacher = Find<Teacher>();
            var schedule = teacher.GetComponent<Schedule>();
            // The teacher is given the special zone of the student's current entry, so both are
            // scheduled at the same track.
            schedule.Add(new ScheduleEntry { SpecialZone = student.GetComponent<Schedule>().ResolveCurrentSchedule().SpecialZone, TimeFrom = 6, TimeTo = 9, SubjectId = "PE" });
            // Because the entry is added directly, the schedule is told the current hour and the
            // GOAP agent replans, in that order, so that the new entry takes effect.
            schedule.RememberTime(GameQueries.GET_HOUR.Execute());
            teacher.GetComponent<GoapBrain.GoapAgent>().Replan();
            Engine.RunFor(40f);
            Assert.Equal("InstructAtOvalTrack", Action(teacher.gameObject));
            // At the end the teacher is instructing and stands within 0.01 of the track's centre.
            Assert.True((teacher.transform.position - centre).magnitude < 0.01f);
        }

        [Fact]
        public void StudentsSwimInThePoolForTheirPeriodAndItsDividersAreSpriteEntities()
        {
            Execute("zone PoolZone 1 1 4 4", "object Pool 2 2", "AddStudents 1 1");
            // Placing the pool creates three divider sprite entities.
            Assert.Equal(3, SpriteEntities("SwimmingPoolDiv1"));
            Execute("period PE 6 8 2 2");
            GameObject student = Named("Student1");
            var character = student.GetComponent<Character>();
            var view = student.GetComponent<CharacterView>();
            // Hiding the body is used as the sign that the student has entered the water.
            RunUntil(() => !view.BodyVisible);
            Assert.Equal("SwimInPool", Action(student));
            Assert.False(view.BodyVisible);
            Assert.False(view.ShadowVisible);
            Assert.Equal("Swimming", character.HandsAnimation);

            // Out of the pool, the swimmer is moved back by the step that took it in.
            float swimX = character.WorldPosition.x;
            while (!view.BodyVisible)
            {
                Engine.Frame();
            }
            // The x position after leaving is compared to four decimal places: it is the x while
            // swimming minus GetIntoPool.X_OFFSET.
            Assert.Equal(swimX - GetIntoPool.X_OFFSET, character.WorldPosition.x, 4);
            // The period ends at eight. By then body and shadow are visible again and the hands
            // animation is cleared to null.
            RunUntilHour(8);
            Assert.True(view.BodyVisible);
            Assert.True(view.ShadowVisible);
            Assert.Null(character.HandsAnimation);

            Remove(TileUtils.ResolveTile(2, 2).Zone.GetObjects("Pool")[0]);
            // The count of 0 is read one frame after the pool's removal.
            Engine.Frame();
            Assert.Equal(0, SpriteEntities("SwimmingPoolDiv1"));
        }

        [Fact]
        public void ACourtsViewMakesAndRemovesItsTwoStandsWhoseQuadComesFromTheAtlas()
        {
            Execute("zone CourtZone 1 1 7 5", "object BasketballCourt 4 3");
            Assert.Equal(2, SpriteEntities("BasketballStand"));
            var handle = Find<BasketballStandView>().GetComponent<SpriteHandleWrapper>();
            var quad = Unity.Entities.World.DefaultGameObjectInjectionWorld.EntityManager.GetComponentData<CommonEcs.LayeredSprite>(handle.SpriteEntity);
            // The stand's quad takes the whole texture, from (0, 0) to (1, 1), and is two tiles
            // wide.
            Assert.Equal(new Vector2(0f, 0f), quad.uvMin);
            Assert.Equal(new Vector2(1f, 1f), quad.uvMax);
            Assert.Equal(2f * TileUtils.Grid.TileWorldWidth, quad.width);

            ObjectData court = TileUtils.ResolveTile(4, 3).Zone.GetObjects("BasketballCourt")[0];
            // Unlike the pool, the stands and the wrapper's entity are gone right after the
            // removal signal, with no frame in between.
            Remove(court);
            Assert.Equal(0, SpriteEntities("BasketballStand"));
            Assert.Equal(Unity.Entities.Entity.Null, handle.SpriteEntity);
            Assert.False(court.Active);
        }

        [Fact]
        public void ChalkboardsResetEachDayAndTheirPictureIsDrawnFromTheStreamingPath()
        {
            Execute("object Chalkboard 40 40");
            ObjectData chalkboard = TileUtils.ResolveTile(40, 40).GetItem("Objects").ObjectData;
            var animation = chalkboard.View.GetComponent<ObjectSpriteAnimation>();
            GameSignals.DAY_CHANGED.Dispatch();
            // A new day sets the chalkboard's sprite animation to "ResetChalkboard".
            Assert.Equal("ResetChalkboard", animation.CurrentAnimation);

            var picture = chalkboard.View.GetComponentInChildren<SpriteRenderer>();
            Assert.Equal("EmptySprite", picture.name);
            // The picture is a child SpriteRenderer named "EmptySprite" with a one-pixel-wide
            // texture. The sprite manager holds exactly one sprite, and it belongs to that
            // picture.
            Assert.Equal(1, picture.sprite.texture.width);
            Assert.Same(picture.gameObject, Find<Unify.SpriteManager>().Sprites.Single().client);
            // Path.Combine uses the platform's separator, so the suffix check holds on any OS.
            Assert.EndsWith(Path.Combine("BaseGame", "Tiles", "Chalkboard.png"), QuerySystem.Complete<string>(Start("GetTileStreamingPath", "ID", "Chalkboard")));
        }

        /// <summary>
        /// Starts a named query with a single parameter and returns it for QuerySystem.Complete to
        /// finish.
        /// </summary>
        private static IQueryRequest Start(string query, string key, object value)
        {
            IQueryRequest request = QuerySystem.Start(query);
            request.AddParameter(key, value);
            return request;
        }
    }
}
