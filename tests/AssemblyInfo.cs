using Xunit;

// HttpGen and other singletons are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
