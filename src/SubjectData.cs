using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A subject of the curriculum: a class, or a free or meal time (recess, lunch) of the school
    /// day; the year level it begins at and the colour of its timetable cells.
    /// </summary>
    public class SubjectData
    {
        public string Id { get; set; }

        public int Level { get; set; }

        public bool FreeTime { get; set; }

        public bool MealTime { get; set; }

        /// <summary>
        /// Hexadecimal, without its "#" (such as "4A90E2").
        /// </summary>
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Whether it is a class, which students attend in their classroom.
        /// </summary>
        public bool RequiresClass => !FreeTime && !MealTime;
    }

    /// <summary>
    /// The curriculum's subjects, read from BaseGame/Data/Curriculum.xml in the streaming assets
    /// the first time one is asked for.
    /// </summary>
    public static class SubjectDataPool
    {
        public const string FILE = "BaseGame/Data/Curriculum.xml";

        private static readonly Dictionary<string, SubjectData> subjects = new Dictionary<string, SubjectData>();
        private static string loadedFrom;

        /// <summary>
        /// Null for an id that the curriculum does not have.
        /// </summary>
        public static SubjectData GetSubjectData(string subjectId)
        {
            string path = Path.Combine(Application.streamingAssetsPath, FILE);
            if (loadedFrom != path)
            {
                Load(path);
            }
            return subjectId != null && subjects.TryGetValue(subjectId, out SubjectData data) ? data : null;
        }

        private static void Load(string path)
        {
            subjects.Clear();
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Entry"))
            {
                var data = new SubjectData
                {
                    Id = element.GetAttribute("id"),
                    Level = int.Parse(element.GetAttribute("level")),
                    FreeTime = bool.Parse(element.GetAttribute("freeTime")),
                    MealTime = bool.Parse(element.GetAttribute("mealTime")),
                    BackgroundColor = element.GetAttribute("backgroundColor"),
                };
                subjects[data.Id] = data;
            }
            loadedFrom = path;
        }
    }
}
