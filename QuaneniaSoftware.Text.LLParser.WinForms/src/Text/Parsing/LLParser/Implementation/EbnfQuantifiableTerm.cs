using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents an abstract base class for an EBNF term that can be quantified.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Quantifiable")]
	public abstract class EbnfQuantifiableTerm : EbnfTerm
	{
		/// <summary>
		/// Sets the callback to invoke when this node is processed during completion.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnComplete(ParserCallback callback)
		{
			base.OnComplete(callback);
			return this;
		}

		/// <summary>
		/// Sets the callback to invoke when this node is at an error position.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnError(ParserErrorCallback callback)
		{
			base.OnError(callback);
			return this;
		}

		/// <summary>
		/// Indicates that an error should be reported and parsing continued.
		/// </summary>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnErrorContinue()
		{
			base.OnErrorContinue();
			return this;
		}

		/// <summary>
		/// Indicates that no error should be reported and parsing continued.
		/// </summary>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnErrorIgnore()
		{
			base.OnErrorIgnore();
			return this;
		}

		/// <summary>
		/// Indicates that no error should be reported and parsing should stop.
		/// </summary>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnErrorNoReport()
		{
			base.OnErrorNoReport();
			return this;
		}

		/// <summary>
		/// Sets the callback to invoke when this node is processed during initialization.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnInitialize(ParserCallback callback)
		{
			base.OnInitialize(callback);
			return this;
		}

		/// <summary>
		/// Sets the callback to invoke when this node is successfully processed during parsing.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>This instance.</returns>
		public new EbnfQuantifiableTerm OnSuccess(ParserCallback callback)
		{
			base.OnSuccess(callback);
			return this;
		}

		/// <summary>
		/// Quantifies this term to an optional value.
		/// </summary>
		/// <returns>An <see cref="EbnfQuantifier"/> representing this term as optional.</returns>
		public EbnfQuantifier Optional()
		{
			return this.Range(0, 1);
		}

		/// <summary>
		/// Quantifies this term to a range of values.
		/// </summary>
		/// <param name="min">The minimum number of matches.</param>
		/// <param name="max">The maximum number of matches, or <see langword="null"/> for no limit.</param>
		/// <returns>An <see cref="EbnfQuantifier"/> representing this term as a range of values.</returns>
		public EbnfQuantifier Range(int min, int? max)
		{
			return new EbnfQuantifier(this, min, max);
		}

		/// <summary>
		/// Quantifies this term to zero or more values.
		/// </summary>
		/// <returns>An <see cref="EbnfQuantifier"/> representing this term as zero or more.</returns>
		public EbnfQuantifier ZeroOrMore()
		{
			return this.Range(0, null);
		}
	}
}
