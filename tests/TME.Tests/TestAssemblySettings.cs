using Xunit;

// Mono's WinForms is not safe to drive from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
