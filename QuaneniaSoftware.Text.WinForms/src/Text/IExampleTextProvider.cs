namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides example text of a syntax language, shown for instance when its colours are edited.
	/// </summary>
	public interface IExampleTextProvider
	{
		/// <summary>
		/// Gets the example text.
		/// </summary>
		string ExampleText { get; }
	}
}
