// The sessions share the process's environment (the data folder setting), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
