using Common;
using Game;
using Unity.Entities;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The developer's test scripts of the path search and the meshes, which a developer drops
    /// into the scene to try them: the host line "script NAME" adds the one of that name, with its
    /// serialized fields set as the developer sets them.
    /// </summary>
    public static class DevScriptsScene
    {
        public static void Add(string name)
        {
            var go = Scene.Create(name);
            switch (name)
            {
                case "AStarOnClick":
                case "AStarBenchmark":
                case "BlockFrameAStarTest":
                    Scene.Add(go, name);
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
