using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Area Q: the in-game test scripts, run in the player loop.
    /// </summary>
    public class TestScriptTests : World
    {
        [Fact]
        public void QueryManagerTestRequestorGetsTheProvidersObject()
        {
            var go = new GameObject("QueryManagerTest");
            go.AddComponent<QueryManagerTestProvider>();
            go.AddComponent<QueryManagerTestRequestor>();
            Engine.Frame();

            Assert.Contains("intParam: 77", Output);
            Assert.Contains("stringParam: Hello Query Manager", Output);
            Assert.Contains("result: QueryManagerTest", Output);
        }
    }
}
