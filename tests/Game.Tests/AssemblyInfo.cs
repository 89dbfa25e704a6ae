using Xunit;

// The engine stand-in is one process-wide engine, as Unity is: tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
