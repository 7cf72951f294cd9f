namespace QuaneniaSoftware.Text.Parsing
{
	/// <summary>
	/// Provides the requirements for an error found by a parse.
	/// </summary>
	public interface IParseError
	{
		/// <summary>
		/// Gets the classification type with which a view shows the error.
		/// </summary>
		IClassificationType ClassificationType { get; }

		/// <summary>
		/// Gets the description of the error.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the level of the error.
		/// </summary>
		ParseErrorLevel Level { get; }

		/// <summary>
		/// Gets the range of text that the error applies to.
		/// </summary>
		TextPositionRange PositionRange { get; }
	}
}
