using Xunit;

// The program's helpers, hubs and licence state are static: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
