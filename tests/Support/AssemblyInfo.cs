using Xunit;

// The TFS stand-in is one in-memory collection per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
