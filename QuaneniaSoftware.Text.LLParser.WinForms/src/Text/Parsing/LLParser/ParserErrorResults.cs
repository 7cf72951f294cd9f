using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the common results of an error callback.
	/// </summary>
	public static class ParserErrorResults
	{
		private static readonly IParserErrorResult continueResult = new ParserErrorResult() { CanContinue = true };
		private static readonly IParserErrorResult ignoreResult = new ParserErrorResult() { CanContinue = true, CanReportError = false };
		private static readonly IParserErrorResult noReportResult = new ParserErrorResult() { CanReportError = false };

		/// <summary>
		/// Gets a result that reports the error and continues parsing.
		/// </summary>
		public static IParserErrorResult Continue
		{
			get { return continueResult; }
		}

		/// <summary>
		/// Gets a result that reports no error and continues parsing.
		/// </summary>
		public static IParserErrorResult Ignore
		{
			get { return ignoreResult; }
		}

		/// <summary>
		/// Gets a result that reports no error and stops parsing the term.
		/// </summary>
		public static IParserErrorResult NoReport
		{
			get { return noReportResult; }
		}
	}
}
