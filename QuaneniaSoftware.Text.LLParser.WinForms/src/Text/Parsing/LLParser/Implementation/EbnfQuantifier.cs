using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents an EBNF term that is matched a number of times within a range.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
	public class EbnfQuantifier : EbnfTerm
	{
		private EbnfTerm child;
		private int? maximum;
		private int minimum;

		/// <summary>
		/// Initializes a new instance of the <see cref="EbnfQuantifier"/> class.
		/// </summary>
		/// <param name="child">The quantified term.</param>
		/// <param name="minimum">The minimum number of matches.</param>
		/// <param name="maximum">The maximum number of matches, or <see langword="null"/> for no limit.</param>
		public EbnfQuantifier(EbnfTerm child, int minimum, int? maximum)
		{
			this.child = child;
			this.minimum = minimum;
			this.maximum = maximum;
		}

		/// <summary>
		/// Gets whether the term may match nothing.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override bool AllowsEmptyMatch()
		{
			return this.minimum == 0;
		}

		/// <summary>
		/// Gets the children of this instance.
		/// </summary>
		internal override IEnumerable<IGrammarNode> Children
		{
			get { if (this.child != null) { yield return this.child; } }
		}

		/// <summary>
		/// Gets the type of this term.
		/// </summary>
		internal override EbnfTermKind Type => EbnfTermKind.Quantifier;

		/// <summary>
		/// Gets or sets the quantified term.
		/// </summary>
		public EbnfTerm Child
		{
			get { return this.child; }
			set {
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.child = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of matches, or <see langword="null"/> for no limit.
		/// </summary>
		public int? Maximum
		{
			get { return this.maximum; }
			set {
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.maximum = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum number of matches.
		/// </summary>
		public int Minimum
		{
			get { return this.minimum; }
			set {
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.minimum = value;
			}
		}
	}
}
