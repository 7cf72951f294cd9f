using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents a choice between EBNF productions, of which one is matched.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ebnf")]
	public class EbnfAlternation : EbnfQuantifiableTerm
	{
		private CompiledEbnfProductionCollection productions = new CompiledEbnfProductionCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="EbnfAlternation"/> class.
		/// </summary>
		/// <param name="productions">The productions to choose from.</param>
		public EbnfAlternation(params EbnfProduction[] productions)
		{
			if (productions != null) {
				foreach (EbnfProduction production in productions)
					this.productions.Add(production);
			}
		}

		/// <summary>
		/// Gets the children of this instance.
		/// </summary>
		internal override IEnumerable<IGrammarNode> Children
		{
			get { return this.productions; }
		}

		/// <summary>
		/// Gets the type of this term.
		/// </summary>
		internal override EbnfTermKind Type => EbnfTermKind.Alternation;

		/// <summary>
		/// Freezes the productions once the grammar is compiled.
		/// </summary>
		internal override void OnGrammarChanged()
		{
			this.productions.IsCompiled = this.IsCompiled;
		}

		/// <summary>
		/// Gets the productions to choose from.
		/// </summary>
		public IList<EbnfProduction> Productions
		{
			get { return this.productions; }
		}
	}
}
