using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Which research is completed. Research that is not completed is locked. The completed
    /// research is saved with the game.
    /// </summary>
    public class ResearchHandler : SignalHandlerAcademiaComponent
    {
        private const string RESEARCH_CATEGORY = "ResearchCategory";

        private const string RESEARCH = "Research";

        public static readonly Query<string, Research> GET_RESEARCH = new Query<string, Research>();

        private readonly HashSet<string> completed = new HashSet<string>();

        protected override void Awake()
        {
            base.Awake();
            GameQueries.IS_RESEARCH_LOCKED.RegisterProvider(request => !completed.Contains(request.researchCategory));
            GET_RESEARCH.RegisterProvider(category => new Research(category));
            AddSignalListener(GameSignals.COMPLETE_RESEARCH, parameters => completed.Add(Category(parameters)));
            AddSignalListener(GameSignals.UNCOMPLETE_RESEARCH, parameters => completed.Remove(Category(parameters)));
            AddSignalListener(GameSignals.LOCK_RESEARCH, parameters => completed.Remove(Category(parameters)));
            // The research tree (which research needs which) is not in the build yet, so a
            // category completes with no parents, and uncompletes with no children, to take along.
            AddSignalListener(GameSignals.COMPLETE_RESEARCH_WITH_PARENTS, parameters => completed.Add(Category(parameters)));
            AddSignalListener(GameSignals.UNCOMPLETE_RESEARCH_WITH_CHILDREN, parameters => completed.Remove(Category(parameters)));
        }

        private static string Category(ISignalParameters parameters)
        {
            return (string)parameters.GetParameter(RESEARCH_CATEGORY);
        }

        /// <summary>
        /// A load starts with no research completed but the save's.
        /// </summary>
        public override void Load()
        {
            completed.Clear();
        }

        public override void Serialize(XmlWriter writer)
        {
            foreach (string category in completed)
            {
                writer.WriteStartElement(RESEARCH);
                writer.WriteAttributeString("Category", category);
                writer.WriteEndElement();
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            foreach (SimpleXmlNode child in node.Children)
            {
                if (child.TagName == RESEARCH)
                {
                    completed.Add(child.GetAttribute("Category"));
                }
            }
        }
    }

    /// <summary>
    /// A research category. Its id doubles as the term of its name.
    /// </summary>
    public class Research
    {
        private readonly string category;

        public Research(string category)
        {
            this.category = category;
        }

        public string LocalizedName => LocalizationCenter.GetTranslation(category);
    }

    public readonly struct IsResearchLocked
    {
        public readonly string researchCategory;

        public IsResearchLocked(string researchCategory)
        {
            this.researchCategory = researchCategory;
        }
    }

    public static class ResearchUtils
    {
        public static bool IsLocked(string researchCategory)
        {
            return GameQueries.IS_RESEARCH_LOCKED.Execute(new IsResearchLocked(researchCategory));
        }

        /// <summary>
        /// What the research does to the value it changes: 1 while it is locked, its game variable
        /// "CATEGORY"ResearchValueMultiplier once completed.
        /// </summary>
        public static float GetResearchValueMultiplier(string researchCategory)
        {
            return IsLocked(researchCategory) ? 1f : new FloatGameVariable(researchCategory + "ResearchValueMultiplier").Value;
        }
    }
}
