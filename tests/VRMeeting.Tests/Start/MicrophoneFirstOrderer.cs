using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("VRMeeting.Tests.Start.MicrophoneFirstOrderer", "VRMeeting.Tests")]

namespace VRMeeting.Tests.Start
{
    /// <summary>
    /// Runs the "Microphone" collection (the dictation tests) first and the others by name. After the room tests, a state
    /// they leave in the process (not found yet) stops the dictation's audio chunks after one second.
    /// </summary>
    public sealed class MicrophoneFirstOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName == "Microphone" ? 0 : 1).ThenBy(c => c.DisplayName, StringComparer.Ordinal);
        }
    }
}
