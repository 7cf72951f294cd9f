using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents a reference to a non-terminal in an EBNF term.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "NonTerminal")]
	public sealed class EbnfNonTerminal : EbnfSymbol
	{
		private NonTerminal nonTerminal;

		/// <summary>
		/// Initializes a new instance of the <see cref="EbnfNonTerminal"/> class.
		/// </summary>
		/// <param name="nonTerminal">The non-terminal.</param>
		public EbnfNonTerminal(NonTerminal nonTerminal)
		{
			this.nonTerminal = nonTerminal;
		}

		/// <summary>
		/// Gets whether this term is reported as one unit when it fails to match, as a terminal is: a
		/// reference to a non-terminal always is.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool IsTerminal()
		{
			return true;
		}

		/// <summary>
		/// Gets the children of this instance.
		/// </summary>
		internal override IEnumerable<IGrammarNode> Children
		{
			get { if (this.nonTerminal != null) { yield return this.nonTerminal; } }
		}

		/// <summary>
		/// Gets the symbol for this term.
		/// </summary>
		internal override Symbol Symbol => this.nonTerminal;

		/// <summary>
		/// Gets the type of this term.
		/// </summary>
		internal override EbnfTermKind Type => EbnfTermKind.NonTerminal;

		/// <summary>
		/// Gets or sets the non-terminal.
		/// </summary>
		public NonTerminal NonTerminal
		{
			get { return this.nonTerminal; }
			set {
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.nonTerminal = value;
			}
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents this instance.</returns>
		public override string ToString()
		{
			if ((this.nonTerminal == null) || String.IsNullOrEmpty(this.nonTerminal.Key))
				return "<NONTERMINAL>";
			return this.nonTerminal.Key;
		}
	}
}
