using Xunit;

// The tests share process-wide state (the AutoDispose registry, the simulated USB bus and the
// virtual COM port folder), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
