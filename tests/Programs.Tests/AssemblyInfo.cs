using Xunit;

// RestartExplorer enumerates every process, and the product's enumeration fails when a process ends
// while it is read; the tests that start and end processes therefore run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
