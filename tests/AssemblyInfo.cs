using Xunit;

// The engine stand-in is one static world, as Unity's is: tests take turns with it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
