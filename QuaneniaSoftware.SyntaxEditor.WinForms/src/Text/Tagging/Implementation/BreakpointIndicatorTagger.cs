namespace QuaneniaSoftware.Text.Tagging.Implementation;

/// <summary>
/// Keeps the breakpoints of a document.
/// </summary>
public class BreakpointIndicatorTagger : IndicatorClassificationTaggerBase<BreakpointIndicatorTag> {

	/// <summary>
	/// Initializes a new instance of the <see cref="BreakpointIndicatorTagger"/> class.
	/// </summary>
	/// <param name="document">The <see cref="ICodeDocument"/> whose breakpoints are kept.</param>
	public BreakpointIndicatorTagger(ICodeDocument document) : base("Breakpoint", null, document, true) {
	}

}
