// The engine stand-in's state is global, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
