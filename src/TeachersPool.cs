using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The candidates the school can hire as teachers: GENERATE_TEACHERS_FOR_HIRE makes new ones
    /// until there are as many as the hire panel shows, GENERATE_NEW_TEACHERS_FOR_HIRE replaces
    /// them all. A hired candidate leaves the list. The candidates are saved with the game.
    /// </summary>
    public class TeachersPool : SignalHandlerAcademiaComponent
    {
        private const string CANDIDATE = "Candidate";

        private static TeachersPool INSTANCE;

        [SerializeField]
        private int candidateCount;

        private readonly List<TeacherData> available = new List<TeacherData>();

        protected override void Awake()
        {
            base.Awake();
            Assertion.Assert(candidateCount > 0, "The pool needs candidates");
            INSTANCE = this;
            AddSignalListener(GameSignals.GENERATE_TEACHERS_FOR_HIRE, _ => Generate());
            AddSignalListener(GameSignals.GENERATE_NEW_TEACHERS_FOR_HIRE, _ =>
            {
                available.Clear();
                Generate();
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (INSTANCE == this)
            {
                INSTANCE = null;
            }
        }

        /// <summary>
        /// The list itself, which changes as candidates come and go.
        /// </summary>
        public static List<TeacherData> GetAvailableTeachers()
        {
            return INSTANCE.available;
        }

        public static void RemoveAvailable(TeacherData data)
        {
            INSTANCE.available.Remove(data);
        }

        private void Generate()
        {
            while (available.Count < candidateCount)
            {
                available.Add(TeacherData.CreateRandom());
            }
        }

        /// <summary>
        /// A load starts without the running game's candidates.
        /// </summary>
        public override void Load()
        {
            available.Clear();
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (TeacherData data in available)
            {
                writer.WriteStartElement(CANDIDATE);
                data.Write(writer, data.Trait.TraitType, data.Abilities);
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == CANDIDATE)
                {
                    available.Add(TeacherData.Read(child));
                }
            }
        }
    }
}
