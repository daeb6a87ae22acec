using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The engine stand-in, the platform stand-ins and the server address are process-wide, so the
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests of the engine stand-in alone run before those that start the game, whose scenes and
// screens stay for the rest of the run.
[assembly: TestCollectionOrderer("Tests.EngineTestsFirst", "Tests")]

namespace Tests
{
    public class EngineTestsFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName.Contains("Tests.Unity.") ? 0 : 1).ThenBy(c => c.DisplayName);
        }
    }
}
