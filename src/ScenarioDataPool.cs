/*
 * Data pool asset of ScenarioData entries that can be put in order by their string id; it also
 * holds a reference to a research data asset.
 */
using System;
using Common;
using UnityEngine;

namespace Game
{
    [CreateAssetMenu(menuName = "Game/Scenario/ScenarioDataPool")]
    public class ScenarioDataPool : DataPool<ScenarioData>
    {
        [SerializeField] private ResearchData researchDataPool;

        public void Sort()
        {
            Sort(SortById);
        }

        private static int SortById(ScenarioData a, ScenarioData b)
        {
            // The ordinal comparison orders strings by character code, so "B" sorts before "a" and
            // the order does not depend on culture.
            return string.Compare(a.Id, b.Id, StringComparison.Ordinal);
        }

        public ResearchData ResearchDataPool => researchDataPool;
    }
}
