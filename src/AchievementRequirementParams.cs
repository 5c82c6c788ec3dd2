/*
 * Carries one requirement event's id and its named int and string values from a sender to the code
 * that reads them; adding a key twice keeps the last value.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Progress toward an achievement requirement, with named values.
    /// </summary>
    public class AchievementRequirementParams
    {
        private readonly Dictionary<string, int> intParameters = new Dictionary<string, int>();
        private readonly Dictionary<string, string> stringParameters = new Dictionary<string, string>();

        public AchievementRequirementParams(string requirementId)
        {
            RequirementId = requirementId;
        }

        public string RequirementId { get; }

        public void AddIntParameter(string key, int value)
        {
            intParameters[key] = value;
        }

        public void AddStringParameter(string key, string value)
        {
            stringParameters[key] = value;
        }

        public int GetIntParameter(string key)
        {
            // A missing key reads as 0 for ints and null for strings, so a reader cannot tell an
            // absent value from a real zero.
            return intParameters.TryGetValue(key, out int value) ? value : 0;
        }

        public string GetStringParameter(string key)
        {
            return stringParameters.TryGetValue(key, out string value) ? value : null;
        }
    }
}
