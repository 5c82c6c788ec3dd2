using Common;
using Game;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The vehicles' part of the scene: the garbage truck and the collection of its bags, the food
    /// truck and the refrigerators that it fills. Each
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

        public static GameObject Load()
        {
            var root = Scene.Create("Vehicles");
            Scene.Add<TrashCollection>(Scene.Create("TrashCollection", root.transform));
            Scene.Add<RefrigeratorManager>(Scene.Create("RefrigeratorManager", root.transform));

            var truck = Vehicle(root, "GarbageTruck", out Transform start, out Transform leave, out object[] parts);
            Scene.Add(truck, "TrashPickup", Join(parts,
                "startingPosition", start,
                "leavePosition", leave,
                "pickUpTarget", Target(truck, "PickUpTarget"),
                "pickupTime", TRASH_PICKUP_HOUR));

            var foodTruck = Vehicle(root, "FoodTruck", out start, out leave, out parts);
            Scene.Add(foodTruck, "FoodDelivery", Join(parts,
                "startingPosition", start,
                "leavePosition", leave,
                "deliveryTarget", Target(foodTruck, "DeliveryTarget"),
                "deliveryTime", FOOD_DELIVERY_HOUR));

            foreach (Transform child in Children(root))
            {
                child.gameObject.SetActive(true);
            }
            return root;
        }

        /// <summary>
        /// A vehicle standing at its start point past the lot's right edge, with its leave point
        /// past the left edge, both on the road beside it; parts holds the serialized fields that
        /// every vehicle has: its body, wheels, smoke and sounds.
        /// </summary>
        private static GameObject Vehicle(GameObject root, string name, out Transform start, out Transform leave, out object[] parts)
        {
            start = Scene.Create(name + "Start", root.transform).transform;
            start.position = RoadPoint(GameScene.LOT_COLUMNS + 4);
            leave = Scene.Create(name + "Leave", root.transform).transform;
            leave.position = RoadPoint(-6);
            var vehicle = Scene.Create(name, root.transform);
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
