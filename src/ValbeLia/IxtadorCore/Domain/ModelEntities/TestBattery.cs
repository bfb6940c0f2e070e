using System;
using System.Collections.Generic;
using System.Linq;
using ValbeLia.IxtadorCore.Domain.Model;

namespace ValbeLia.IxtadorCore.Domain.ModelEntities
{
    /// <summary>
    /// The tests of one session, with the session facts and the instrument they came from.
    /// </summary>
    public class TestBattery<T> : ITestBattery where T : ITest
    {
        public TestBattery(IEnumerable<T> tests, SessionInfo sessionInfo, IDevice device, Guid entityId)
        {
            Tests = (tests ?? Enumerable.Empty<T>()).ToList();
            SessionInfo = sessionInfo;
            Device = device;
            EntityId = entityId;
        }

        public IList<T> Tests { get; private set; }

        public SessionInfo SessionInfo { get; private set; }

        public IDevice Device { get; private set; }

        public Guid EntityId { get; private set; }
    }
}
