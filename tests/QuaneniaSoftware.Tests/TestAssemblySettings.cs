using Xunit;

// Windows Forms and System.Drawing under Mono (libgdiplus, Pango) are not safe to use from several threads at once:
// test classes that create controls or draw text in parallel corrupt the native heap and crash the test host.
// The tests therefore run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
