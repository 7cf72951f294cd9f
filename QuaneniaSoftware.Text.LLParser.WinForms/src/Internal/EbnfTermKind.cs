namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Specifies the kind of a grammar node.
	/// </summary>
	internal enum EbnfTermKind
	{
		/// <summary>An <c>EbnfAlternation</c>.</summary>
		Alternation,
		/// <summary>An <c>EbnfConcatenation</c>.</summary>
		Concatenation,
		/// <summary>An <c>EbnfNonTerminal</c> term.</summary>
		NonTerminal,
		/// <summary>An <c>EbnfProduction</c>.</summary>
		Production,
		/// <summary>An <c>EbnfQuantifier</c>.</summary>
		Quantifier,
		/// <summary>An <c>EbnfTerminal</c> term.</summary>
		Terminal,
		/// <summary>A <c>NonTerminal</c> symbol.</summary>
		TNonTerminal,
		/// <summary>A <c>Terminal</c> symbol.</summary>
		TTerminal,
		/// <summary>A tree construction node that refers to a label.</summary>
		Label,
		/// <summary>Any other tree construction node.</summary>
		TreeConstruction,
	}
}
