// Stand-in for the engine's Resources: no asset is loaded here, so unloading the unused ones has
// nothing to free and is done at once.
namespace UnityEngine
{
    public static class Resources
    {
        public static SceneManagement.AsyncOperation UnloadUnusedAssets()
        {
            return new SceneManagement.AsyncOperation();
        }
    }
}
