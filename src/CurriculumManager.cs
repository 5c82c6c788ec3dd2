/*
 * Loads the curriculum when the object wakes. The XML file is read synchronously from the
 * streaming assets folder under the configured root. Each Entry child of the first Curriculum node
 * then becomes a SubjectData with an id, a level, and free-time and meal-time flags.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SignalIntegrityHandler))]
    internal class CurriculumManager : AcademiaComponent
    {
        [SerializeField]
        private string streamingRoot;

        private readonly List<SubjectData> subjects = new List<SubjectData>();

        private string rootFolder;

        private void Awake()
        {
            string text = File.ReadAllText(
                Application.streamingAssetsPath + "/" + streamingRoot + "/Data/Curriculum.xml");
            Parse(text);
        }

        private void Parse(string xmlText)
        {
            // Cleared first so that parsing again replaces the list instead of appending to it.
            subjects.Clear();
            SimpleXmlNode curriculumNode = SimpleXmlReader.Read(xmlText).FindFirstNodeInChildren("Curriculum");
            for (int i = 0; i < curriculumNode.Children.Count; i++)
            {
                SimpleXmlNode itemNode = curriculumNode.Children[i];
                // Children with any other tag are ignored.
                if ("Entry".EqualsFast(itemNode.TagName))
                {
                    string name = itemNode.GetAttribute("id");
                    // For example, an Entry with level="2" freeTime="true" mealTime="false" gives
                    // Level 2, FreeTime true and MealTime false.
                    int level = itemNode.GetAttributeAsInt("level");
                    bool freeTime = itemNode.GetAttributeAsBool("freeTime");
                    bool mealTime = itemNode.GetAttributeAsBool("mealTime");
                    SubjectData subject = new SubjectData
                    {
                        Id = name,
                        Level = level,
                        FreeTime = freeTime,
                        MealTime = mealTime
                    };
                    subjects.Add(subject);
                }
            }
        }
    }
}
