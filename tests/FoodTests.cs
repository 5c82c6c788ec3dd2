/*
 * Tests for kitchens, cafeterias, delivery zones and student food fights. Each test drives the
 * game through text commands sent to Host.Program.Execute, which build zones, place objects, add
 * students and switch input modes. It then reads private fields of the UI panels and agents
 * through Get<T> and asserts on label texts, kitchen food quality, planned GOAP actions and
 * projectile positions. BuildCanteen sets up the shared kitchen, cafeteria and classroom chain
 * that three tests start from. The World base class supplies Find, Get, Record, Engine, NewGame
 * and SaveAndLoad.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using Common;
using Common.Query;
using Common.Xml;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The food: kitchens and their link mini panel, the kitchen, cafeteria and delivery
    /// zone panels with the food quality picker, and the students' food fights.
    /// </summary>
    public class FoodTests : World
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so every test starts past the splash screen.
        /// </summary>
        public FoodTests()
        {
            PassSplash();
        }

        private static void Run(string line) => Host.Program.Execute(line);

        /// <summary>
        /// Gets the zone back from the tile at the first corner, so the command must create a zone
        /// that covers (x1, y1); CreateZone("KitchenZone", 10, 10, 13, 13) returns the zone of tile
        /// (10, 10).
        /// </summary>
        private static Zone CreateZone(string type, int x1, int y1, int x2, int y2)
        {
            Run($"zone {type} {x1} {y1} {x2} {y2}");
            return TileUtils.ResolveTileGrid().GetTile(x1, y1).Zone;
        }

        /// <summary>
        /// A left-button drag that starts and ends on the same tile acts as a single click on that
        /// tile.
        /// </summary>
        private static void Click(int x, int y) => Host.Program.Drag($"{x} {y} {x} {y}", KeyCode.Mouse0);

        /// <summary>A usable kitchen, a cafeteria linked to it, and a classroom of two students linked to the cafeteria.</summary>
        private static (Zone kitchen, Zone cafeteria) BuildCanteen()
        {
            Zone kitchen = CreateZone("KitchenZone", 10, 10, 13, 13);
            // The refrigerator is what the tests treat as making a kitchen usable; a kitchen zone
            // without one cooks FoodQuality.NONE.
            Run("object Refrigerator 10 10");
            Zone cafeteria = CreateZone("CafeteriaZone", 20, 10, 24, 14);
            CreateZone("ClassroomZone", 30, 10, 34, 14);
            Run("object StudentChair 30 10");
            Run("object StudentChair 31 10");
            Run("object OfficeTable 30 13");
            Run("object Chalkboard 32 14");
            // Two students, which gives the "2/day" usage that the kitchen and cafeteria panels
            // are expected to show.
            Run("AddStudents 1 2");
            Run("mode KitchenToCafeteriaLink");
            // (22, 12) lies inside the cafeteria's 20..24 by 10..14 rectangle, so this click lands
            // on it while the kitchen-to-cafeteria link mode is on.
            Click(22, 12);
            Run("mode CafeteriaToClassroomLink");
            // (32, 12) lies inside the classroom's 30..34 by 10..14 rectangle.
            Click(32, 12);
            // Leaves link mode so that later clicks do not make more links.
            Run("mode Nothing");
            return (kitchen, cafeteria);
        }

        /// <summary>
        /// Reads the private Text field with the given name off the panel and returns its shown
        /// string.
        /// </summary>
        private static string Label(Component panel, string field) => Get<Text>(panel, field).text;

        /// <summary>
        /// The list of entries behind the "GetAllStudents" query.
        /// </summary>
        private static List<Student> Students() => QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").ListEntries;

        /// <summary>
        /// Returns the name of the action at the agent's private actionIndex in its private plan.
        /// It gives null when the plan is null and throws when the index is outside the plan.
        /// </summary>
        private static string CurrentAction(Component character)
        {
            var agent = character.GetComponent<GoapAgent>();
            return Get<List<GoapAction>>(agent, "plan")?[Get<int>(agent, "actionIndex")].Name;
        }

        [Fact]
        public void AKitchenZoneKeepsAKitchenWhoseLinkPanelCountsItsLinksAndCooks()
        {
            Zone kitchen = CreateZone("KitchenZone", 10, 10, 13, 13);
            Run("object Refrigerator 10 10");
            Zone cafeteria = CreateZone("CafeteriaZone", 20, 10, 24, 14);
            // GET_KITCHEN maps a kitchen zone to the Kitchen whose Zone is that same object, and
            // returns null for a zone of another kind.
            Assert.Same(kitchen, KitchenZoneManager.GET_KITCHEN.Execute(kitchen).Zone);
            Assert.Null(KitchenZoneManager.GET_KITCHEN.Execute(cafeteria));

            Run("mode KitchenToCafeteriaLink");
            Click(22, 12);
            // The link panels manager keeps one mini panel per zone in its private map; the cast
            // throws if the kitchen's panel is not a KitchenZoneLinkPanel.
            var panel = (KitchenZoneLinkPanel)Get<Dictionary<Zone, ZoneLinkMiniPanel>>(Find<ZoneLinkPanelsManager>(), "map")[kitchen];
            Assert.Equal("1", Label(panel, "linksCountLabel"));
            // No cooks have been hired, so the count stays at zero even though a link exists.
            Assert.Equal("0", Label(panel, "cooksCountLabel"));
        }

        [Fact]
        public void TheKitchenPanelShowsItsCostsAndUsageAndCyclesTheFoodQualityTheKitchenKeeps()
        {
            (Zone kitchen, _) = BuildCanteen();
            // The list that Record returns for FOOD_QUALITY_CHANGED, counted after the first
            // click.
            List<string> changes = Record(GameSignals.FOOD_QUALITY_CHANGED);
            // Tile (11, 11) lies inside the kitchen zone at 10..13.
            Run("signal OPEN_KITCHEN_DETAILS 11 11");
            var panel = Find<KitchenDetailsPanel>();
            Assert.Equal("$5/day", Label(panel, "electricityCostLabel"));
            Assert.Equal("$0/day", Label(panel, "waterCostLabel"));
            // A meal a day for each student of the classroom linked to the kitchen's cafeteria.
            Assert.Equal("2/day", Label(panel, "dailyUsageLabel"));
            var selector = Find<FoodQualitySelectorHandler>();
            Assert.Equal("Basic", Label(selector, "selectedOption"));

            // Moves the picker from Basic, the default shown above, to Standard. The change lands
            // on the Kitchen that GET_KITCHEN returns for this zone.
            Run("pointer click NextFoodQuality");
            Kitchen kept = KitchenZoneManager.GET_KITCHEN.Execute(kitchen);
            Assert.Same(FoodQuality.STANDARD, kept.FoodQuality);
            Assert.Equal("$20/Day", Label(selector, "costPerDay"));
            Assert.Equal("0", Label(selector, "healthEffect"));
            Assert.Equal("Standard food", selector.GetComponent<PointerFollowingTooltipDispatcher>().Title);
            Assert.Equal(2, changes.Count);
            // Both ends wrap.
            Run("pointer click NextFoodQuality");
            // Standard, Next gives Superior and Next again gives Basic, so the cycle is Basic,
            // Standard, Superior; Previous from Basic then goes back to Superior.
            Run("pointer click NextFoodQuality");
            Assert.Same(FoodQuality.BASIC, kept.FoodQuality);
            Run("pointer click PreviousFoodQuality");
            Assert.Same(FoodQuality.SUPERIOR, kept.FoodQuality);

            // Typed text on the open kitchen panel becomes the zone's name.
            Run("type KitchenDetailsPanel Galley");
            Assert.Equal("Galley", kitchen.Name);

            // A kitchen that is not usable cooks no food, whatever is picked.
            Zone bare = CreateZone("KitchenZone", 40, 10, 42, 12);
            Run("signal OPEN_KITCHEN_DETAILS 41 11");
            Run("pointer click NextFoodQuality");
            // The picker moved, yet the kitchen without a refrigerator still reports NONE.
            Assert.Same(FoodQuality.NONE, KitchenZoneManager.GET_KITCHEN.Execute(bare).FoodQuality);
        }

        [Fact]
        public void TheCafeteriaPanelShowsItsKindAndMealsAndClosesOnALoad()
        {
            (_, Zone cafeteria) = BuildCanteen();
            // Counts how often the close signal fires, so a later load can be checked to close the
            // panel exactly once.
            List<string> closed = Record(GameSignals.CLOSE_CAFETERIA_DETAILS);
            Run("signal OPEN_CAFETERIA_DETAILS 21 11");
            var panel = Find<CafeteriaDetailsPanel>();
            Assert.Equal("Cafeteria", Label(panel, "headerLabel"));
            Assert.Equal("2/day", Label(panel, "dailyUsageLabel"));

            // The header is read on opening, so the panel is opened again after the flag changes
            // for the new header to show.
            cafeteria.StaffOnly = true;
            Run("signal OPEN_CAFETERIA_DETAILS 21 11");
            Assert.Equal("Staff Cafeteria", Label(panel, "headerLabel"));

            // The start of a load must close the open cafeteria panel, giving exactly one close.
            Run("signal DESERIALIZATION_STARTED");
            Assert.Single(closed);
        }

        [Fact]
        public void TheDeliveryPanelCountsTheCratesAndTheirCostAtTheKitchensQualitiesAsTheyCome()
        {
            // Starts a new game so that the crate count and daily cost build only on what this
            // test makes.
            NewGame();
            Zone kitchen = CreateZone("KitchenZone", 10, 10, 13, 13);
            Run("object Refrigerator 10 10");
            // A second refrigerator in the same kitchen.
            Run("object Refrigerator 12 10");
            // Sets the quality directly on the Kitchen, not through the panel, so it is already
            // set when the delivery comes.
            KitchenZoneManager.GET_KITCHEN.Execute(kitchen).SetFoodQuality(FoodQuality.SUPERIOR);
            // A kitchen that is not usable does not count in the average.
            CreateZone("KitchenZone", 40, 10, 42, 12);
            CreateZone("DeliveryZone", 20, 10, 24, 14);
            Run("signal OPEN_DELIVERY_DETAILS 21 11");
            var panel = Find<DeliveryZoneDetailsHandler>();
            Assert.Equal("0", Label(panel, "deliveryFoodCratesCount"));

            // The food truck comes at seven.
            Engine.RunFor(62);
            Assert.Equal("2", Label(panel, "deliveryFoodCratesCount"));
            Assert.Equal("$70/Day", Label(panel, "dailyCost"));
        }

        [Fact]
        public void AtLunchStudentsThrowFoodAtAClassmateNearThemWhoThrowsBack()
        {
            CreateZone("ClassroomZone", 30, 10, 34, 14);
            Run("object StudentChair 30 10");
            Run("object StudentChair 31 10");
            Run("object OfficeTable 30 13");
            Run("object Chalkboard 32 14");
            Run("AddStudents 1 2");
            Run("period Lunch 6 8 32 12");
            Engine.RunFor(1);

            // One fight component per student; the two lookups below throw unless at least one
            // student is a victim and at least one is not.
            FoodFightActorComponent[] fighters = Students().Select(student => student.GetComponent<FoodFightActorComponent>()).ToArray();
            FoodFightActorComponent thrower = fighters.First(fighter => !fighter.IsVictim);
            FoodFightActorComponent victim = fighters.First(fighter => fighter.IsVictim);
            // The thrower's current plan step starts the fight, and the victim's current plan step
            // answers it.
            Assert.Equal("StartFoodFight", CurrentAction(thrower));
            Assert.Equal("CounterThrowFood", CurrentAction(victim));
            Assert.True(victim.VictimStudent.IsSome);

            // Projectiles fly between them in world time, each landing on its target.
            Transform pool = Find<FoodProjectilePool>().transform;
            bool hit = false;
            // Steps up to 300 frames and stops as soon as any pooled projectile is within 0.01
            // units of the victim's world position.
            for (int frame = 0; frame < 300 && !hit; frame++)
            {
                Engine.Frame();
                hit = Enumerable.Range(0, pool.childCount).Select(pool.GetChild)
                    .Any(projectile => (projectile.position - victim.Character.WorldPosition).magnitude < 0.01f);
            }
            Assert.True(hit);
            // After the hit the pool holds two projectiles, one for each thrower.
            Assert.Equal(2, pool.childCount);

            // The victim's brain ranks the throw back first at meal time only.
            var agent = victim.GetComponent<GoapAgent>();
            // The condition id is looked up in the victim agent's own domain, so it is compared
            // with ids from that same agent's goal list.
            ConditionId counterThrow = Get<GoapDomain>(agent, "domain").GetConditionId(Host.FoodScene.COUNTER_THREW_FOOD);
            Assert.Equal(counterThrow, Get<List<ConditionId>>(agent, "goals")[0]);
            // With the schedule emptied and the goals rebuilt, the counter throw drops out of the
            // goal list, which ties that goal to the meal period.
            victim.Schedule.Clear();
            victim.GetComponent<GoalSelector>().ClearAndReplan();
            Assert.DoesNotContain(counterThrow, Get<List<ConditionId>>(agent, "goals"));
        }

        [Fact]
        public void AKitchensFoodQualityIsSavedAndComesBackWithTheLoad()
        {
            NewGame();
            Zone kitchen = CreateZone("KitchenZone", 10, 10, 13, 13);
            KitchenZoneManager.GET_KITCHEN.Execute(kitchen).SetFoodQuality(FoodQuality.SUPERIOR);

            // The callback sets BASIC, yet SUPERIOR is expected afterwards, so the value that
            // remains is the saved one and not the callback's change.
            SaveAndLoad(() => KitchenZoneManager.GET_KITCHEN.Execute(kitchen).SetFoodQuality(FoodQuality.BASIC));
            // The zone is looked up again from a tile inside it instead of using the reference
            // taken before the load.
            kitchen = TileUtils.ResolveTileGrid().GetTile(11, 11).Zone;
            Assert.Same(FoodQuality.SUPERIOR, KitchenZoneManager.GET_KITCHEN.Execute(kitchen).FoodQuality);
        }

        [Fact]
        public void ALoneStudentAtLunchFindsNoVictimAndThrowsNothing()
        {
            CreateZone("ClassroomZone", 30, 10, 34, 14);
            Run("object StudentChair 30 10");
            Run("object OfficeTable 30 13");
            Run("object Chalkboard 32 14");
            // One student alone in the classroom, so no classmate can become the victim.
            Run("AddStudents 1 1");
            Run("period Lunch 6 8 32 12");
            Engine.RunFor(1);
            Assert.False(Students()[0].GetComponent<FoodFightActorComponent>().HasVictim);
            // No throw took place, so the pool has no projectiles.
            Assert.Equal(0, Find<FoodProjectilePool>().transform.childCount);
        }
    }
}
