// The suite's controls draw through libgdiplus, whose text layout (pango, fontconfig) may not be entered from two
// threads at once; the tests therefore run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
