// Stand-in for the engine's UnityEngine.SocialPlatforms namespace (achievements and leaderboards
// of a platform's social API). Two zone link files name it and use nothing from it; the namespace
// holds one type so that it exists.
namespace UnityEngine.SocialPlatforms
{
    internal static class SocialPlatformsNamespace
    {
    }
}
