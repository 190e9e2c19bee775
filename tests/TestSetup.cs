// The game keeps its state in statics (GameConstants, the singletons' instances) and the engine stand-in is one
// world per process, as Unity's is: the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
