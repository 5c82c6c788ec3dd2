using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Area L: the vehicles that come to the school on their own hours: the garbage truck.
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

        private static Transform Truck() => GameObject.Find("GarbageTruck").transform;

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

        private static Transform FoodTruck() => GameObject.Find("FoodTruck").transform;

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
            BuildKitchen(3);
            // One of the zone's three tiles already holds a crate.
            Execute("zone DeliveryZone 50 6 52 6", "object FoodCrate 52 6");
            var sounds = Record(GameSignals.PLAY_SFX_BY_STRING);
            var delivered = Record(GameSignals.FOOD_DELIVERED);
            var tasks = new List<Tile>();
            GameSignals.ADD_CARRY_FOOD_DELIVERY_TASK.AddListener(parameters => tasks.Add((Tile)parameters.GetParameter("Tile")));
            // A loaded school: the truck starts waiting for its hour.
            GameSignals.DESERIALIZATION_DONE.Dispatch();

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
            var tasks = Record(GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL);
            Execute("AddStudents 1 25");
            GameSignals.DESERIALIZATION_DONE.Dispatch();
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
    }
}
