using Xunit;

// The tests share the WMI stand-in's machines, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
