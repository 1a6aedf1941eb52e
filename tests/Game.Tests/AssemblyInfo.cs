using Xunit;

// The engine stand-in and the game hold static state (one player loop, one server): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
