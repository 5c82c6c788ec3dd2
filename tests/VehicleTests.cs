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
    }
}
