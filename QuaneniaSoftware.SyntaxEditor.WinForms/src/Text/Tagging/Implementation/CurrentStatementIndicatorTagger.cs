namespace QuaneniaSoftware.Text.Tagging.Implementation;

/// <summary>
/// Keeps the current statement of a document.
/// </summary>
public class CurrentStatementIndicatorTagger : IndicatorClassificationTaggerBase<CurrentStatementIndicatorTag> {

	/// <summary>
	/// Initializes a new instance of the <see cref="CurrentStatementIndicatorTagger"/> class.
	/// </summary>
	/// <param name="document">The <see cref="ICodeDocument"/> whose current statement is kept.</param>
	public CurrentStatementIndicatorTagger(ICodeDocument document) : base("CurrentStatement", null, document, true) {
	}

}
