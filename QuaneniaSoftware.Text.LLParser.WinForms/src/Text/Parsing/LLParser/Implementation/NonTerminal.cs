using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
	/// <summary>
	/// Represents a non-terminal grammar symbol.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "NonTerminal")]
	public class NonTerminal : Symbol {
		private EbnfProduction production;

		/// <summary>
		/// Initializes a new instance of the NonTerminal class.
		/// </summary>
		/// <param name="key">The unique key for the node.</param>
		/// <exception cref="ArgumentNullException"><i>key</i> is <b>null</b>.</exception>
		public NonTerminal(string key) : base(key) {
			// An empty key is rejected here as well, raising the same exception as null.
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");
		}

		internal override IEnumerable<IGrammarNode> Children {
			get {
				// With no production, the symbol has no children.
				if (this.production != null)
					yield return this.production;
			}
		}

		internal override void OnGrammarChanged() {
			base.OnGrammarChanged();

			// Do nothing if there is no production
			if (this.production == null)
				return;

			// Ensure tree constructor is set
			this.production.AutoCreateStandardTreeConstructor(true);
			// The auto-created constructor takes this symbol's key, so default tree nodes are
			// named after the non-terminal.
			this.production.AutoCreateStandardTreeConstructor().Key = this.Key;

			// Set alternation production keys
			EbnfAlternation alternation = this.production.PatternExpression as EbnfAlternation;
			// Only a production whose tree constructor is still the auto-created one and whose
			// pattern is an alternation is marked standard; a custom constructor or a
			// non-alternation pattern skips the child keying below.
			this.production.SetIsStandardTreeConstructor(this.production.TreeConstructor == this.production.AutoCreateStandardTreeConstructor() && alternation != null);
			if (!this.production.GetIsStandardTreeConstructor())
				return;

			// Here alternation is never null, since the standard flag above requires it; each
			// alternative gets this symbol's key so its tree nodes are named after the
			// non-terminal.
			foreach (EbnfProduction child in alternation.Productions)
				child.AutoCreateStandardTreeConstructor().Key = this.Key;
		}

		internal override EbnfTermKind Type {
			get {
				return EbnfTermKind.TNonTerminal;
			}
		}

		/// <summary>
		/// Gets/Sets the optional production used to realize this <b>NonTerminal</b>.
		/// </summary>
		/// <value>An <see cref="EbnfProduction"/> instance or <b>null</b> if no production exists.</value>
		/// <exception cref="InvalidOperationException"><b>IsCompiled</b> is set to <b>true</b>.</exception>
		public EbnfProduction Production {
			get {
				return this.production;
			}
			set {
				// Once compiled, the production cannot be replaced, so compiled state never
				// disagrees with the grammar.
				if (this.IsCompiled)
					throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.production = value;
			}
		}

		/// <summary>
		/// Converts the grammar symbol to an EBNF term or expression.
		/// </summary>
		/// <param name="label">A label that is applied to the term.</param>
		/// <returns>An <see cref="EbnfSymbol"/> object.</returns>
		public override EbnfSymbol ToTerm(string label) {
			return new EbnfNonTerminal(this) {
				Label = label
			};
		}
	}
}
