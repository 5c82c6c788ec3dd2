/*
 * Groups the five graph handlers for saving and loading. Serialize writes this component's own
 * data, then each graph's element. Deserialize hands each child node to the graph whose map key
 * equals the node's tag.
 */
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    public class TimelineHandler : AcademiaComponent
    {
        public const int MAX_X_AXIS = 20;

        /// <summary>
        /// A convenience dictionary to look up graph handlers by name (i.e. tag name)
        /// </summary>
        private readonly Dictionary<string, AcademiaComponent> graphMap
            = new Dictionary<string, AcademiaComponent>(5);

        [SerializeField] private PassingRateGraphHandler passingRateGraph;
        [SerializeField] private FundsGraphHandler fundsGraph;
        [SerializeField] private RankGraphHandler rankGraph;
        [SerializeField] private PopulationGraphHandler populationGraph;
        [SerializeField] private ExamResultsGraphHandler examResultsGraph;

        private void Awake()
        {
            Assertion.AssertNotNull(passingRateGraph);
            Assertion.AssertNotNull(fundsGraph);
            Assertion.AssertNotNull(rankGraph);
            Assertion.AssertNotNull(populationGraph);
            Assertion.AssertNotNull(examResultsGraph);

            // These keys must equal the element names the handlers write. The shown handlers write
            // nameof of their own class, which matches.
            graphMap["PassingRateGraphHandler"] = passingRateGraph;
            graphMap["FundsGraphHandler"] = fundsGraph;
            graphMap["RankGraphHandler"] = rankGraph;
            graphMap["PopulationGraphHandler"] = populationGraph;
            graphMap["ExamResultsGraphHandler"] = examResultsGraph;
        }

        #region Xml Serialization

        public override void Serialize(XmlWriter writer)
        {
            base.Serialize(writer);
            // Graphs are written in the dictionary's enumeration order. Deserialize matches by
            // tag, so the load order does not need to match.
            foreach (var iter in graphMap)
            {
                iter.Value.Serialize(writer);
            }
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            var children = node.Children;
            for (int i = 0, iEnd = children.Count; i < iEnd; ++i)
            {
                var childNode = children[i];
                AcademiaComponent component = graphMap.Find(childNode.TagName);
                // Children whose tag lookup yields no component are skipped.
                if (component != null)
                {
                    component.Deserialize(childNode);
                }
            }
        }

        #endregion
    }
}
