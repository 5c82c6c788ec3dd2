using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The vehicles that come to the school on their own hours: the garbage truck.
    /// </summary>
    public class VehicleTests : World
    {
        public VehicleTests()
        {
            Engine.Frame();
        }

        private static void Execute(params string[] lines)
        {
            foreach (string line in lines)
            {
                Host.Program.Execute(line);
            }
        }

        /// <summary>Runs the clock minute by minute: a frame of one second is a game minute.</summary>
        private static void RunMinutes(int minutes)
        {
            Time.fixedStep = 1f;
            for (int i = 0; i < minutes; i++)
            {
                Engine.Frame();
            }
            Time.fixedStep = Host.Program.STEP;
        }

        /// <summary>The next morning at six, behind the calendar.</summary>
        private static void NextDay()
        {
            Execute("signal TRANSITION_TO_NEXT_DAY");
            Time.fixedStep = 0.25f;
            Engine.RunFor(5f);
            Time.fixedStep = Host.Program.STEP;
        }

        private static int ObjectCount(string name) => GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(name));

        private static Transform Truck() => GameObject.Find("TrashPickupTruck").transform;

        [Fact]
        public void GarbageTruckComesAtItsHourTakesTheBagsChargesTheFeeAndSellsTheRecyclables()
        {
            Execute("zone GarbageZone 20 6 22 8", "object TrashDumpster 20 6", "object TrashBag 21 7", "object TrashBag 22 7",
                "zone RecyclingZone 30 6 31 7", "object RecyclingBin 30 6", "object RecyclablesBag 31 7");
            var sounds = Record(GameSignals.PLAY_SFX_BY_STRING);
            var signals = Record(GameSignals.START_TRASH_COLLECTION, GameSignals.TRASH_COLLECTION_STARTED, GameSignals.TRASH_TRUCK_LEFT);
            NextDay();
            int funds = GameQueries.GET_FUNDS.Execute();
            Assert.Equal(Host.VehiclesScene.TRASH_PICKUP_HOUR, GameQueries.GET_TRASH_PICKUP_TIME.Execute());

            RunMinutes(3 * 60 + 8);
            // The truck stops on the road in front of the zone's middle, and honks three times.
            Assert.True(GameQueries.IS_TRASH_TRUCK_PARKED.Execute());
            Assert.Equal(new Vector2(21.5f, Host.VehiclesScene.ROAD_ROW + 0.5f), (Vector2)Truck().position);
            Assert.Equal(new IntVector2(21, Host.VehiclesScene.ROAD_ROW + 2), GameQueries.GET_TRASH_PICKUP_TILE.Execute());
            Assert.Equal(Enumerable.Repeat("GarbageTruckHonkExtras", 3), sounds.Select(sound => sound.id));
            Assert.Equal(new[] { "StartTrashCollection", "TrashCollectionStarted" }, signals);
            Assert.Equal(0, ObjectCount("TrashBag"));
            Assert.Equal(0, ObjectCount("RecyclablesBag"));

            // After the pickup's half hour it leaves: two bags at 10 each, recyclables worth 25.
            RunMinutes(40);
            Assert.False(GameQueries.IS_TRASH_TRUCK_PARKED.Execute());
            Assert.Equal("TrashTruckLeft", signals.Last());
            Assert.Equal(funds - 2 * 10 + 25, GameQueries.GET_FUNDS.Execute());
            Assert.Equal(0, GameQueries.GET_TRASH_BAG_FEE.Execute());
        }

        [Fact]
        public void GarbageTruckWaitsForAUsableGarbageZoneAndDropsThePickupOnceItsHourHasPassed()
        {
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            Execute("zone GarbageZone 20 6 22 8");
            Vector3 start = GameObject.Find("GarbageTruckStart").transform.position;
            NextDay();
            RunMinutes(3 * 60 + 10);
            // The zone has no dumpster: the truck waits at its start, trying again every two seconds.
            Assert.Equal(start, Truck().position);
            Assert.Single(NotificationManager.Notifications, notification => notification.text == "The garbage truck found no usable garbage zone.");
            Assert.True(tasks.Last(task => task.id == "NoGarbageZoneTask").active);

            Execute("object TrashDumpster 20 6");
            RunMinutes(10);
            Assert.True(GameQueries.IS_TRASH_TRUCK_PARKED.Execute());
            Assert.False(tasks.Last(task => task.id == "NoGarbageZoneTask").active);

            // The next day the dumpster is gone; past ten the day's pickup is dropped.
            NextDay();
            Zone zone = TileUtils.ResolveTileGrid().GetTile(20, 6).Zone;
            Signal remove = GameSignals.REMOVE_OBJECT;
            remove.ClearParameters();
            remove.AddParameter("ObjectData", zone.GetObjects("TrashDumpster")[0]);
            remove.Dispatch();
            RunMinutes(4 * 60 + 5);
            Execute("object TrashDumpster 20 6");
            RunMinutes(10);
            Assert.Equal(start.x, Truck().position.x);
        }

        [Fact]
        public void StoppedTrashCollectionSkipsTheComingDays()
        {
            Execute("zone GarbageZone 20 6 22 8", "object TrashDumpster 20 6", "StopGarbageCollection 1");
            NextDay();
            RunMinutes(3 * 60 + 10);
            Assert.False(GameQueries.IS_TRASH_TRUCK_PARKED.Execute());
            NextDay();
            RunMinutes(3 * 60 + 10);
            Assert.True(GameQueries.IS_TRASH_TRUCK_PARKED.Execute());
        }

        private static Transform FoodTruck() => GameObject.Find("FoodDeliveryTruck").transform;

        /// <summary>A usable kitchen with refrigerators along its first row, as a loaded school has.</summary>
        private static void BuildKitchen(int refrigerators)
        {
            Execute("zone KitchenZone 40 10 45 12");
            for (int i = 0; i < refrigerators; i++)
            {
                Execute($"object Refrigerator {40 + i} 10");
            }
        }

        [Fact]
        public void FoodTruckBringsTheCratesThatTheRefrigeratorsNeedAndLeavesOnceTheyAreCarriedOff()
        {
            NewGame();
            BuildKitchen(3);
            // One of the zone's three tiles already holds a crate.
            Execute("zone DeliveryZone 50 6 52 6", "object FoodCrate 52 6");
            var sounds = Record(GameSignals.PLAY_SFX_BY_STRING);
            var delivered = Record(GameSignals.FOOD_DELIVERED);
            var tasks = new List<Tile>();
            GameSignals.ADD_CARRY_FOOD_DELIVERY_TASK.AddListener(parameters => tasks.Add((Tile)parameters.GetParameter("Tile")));

            RunMinutes(60 + 8);
            Assert.Single(delivered);
            Assert.Equal(new Vector2(51.5f, Host.VehiclesScene.ROAD_ROW + 0.5f), (Vector2)FoodTruck().position);
            Assert.Equal(Enumerable.Repeat("DeliveryTruckHonkExtras", 3), sounds.Select(sound => sound.id));
            // Three refrigerators need a crate each, but only two tiles are free, and one crate is
            // there already: one crate is to be carried from behind the truck.
            Assert.Contains(NotificationManager.Notifications, notification => notification.text == "The delivery zone has no room for every food crate.");
            Assert.Equal(2, GameQueries.GET_FOOD_DELIVERY_STOCK_COUNT.Execute());
            Assert.Equal(3, GameQueries.GET_TOTAL_FOOD_DELIVERY_STOCK_COUNT.Execute());
            Assert.Equal(new IntVector2(51, Host.VehiclesScene.ROAD_ROW + 2), Assert.Single(tasks).Position);

            // The carriers take the crate, so the truck leaves before its half hour is over.
            GameSignals.GET_FOOD_DELIVERY_STOCK.Dispatch();
            RunMinutes(12);
            Assert.Equal((Vector2)GameObject.Find("FoodTruckStart").transform.position, (Vector2)FoodTruck().position);
            Assert.Equal(3, GameQueries.GET_TOTAL_FOOD_DELIVERY_STOCK_COUNT.Execute());
        }

        [Fact]
        public void FoodTruckStaysAwayWithoutAUsableKitchenAndWaitsForADeliveryZone()
        {
            NewGame();
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            Execute("AddStudents 1 25");
            RunMinutes(60 + 8);
            // No kitchen: nothing to deliver, and 25 students need two refrigerators.
            Assert.Equal((Vector2)GameObject.Find("FoodTruckStart").transform.position, (Vector2)FoodTruck().position);
            Assert.Equal("Add 2 more refrigerators to the kitchens.", tasks.Last(task => task.id == "NeedsRefrigeratorTask").text);

            BuildKitchen(1);
            Assert.True(tasks.Last(task => task.id == "NoDeliveryZoneTask").active);
            NextDay();
            RunMinutes(60 + 5);
            Assert.Equal(2, NotificationManager.Notifications.Count(notification => notification.text == "The food truck found no delivery zone."));

            // It tries again every two seconds within its hour, and comes once there is a zone.
            Execute("zone DeliveryZone 50 6 52 6");
            RunMinutes(10);
            Assert.Equal(51.5f, FoodTruck().position.x);
            Assert.False(tasks.Last(task => task.id == "NoDeliveryZoneTask").active);
            Assert.Equal("Add 1 more refrigerators to the kitchens.", tasks.Last(task => task.id == "NeedsRefrigeratorTask").text);
        }

        private static Zone ZoneAt(int x, int y) => TileUtils.ResolveTileGrid().GetTile(x, y).Zone;

        /// <summary>
        /// A loaded school (its entrance at the lot's right edge, where students come in) whose
        /// year has started, with a freshmen's bus stop near the entrance and two seats booked
        /// for the freshmen.
        /// </summary>
        private static Zone SchoolWithABusStop(int freshmen)
        {
            NewGame();
            Execute("mode FreshmenBusStopZone BusStopZone", "drag 150 6 152 8", "object BusStopSign 150 8", $"AddStudents 1 {freshmen}");
            Execute("pointer click IncreaseBusFreshmen", "pointer click IncreaseBusFreshmen", "pointer click ConfirmBusSeats");
            Execute("signal START_SCHOOL_YEAR");
            Time.fixedStep = 0.25f;
            Engine.RunFor(5f);
            Time.fixedStep = Host.Program.STEP;
            return ZoneAt(150, 6);
        }

        private static Student[] Students()
        {
            return QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").ListEntries.ToArray();
        }

        [Fact]
        public void RidersWalkToTheirStopAndBoardTheSchoolBusThatStopsThere()
        {
            Zone stop = SchoolWithABusStop(3);
            var assigned = Record(GameSignals.ASSIGNED_STUDENT_TO_BUS_STOP);
            var left = Record(GameSignals.SCHOOL_BUS_LEFT_THE_SCHOOL);
            var parkedAt = Record(GameSignals.SCHOOL_BUS_IS_PARKED_AT_BUS_STOP);
            RunMinutes(61);
            // At the drop-off hour the two booked seats go to two freshmen, who walk to the stop.
            Assert.Equal(new[] { 1, 1 }, assigned);
            Assert.Equal(0, GameQueries.GET_AVAILABLE_SCHOOL_BUS_SLOT_BY_YEAR_LEVEL.Execute(1));
            Student[] riders = Students().Where(student => student.SchoolBusRider.HasPreferredBusStop).ToArray();
            Assert.Equal(2, riders.Length);
            Assert.Equal(2, GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(stop.Id));
            // A walk that does not hang on each student's random speed (a slow one misses the bus).
            foreach (Student rider in riders)
            {
                rider.Character.MoveSpeed = 1f;
            }

            for (int minute = 0; minute < 60 && left.Count == 0; minute++)
            {
                RunMinutes(1);
            }
            Assert.Equal(new[] { stop.Id }, parkedAt);
            Assert.Single(left);
            // Both boarded at the bus's door, on the lot's tile behind the bus in front of the stop.
            Assert.All(riders, rider => Assert.False(rider.SchoolBusRider.HasPreferredBusStop));
            Assert.All(riders, rider => Assert.Equal(new IntVector2(151, Host.VehiclesScene.ROAD_ROW + 2), TileUtils.ResolveTile(rider.transform.position).Position));
            Assert.Equal(2, GameQueries.GET_AVAILABLE_SCHOOL_BUS_SLOT_BY_YEAR_LEVEL.Execute(1));
        }

        private static string Label(string name)
        {
            GameObject label = GameObject.Find(name);
            return label.GetComponent<UnityEngine.UI.Text>()?.text ?? label.GetComponent<UnityEngine.UI.InputField>().text;
        }

        [Fact]
        public void BusStopPanelBooksSeatsWithinEachYearLevelsStudentsForTheNextTrips()
        {
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            var costs = Record(GameSignals.SCHOOL_BUS_COST_CHANGED);
            Execute("zone BusStopZone 30 6 31 7", "AddStudents 1 5", "AddStudents 2 1");
            for (int i = 0; i < 6; i++)
            {
                Execute("pointer click IncreaseBusFreshmen");
            }
            Execute("pointer click AddAllBusSophomore", "pointer click DecreaseBusJunior");
            // Five freshmen can have no more than five seats, at $2 a day each.
            Assert.Equal(new[] { "5", "$10 / day", "1", "0" }, new[] { "BusSeatsFreshmen", "BusCostFreshmen", "BusSeatsSophomore", "BusSeatsJunior" }.Select(Label));
            Assert.Equal(new[] { "6", "6", "$12 / day" }, new[] { "TotalBusStopStudents", "TotalStudents", "TotalBusCost" }.Select(Label));
            Assert.Equal(6, GameQueries.GET_TOTAL_ALLOWED_BUS_STOP_STUDENTS.Execute());
            Assert.Equal(12, GameQueries.GET_TOTAL_COST_OF_BUS_STOP_USAGE.Execute());
            Assert.Equal(5, GameQueries.GET_ALLOWED_STUDENTS_AT_BUS_STOP_BY_YEAR_LEVEL.Execute(1));
            Assert.Equal(10, costs.Last().freshmen);
            // With a stop, a year level without seats is a task.
            Assert.Equal("Book school bus seats for every year level.", tasks.Last(task => task.id == "NoStudentAssignedToSchoolBusTask").text);

            // A count that is not a number is none; the seats count for the bus once confirmed.
            Execute("type Game.SchoolBusZone.SchoolBusUsageRow seven");
            Assert.Equal("0", Label("BusSeatsFreshmen"));
            Assert.Equal(0, GameQueries.GET_TOTAL_AVAILABLE_STUDENT_COUNT.Execute());
            Execute("pointer click ConfirmBusSeats");
            Assert.Equal(1, GameQueries.GET_TOTAL_AVAILABLE_STUDENT_COUNT.Execute());
            Assert.Equal(1, GameQueries.GET_AVAILABLE_SCHOOL_BUS_SLOT_BY_YEAR_LEVEL.Execute(2));
        }

        [Fact]
        public void RidersGoToTheRightmostStopOfTheirLevelWhichTheBusVisitsFirstAndLeaveItWhenTheyLeaveTheSchool()
        {
            PassSplash();
            Execute("mode SeniorBusStopZone BusStopZone", "drag 140 6 142 7", "object BusStopSign 140 7",
                "mode AllBusStopZone BusStopZone", "drag 120 6 122 7", "object BusStopSign 120 7",
                "mode FreshmenBusStopZone BusStopZone", "drag 100 6 102 7", "object BusStopSign 100 7");
            Zone allLevels = ZoneAt(120, 6);
            // Each tool's stop serves its level: the seniors' rightmost stop is theirs.
            Assert.Equal(ZoneAt(140, 6).Id, GameQueries.GET_RIGHTMOST_BUS_STOP_ID_BY_YEAR_LEVEL.Execute(4));
            Assert.Equal(allLevels.Id, GameQueries.GET_RIGHTMOST_BUS_STOP_ID_BY_YEAR_LEVEL.Execute(1));
            Execute("AddStudents 1 2", "pointer click AddAllBusFreshmen", "pointer click ConfirmBusSeats", "signal START_SCHOOL_YEAR");
            Time.fixedStep = 0.25f;
            Engine.RunFor(5f);
            RunMinutes(61);
            // The senior stop is further right, but not for freshmen.
            Assert.Equal(2, GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(allLevels.Id));
            Assert.Equal(0, GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(ZoneAt(100, 6).Id));

            // A rider who leaves the school leaves its stop and its seat.
            Execute("ExpelNumberOfStudents 1 \"false\"");
            Assert.Equal(1, GameQueries.GET_NUMBER_OF_STUDENTS_IN_BUS_STOP.Execute(allLevels.Id));
            Assert.Equal("1", Label("BusSeatsFreshmen"));

            // The bus passes the empty senior stop and parks at the stop of all levels.
            RunMinutes(8);
            Assert.True(GameQueries.IS_SCHOOL_BUS_PARKED.Execute());
            Assert.Equal(5, GameQueries.GET_CURRENT_BUS_STOP_LOCATION_YEAR_LEVEL.Execute());
            Assert.True(GameQueries.SCHOOL_BUS_HAS_PASSED.Execute(141));
            Assert.False(GameQueries.SCHOOL_BUS_HAS_PASSED.Execute(101));
        }

        [Fact]
        public void AmbulanceComesWhenCalledAndLeavesOnceNoStudentOnItsListIsLeftToTake()
        {
            // A new school, its entrance at the lot's right edge, with two students.
            NewGame();
            Execute("AddStudents 2 2");
            Student[] students = Students();
            var counts = Record(GameSignals.YEAR_LEVEL_STUDENT_COUNT_CHANGED);
            var left = Record(GameSignals.AMBULANCE_LEFT);
            // The sick students' report puts them on the ambulance's list and calls it.
            foreach (Student student in students)
            {
                student.Health.IsSentToAmbulance = true;
                GameSignals.ADD_STUDENT_TO_AMBULANCE.Dispatch(new CharacterParameter(student.gameObject));
            }
            GameSignals.NOTIFY_AMBULANCE_TO_ENTER_SCHOOL.Dispatch();
            for (int frame = 0; frame < 300 && !GameQueries.IS_AMBULANCE_PARKED.Execute(); frame++)
            {
                Engine.Frame();
            }
            Transform ambulance = GameObject.Find("Ambulance").transform;
            Assert.Equal(new Vector2(159.5f, Host.VehiclesScene.ROAD_ROW + 0.5f), (Vector2)ambulance.position);
            Assert.Equal(ambulance.position, GameQueries.GET_AMBULANCE_ENTRY_POSITION.Execute());

            // One gets in: its year level is counted again, and the ambulance waits for the other.
            GameSignals.REMOVE_STUDENT_FROM_AMBULANCE_LIST.Dispatch(new CharacterParameter(students[0].gameObject));
            Assert.Equal(new[] { 2 }, counts.Select(count => count.yearLevel));
            Assert.True(GameQueries.IS_AMBULANCE_PARKED.Execute());

            // The other is not sick: within a second it is dropped from the list, and the ambulance
            // leaves.
            Time.fixedStep = 0.25f;
            Engine.RunFor(1.5f);
            Assert.False(GameQueries.IS_AMBULANCE_PARKED.Execute());
            Engine.RunFor(10f);
            Time.fixedStep = Host.Program.STEP;
            Assert.Single(left);
            Assert.Equal((Vector2)GameObject.Find("AmbulanceStart").transform.position, (Vector2)ambulance.position);
        }
    }
}
