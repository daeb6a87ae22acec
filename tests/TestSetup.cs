using Xunit;

// The engine stand-in, the platform stand-ins and the server address are process-wide, so the
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
