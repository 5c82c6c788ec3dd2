// Stand-in for the Unity engine's JsonUtility: reads JSON into the public fields of a type, by
// name; keys the type lacks are ignored.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, OPTIONS);
        }
    }
}
