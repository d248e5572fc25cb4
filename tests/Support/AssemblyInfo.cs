using Xunit;

// The engine is static and the booted game lives on one thread, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
