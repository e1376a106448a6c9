using Xunit;

// the engine stand-in and the managers are static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
