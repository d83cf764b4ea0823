using Xunit;

// The game keeps static state (singletons, PlayerPrefs, Time): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
