using Xunit;

// Mono's WinForms and the parts' static state (licence, data folders) are shared by the whole
// process, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
