using Common;
using Game;
using Game.SchoolBusZone;
using GoapBrain;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The vehicles' part of the scene: the garbage truck and the collection of its bags, the food
    /// truck and the refrigerators that it fills, the school bus with the bus stops' owner and
    /// panel, and the students' rides, and the ambulance. Each
    /// vehicle waits past the lot's right edge on the road, its start and leave points beside it,
    /// with its body, wheels, exhaust smoke and engine sounds (blank art, silent audio).
    /// </summary>
    public static class VehiclesScene
    {
        /// <summary>The row of the road along the lot's bottom edge, where the vehicles drive.</summary>
        public const int ROAD_ROW = 4;

        /// <summary>The hour the garbage truck comes each day.</summary>
        public const int TRASH_PICKUP_HOUR = 9;

        /// <summary>The hour the food truck comes each day.</summary>
        public const int FOOD_DELIVERY_HOUR = 7;

        /// <summary>The students' goals of a ride, before their others: boarding, then waiting.</summary>
        public const string RODE_SCHOOL_BUS = "RodeSchoolBus";
        public const string WAITED_FOR_SCHOOL_BUS = "WaitedForSchoolBus";

        /// <summary>The sick students' goal before their others: to be taken by the ambulance they were sent to.</summary>
        public const string RODE_AMBULANCE = "RodeAmbulance";

        private const string BUS_STOP_ZONE_ID = "busStopZoneId";
        private const string SCHOOL_BUS_TILE = "schoolBusTile";

        public static GameObject Load()
        {
            var root = Scene.Create("Vehicles");
            Scene.Add<TrashCollection>(Scene.Create("TrashCollection", root.transform));
            Scene.Add<RefrigeratorManager>(Scene.Create("RefrigeratorManager", root.transform));
            Scene.Add<BusStopZoneManager>(Scene.Create("BusStopZoneManager", root.transform), "zoneType", ZoneType.BUS_STOP.Id);

            var truck = Vehicle(root, "GarbageTruck", out Transform start, out Transform leave, out object[] parts, "TrashPickupTruck");
            Scene.Add(truck, "TrashPickup", Join(parts,
                "startingPosition", start,
                "leavePosition", leave,
                "pickUpTarget", Target(truck, "PickUpTarget"),
                "pickupTime", TRASH_PICKUP_HOUR));

            var foodTruck = Vehicle(root, "FoodTruck", out start, out leave, out parts, "FoodDeliveryTruck");
            Scene.Add(foodTruck, "FoodDelivery", Join(parts,
                "startingPosition", start,
                "leavePosition", leave,
                "deliveryTarget", Target(foodTruck, "DeliveryTarget"),
                "deliveryTime", FOOD_DELIVERY_HOUR));

            var bus = Vehicle(root, "SchoolBus", out start, out leave, out parts);
            Scene.Add<SchoolBus>(bus, Join(parts,
                "startingPosition", start,
                "leavePosition", leave,
                "studentEntryTarget", Target(bus, "StudentEntryTarget")));
            BusStopPanel(root);

            var ambulance = Vehicle(root, "Ambulance", out start, out leave, out parts);
            Scene.Add<CallAmbulanceHandler>(ambulance, Join(parts,
                "startingPosition", start,
                "leavePosition", leave,
                "characterTarget", Target(ambulance, "CharacterTarget")));

            foreach (Transform child in Children(root))
            {
                child.gameObject.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// Adds a student's rides to its domain: with a stop, it walks to its sign's slot and waits there;
        /// once the school bus is parked at the stop, it walks to the bus's door and boards. Each
        /// atom action of a walk stops short once the bus has passed the stop.
        /// </summary>
        public static GoapDomain AddSchoolBusRiderActions(GoapDomain domain)
        {
            const string BUS_STOP_SLOT = "BusStopSlot";
            domain.AddConditionResolver("HasBusStop", new HasPreferredBusStop());
            domain.AddConditionResolver("AtBusStop", new IsAtPreferredBusStop());
            domain.AddConditionResolver("SchoolBusAtBusStop", new IsSchoolBusAtPreferredBusStop());
            domain.AddAction("WalkToBusStop")
                .AddPrecondition("HasBusStop", true)
                .AddPrecondition("AtBusStop", false)
                .AddEffect("AtBusStop", true)
                .AddAtomAction(new GetPreferredBusStopZone { result = new NamedInt(BUS_STOP_ZONE_ID, -1) })
                .AddAtomAction(new RememberBusStopSlot { slotId = new NamedString(BUS_STOP_SLOT, BUS_STOP_SLOT) })
                .AddAtomAction(new MoveToRememberedSlotInBusStop { slotId = new NamedString(BUS_STOP_SLOT, BUS_STOP_SLOT) });
            domain.AddAction("WaitForSchoolBus")
                .AddPrecondition("AtBusStop", true)
                .AddPrecondition("SchoolBusAtBusStop", false)
                .AddEffect(WAITED_FOR_SCHOOL_BUS, true)
                .AddAtomAction(new WaitForSchoolBus());
            domain.AddAction("BoardSchoolBus")
                .AddPrecondition("AtBusStop", true)
                .AddPrecondition("SchoolBusAtBusStop", true)
                .AddEffect(RODE_SCHOOL_BUS, true)
                .AddAtomAction(new GetSchoolBusEntryTile { result = new NamedIntVector2(SCHOOL_BUS_TILE, null) })
                .AddAtomAction(new MoveToSchoolBus { target = new NamedIntVector2(SCHOOL_BUS_TILE, null) })
                .AddAtomAction(new BoardSchoolBus());
            return domain;
        }

        /// <summary>
        /// Adds a sick student's ride: once the ambulance that it was sent to is parked, it walks
        /// to it and boards.
        /// </summary>
        public static GoapDomain AddAmbulanceRiderActions(GoapDomain domain)
        {
            const string AMBULANCE_TILE = "ambulanceTile";
            domain.AddConditionResolver("AmbulanceWaitsForIt", new IsAmbulanceWaitingForIt());
            domain.AddAction("BoardAmbulance")
                .AddPrecondition("AmbulanceWaitsForIt", true)
                .AddEffect(RODE_AMBULANCE, true)
                .AddAtomAction(new GetAmbulanceEntryTile { result = new NamedIntVector2(AMBULANCE_TILE, null) })
                .AddAtomAction(new MoveToTile { target = new NamedIntVector2(AMBULANCE_TILE, null) })
                .AddAtomAction(new BoardAmbulance());
            return domain;
        }

        /// <summary>
        /// The bus stop's panel: a row for each year level with its seats' field and cost and its
        /// buttons (IncreaseBusFreshmen, DecreaseBus..., AddAllBus..., RemoveAllBus...) bound with
        /// the row's index, the totals, the stop's required objects and the button that confirms
        /// the seats for the next trips (ConfirmBusSeats).
        /// </summary>
        private static void BusStopPanel(GameObject root)
        {
            var panel = Scene.Create("BusStopDetailsPanel", root.transform);
            var rows = new SchoolBusUsageRow[StudentsScene.YEAR_LEVELS.Length];
            // The panel requires a SignalIntegrityHandler beside it, as the engine adds it.
            Scene.Add<Common.Signal.SignalIntegrityHandler>(panel);
            for (int i = 0; i < rows.Length; i++)
            {
                string level = StudentsScene.YEAR_LEVELS[i];
                var row = Scene.Create("SchoolBusUsageRow" + level, panel.transform);
                var seats = Scene.Child<InputField>(row, "BusSeats" + level);
                rows[i] = Scene.Add<SchoolBusUsageRow>(row, "yearLevel", i, "studentsInputField", seats, "costText", Scene.Child<Text>(row, "BusCost" + level));
                row.SetActive(true);
            }
            var requiredObjects = Scene.Create("RequiredObjects", panel.transform);
            var panelHandler = Scene.Add<BusStopDetailsPanel>(panel,
                "rows", rows,
                "totalBusStopStudentsText", Scene.Child<Text>(panel, "TotalBusStopStudents"),
                "totalStudentsText", Scene.Child<Text>(panel, "TotalStudents"),
                "totalCostText", Scene.Child<Text>(panel, "TotalBusCost"),
                "requiredObjectsDisplayHandler", Scene.Add<RequiredObjectsDisplayHandler>(requiredObjects, "requiredObjectDisplayParent", (RectTransform)requiredObjects.transform));
            requiredObjects.SetActive(true);
            for (int i = 0; i < rows.Length; i++)
            {
                string level = StudentsScene.YEAR_LEVELS[i];
                foreach (string method in new[] { "IncreaseStudents", "DecreaseStudents", "AddAllStudents", "RemoveAllStudents" })
                {
                    string buttonName = method.Replace("Students", "Bus") + level;
                    Scene.Child<Button>(rows[i].gameObject, buttonName).onClick.AddPersistentListener(panelHandler, method, i);
                }
                rows[i].StudentsInputField.onEndEdit.AddPersistentListener(panelHandler, "OnEndEdit", i);
            }
            var confirm = Scene.Child<Button>(panel, "ConfirmBusSeats");
            Scene.Add<DispatchSignalOnPointerClick>(confirm.gameObject, "signalName", GameSignals.RESET_BUS_STOP_STUDENT_COUNTS.Name, "uiElement", confirm);
        }

        /// <summary>
        /// A vehicle standing at its start point past the lot's right edge, with its leave point
        /// past the left edge, both on the road beside it; parts holds the serialized fields that
        /// every vehicle has: its body, wheels, smoke and sounds.
        /// </summary>
        private static GameObject Vehicle(GameObject root, string name, out Transform start, out Transform leave, out object[] parts, string objectName = null)
        {
            start = Scene.Create(name + "Start", root.transform).transform;
            start.position = RoadPoint(GameScene.LOT_COLUMNS + 4);
            leave = Scene.Create(name + "Leave", root.transform).transform;
            leave.position = RoadPoint(-6);
            var vehicle = Scene.Create(objectName ?? name, root.transform);
            vehicle.transform.position = start.position;

            var body = Scene.Create("Body", vehicle.transform);
            var wheels = new[] { Wheel(vehicle, name, "FrontWheel"), Wheel(vehicle, name, "RearWheel") };
            var smoke = Scene.Create("ExhaustSmoke", vehicle.transform);
            var audio = Scene.Create("Audio", vehicle.transform);
            var audioHandler = Scene.Add<VehicleAudioHandler>(audio,
                "audioSource", Scene.Add<AudioSource>(audio),
                "passingClip", new AudioClip { name = name + "Passing" },
                "idleClip", new AudioClip { name = name + "Idle" });
            parts = new object[]
            {
                "truck", Scene.Add<PackedSprite>(body),
                "wheels", wheels,
                "exhaustSmoke", Scene.Add<VisualEffect>(smoke),
                "vehicleAudioHandler", audioHandler,
            };
            foreach (var part in new[] { body, smoke, audio })
            {
                part.SetActive(true);
            }
            return vehicle;
        }

        private static AnimatedStreamedSprite Wheel(GameObject vehicle, string vehicleName, string name)
        {
            var wheel = Scene.Create(name, vehicle.transform);
            var sprite = Scene.Add<AnimatedStreamedSprite>(wheel, "frameIds", new[] { vehicleName + "Wheel1", vehicleName + "Wheel2" });
            wheel.SetActive(true);
            return sprite;
        }

        /// <summary>
        /// A point that moves with the vehicle: the lot's tile two rows behind it, where the
        /// vehicle's load is handed over.
        /// </summary>
        private static Transform Target(GameObject vehicle, string name)
        {
            var target = Scene.Create(name, vehicle.transform);
            target.transform.localPosition = new Vector3(0f, 2f, 0f);
            target.SetActive(true);
            return target.transform;
        }

        /// <summary>The centre of the road's tile in the column (off the lot past either edge).</summary>
        private static Vector3 RoadPoint(int column)
        {
            return new Vector3(column + 0.5f, ROAD_ROW + 0.5f, 0f);
        }

        private static object[] Join(object[] parts, params object[] fields)
        {
            var all = new object[parts.Length + fields.Length];
            parts.CopyTo(all, 0);
            fields.CopyTo(all, parts.Length);
            return all;
        }

        private static System.Collections.Generic.IEnumerable<Transform> Children(GameObject root)
        {
            for (int i = 0; i < root.transform.childCount; i++)
            {
                yield return root.transform.GetChild(i);
            }
        }
    }
}
