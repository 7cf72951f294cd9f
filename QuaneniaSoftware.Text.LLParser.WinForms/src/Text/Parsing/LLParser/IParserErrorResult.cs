namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the result of an error callback.
	/// </summary>
	public interface IParserErrorResult
	{
		/// <summary>
		/// Gets whether parsing continues after the error.
		/// </summary>
		bool CanContinue { get; }

		/// <summary>
		/// Gets whether the error is reported.
		/// </summary>
		bool CanReportError { get; }
	}
}
