using System.Collections;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A copy of a student's seven satisfaction needs at the time of a report.
    /// </summary>
    public class SatisfactionNeedsList7 : IEnumerable<SatisfactionNeed>
    {
        private readonly List<SatisfactionNeed> needs = new List<SatisfactionNeed>(7);

        public SatisfactionNeedsList7(IEnumerable<SatisfactionNeed> source)
        {
            foreach (SatisfactionNeed need in source)
            {
                needs.Add(new SatisfactionNeed(need.EnumId, need.Value, need.Threshold));
            }
        }

        public IEnumerator<SatisfactionNeed> GetEnumerator() => needs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
