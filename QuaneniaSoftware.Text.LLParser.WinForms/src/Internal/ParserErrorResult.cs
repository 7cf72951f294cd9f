/*
 * Holds two settable flags for a parser error outcome; CanReportError starts true and CanContinue
 * starts false.
 */
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Parsing.LLParser;

internal class ParserErrorResult : IParserErrorResult
{
	private bool canReportError;

	private bool canContinue;

	public ParserErrorResult()
	{
		CanReportError = true;
	}

	public bool CanReportError
	{
		get
		{
			return canReportError;
		}
		set
		{
			canReportError = value;
		}
	}

	public bool CanContinue
	{
		get
		{
			return canContinue;
		}
		set
		{
			canContinue = value;
		}
	}
}
