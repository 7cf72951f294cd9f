using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents a sequence of EBNF terms that are matched one after the other.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
	public class EbnfConcatenation : EbnfQuantifiableTerm
	{
		private EbnfTermCollection terms = new EbnfTermCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="EbnfConcatenation"/> class.
		/// </summary>
		/// <param name="terms">The terms, in order.</param>
		public EbnfConcatenation(params EbnfTerm[] terms)
		{
			if (terms != null) {
				foreach (EbnfTerm term in terms)
					this.terms.Add(term);
			}
		}

		/// <summary>
		/// Gets the children of this instance.
		/// </summary>
		internal override IEnumerable<IGrammarNode> Children
		{
			get { return this.terms; }
		}

		/// <summary>
		/// Gets the type of this term.
		/// </summary>
		internal override EbnfTermKind Type => EbnfTermKind.Concatenation;

		/// <summary>
		/// Freezes the terms once the grammar is compiled.
		/// </summary>
		internal override void OnGrammarChanged()
		{
			this.terms.SetReadOnlyFlag(this.IsCompiled);
		}

		/// <summary>
		/// Gets the terms, in order.
		/// </summary>
		public IList<EbnfTerm> Terms
		{
			get { return this.terms; }
		}
	}
}
