#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents an abstract base class for an EBNF terminal or non-terminal.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
	public abstract class EbnfSymbol : EbnfQuantifiableTerm
	{
		/// <summary>
		/// The grammar symbol this term stands for, whether a terminal or a non-terminal.
		/// </summary>
		internal abstract Symbol Symbol{get;}
	}
}
