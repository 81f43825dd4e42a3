using Xunit;

// The scripts keep state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
