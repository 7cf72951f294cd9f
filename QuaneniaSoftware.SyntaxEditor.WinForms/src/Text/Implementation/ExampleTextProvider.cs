namespace QuaneniaSoftware.Text.Implementation;

/// <summary>
/// Provides a fixed example text of a syntax language, such as the one a language definition holds.
/// </summary>
public class ExampleTextProvider : IExampleTextProvider
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ExampleTextProvider"/> class.
	/// </summary>
	/// <param name="exampleText">The example text.</param>
	public ExampleTextProvider(string exampleText)
	{
		this.ExampleText = exampleText;
	}

	/// <inheritdoc/>
	public string ExampleText { get; private set; }
}
