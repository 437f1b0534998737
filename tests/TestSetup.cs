using Xunit;

// The library keeps static state (file paths, the stand-ins' memory): the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
