using System.Collections.Generic;
using System.IO;
using Common;
using Game;
using Unity.Entities;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The developer's in-game test and benchmark scripts (path search, meshes, coroutines, Steam,
    /// web forms, ...), which a developer drops into the scene to try them: the host line "script
    /// NAME" adds the one of that name, with its serialized fields set as the developer sets them.
    /// </summary>
    public static class DevScriptsScene
    {
        /// <summary>The scripts whose serialized fields keep the values written in them.</summary>
        private static readonly HashSet<string> WITHOUT_FIELDS = new HashSet<string>
        {
            "AStarOnClick", "AStarBenchmark", "BlockFrameAStarTest", "ConditionIdTest", "DataLocalityTest", "ExecuteInEditModeTest",
            "HashSetGarbageTest", "IntVector2HashCodeTest", "ManagedCodeInJob", "MecNestedCoroutineTest", "MecTest", "PlanetTest",
            "PostRequestTest", "QueryManagerTestProvider", "QueryManagerTestRequestor", "SteamTest", "StringTest", "StructListTest",
            "StructOptionSpeedTest", "TestConsoleCommandsInstaller", "TestCoroutineRecursion", "TestLoadAssembly", "UniRxTest",
            "UnmanagedMemoryTest", "UnmanagedMemoryCleaner", "ValueTypeTest", "Vector2HashcodeTest", "XmlInnerTextTest",
        };

        public static void Add(string name)
        {
            var go = Scene.Create(name);
            switch (name)
            {
                case var _ when WITHOUT_FIELDS.Contains(name):
                    Scene.Add(go, name);
                    break;
                case "BezierTest":
                    // The curve's four points on a unit square, and the agent that runs along it.
                    Vector3[] points = { new Vector3(0f, 0f), new Vector3(0f, 1f), new Vector3(1f, 1f), new Vector3(1f, 0f) };
                    var fields = new List<object>();
                    for (int i = 0; i < points.Length; i++)
                    {
                        var point = Child(go, "Point" + (i + 1)).transform;
                        point.position = points[i];
                        fields.Add("t" + (i + 1));
                        fields.Add(point);
                    }
                    fields.Add("agent");
                    fields.Add(Child(go, "Agent").transform);
                    Scene.Add(go, name, fields.ToArray());
                    break;
                case "StaticBatchingTest":
                    Scene.Add(go, name, "target", Child(go, "StaticObjects"));
                    break;
                case "XmlCommentTest":
                    string xml = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "BaseGame/Test/XmlCommentTest.xml"));
                    Scene.Add(go, name, "xmlFile", new TextAsset(xml));
                    break;
                case "ToggleActiveOnKey":
                    // Space flips a shown and a hidden object.
                    var hidden = Child(go, "Hidden");
                    hidden.SetActive(false);
                    Scene.Add(go, name, "targets", new[] { Child(go, "Shown"), hidden });
                    break;
                case "WaitAStarResultTest":
                    Scene.Add(go, name, "searchPerFrame", 1);
                    break;
                case "JpeTestHelper":
                    Scene.Add(go, name, "indicatorPrefab", Prefab("Indicator"));
                    break;
                case "TileAsStructAStarTest":
                    // Its debug requests' cleaner is made by hand, as the system is not made by
                    // the world itself.
                    World world = World.DefaultGameObjectInjectionWorld;
                    world.GetOrCreateSystem<SimulationSystemGroup>().AddSystemToUpdateList(world.GetOrCreateSystem<DestroyDebugAStarRequestSystem>());
                    Scene.Add(go, name, "startObject", Prefab("Start").transform, "goalObject", Prefab("Goal").transform,
                        "movementViewPrefab", Prefab("MovementView"));
                    break;
                case "CombinedMeshTest":
                    Scene.Add(go, name, "combinedMesh", CombinedMesh(go),
                        "oneQuad", Scene.Child<TileQuad>(go, "OneQuad"), "halfQuad", Scene.Child<TileQuad>(go, "HalfQuad"),
                        "bodyUvs", Uvs(0f), "face1Uvs", Uvs(0.25f), "face2Uvs", Uvs(0.5f), "hairUvs", Uvs(0.75f));
                    break;
                case "ShadowTestMeshCombiner":
                    var meshes = new MeshFilter[2];
                    for (int i = 0; i < meshes.Length; i++)
                    {
                        var quad = Scene.Child<TileQuad>(go, "Shadow" + (i + 1));
                        quad.transform.position = new Vector3(i, 0f);
                        quad.CreateMesh(1f, 1f);
                        meshes[i] = quad.gameObject.AddComponent<MeshFilter>();
                        meshes[i].mesh = quad.Mesh;
                    }
                    Scene.Add(go, name, "combinedMesh", CombinedMesh(go), "meshes", meshes);
                    break;
                case "TestTileShadow":
                    Camera camera = UnityUtils.GetRequiredComponent<Camera>(BuildingScene.WORLD_CAMERA);
                    var pointerInput = Scene.Create("PointerInput", go.transform);
                    Scene.Add<CameraPointerInput>(pointerInput, "referenceCamera", camera);
                    pointerInput.SetActive(true);
                    Scene.Add(go, name, "shadowMaterial", new Material(), "pointerInput", pointerInput.GetComponent<CameraPointerInput>());
                    break;
                default:
                    Debug.Log("No such script: " + name);
                    return;
            }
            go.SetActive(true);
        }

        /// <summary>An active empty object under the parent.</summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = Scene.Create(name, parent.transform);
            child.SetActive(true);
            return child;
        }

        /// <summary>An inactive object to copy or to move about (blank art).</summary>
        private static GameObject Prefab(string name)
        {
            return Scene.Create(name);
        }

        private static CombinedMesh CombinedMesh(GameObject parent)
        {
            var combined = Scene.Child<CombinedMesh>(parent, "CombinedMesh");
            combined.gameObject.AddComponent<MeshFilter>();
            return combined;
        }

        /// <summary>A quad's corners in a quarter-wide column of the atlas.</summary>
        private static Vector2[] Uvs(float left)
        {
            return new[] { new Vector2(left, 0f), new Vector2(left, 1f), new Vector2(left + 0.25f, 1f), new Vector2(left + 0.25f, 0f) };
        }
    }
}
