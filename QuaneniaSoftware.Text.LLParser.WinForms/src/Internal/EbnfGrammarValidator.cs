/*
 * Walks an EBNF grammar tree and throws InvalidGrammarException at the first node whose structure
 * is invalid, checking each node when it is entered (OnNodeVisited) and recording labels when it
 * is left (OnNodeLeft). A stack of non-terminals tracks which keyed rule encloses the current
 * node, so error messages can name it. A second stack holds one label set for each enclosing term
 * that allows an empty match. Every push on entry must be matched by a pop on leave, so the
 * visitor base has to pair both calls for each node.
 */
namespace QuaneniaSoftware.Internal {

	using QuaneniaSoftware.Products.Text.LLParser;
	using QuaneniaSoftware.Text.Parsing.LLParser;
	using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>Validates the nodes of an EBNF grammar.</summary>
	internal class EbnfGrammarValidator: GrammarVisitor {

		/// <summary>
		/// Pushed when a non-terminal is entered and popped when it is left; its top supplies
		/// CurrentKey.
		/// </summary>
		private Stack<NonTerminal> nonTerminalStack;
		/// <summary>
		/// One level for each open term that allows an empty match; labels are recorded and checked
		/// only against the top level.
		/// </summary>
		private Stack<TermLabelSet> ebnfLabelStack;

		/// <summary>Adds the specified label to the current label set.</summary>
		/// <param name="label">The label to add.</param>
		private void AddLabel(string label) {
			// Labels are optional
			if (!string.IsNullOrEmpty(label)) {
				// Ensure we are in an EBNF block
				if (this.ebnfLabelStack.Count > 0) {
					// Ensure the label has not already been defined
					TermLabelSet level = this.ebnfLabelStack.Peek();
					// A label may be defined only once within the same level; the same label in
					// two different levels is allowed.
					if (level.Contains(label))
						throw new InvalidGrammarException(SR.GetString(SRName.ExDuplicateLabel, this.CurrentKey, label, level.GetTerm().ToEbnfString()));
					else
						level.Add(label);
				}
			}
		}

		/// <summary>Gets the current grammar node key.</summary>
		private string CurrentKey {
			get {
				// Null when the node lies outside any keyed non-terminal, so messages then carry a
				// null key.
				if (this.nonTerminalStack.Count > 0)
					return this.nonTerminalStack.Peek().Key;
				return null;
			}
		}

		/// <summary>Ensures the specified label is valid.</summary>
		/// <param name="label">The label to ensure.</param>
		private void EnsureLabel(string label) {
			// Labels are optional
			if (!string.IsNullOrEmpty(label)) {
				// Ensure we are in an EBNF block
				if (this.ebnfLabelStack.Count > 0) {
					// Ensure the label has been defined
					TermLabelSet level = this.ebnfLabelStack.Peek();
					// Labels are added only when their term is left, so a reference succeeds only
					// for a label already recorded in this level, typically a term that comes
					// earlier.
					if (!level.Contains(label))
						throw new InvalidGrammarException(SR.GetString(SRName.ExLabelNotFound, this.CurrentKey, label, level.GetTerm().ToEbnfString()));
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnNodeLeft(IGrammarNode node) {
			// Remove the label stack level for terms that allow empty matches
			EbnfTerm ebnfTerm = node as EbnfTerm;
			// The pop comes before the switch, so the label of a term that allows an empty match
			// is added to the enclosing level, not to the level that term opened.
			if ((ebnfTerm != null) && ebnfTerm.AllowsEmptyMatch())
				this.ebnfLabelStack.Pop();

			// Validate the node
			switch (node.Type) {
				// A Label-kind node may be either a LabelNode or a LabelMatchNode; any other
				// object of this kind is skipped.
				case EbnfTermKind.Label:
					LabelNode labelNode = node as LabelNode;
					if (labelNode != null)
						EnsureLabel(labelNode.GetLabel());
					else {
						LabelMatchNode labelMatchNode = node as LabelMatchNode;
						if (labelMatchNode != null)
							EnsureLabel(labelMatchNode.GetLabel());
					}
					break;

				case EbnfTermKind.Alternation:
					AddLabel(((EbnfAlternation)node).Label);
					break;

				case EbnfTermKind.Concatenation:
					AddLabel(((EbnfConcatenation)node).Label);
					break;

				case EbnfTermKind.NonTerminal:
					AddLabel(((EbnfNonTerminal)node).Label);
					break;

				case EbnfTermKind.Production:
					AddLabel(((EbnfProduction)node).Label);
					break;

				case EbnfTermKind.Quantifier:
					AddLabel(((EbnfQuantifier)node).Label);
					break;

				case EbnfTermKind.Terminal:
					AddLabel(((EbnfTerminal)node).Label);
					break;

				// Matches the push made when the non-terminal was entered, restoring the enclosing
				// key.
				case EbnfTermKind.TNonTerminal:
					this.nonTerminalStack.Pop();
					break;

			}
		}

		/// <inheritdoc/>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnNodeVisited(IGrammarNode node) {
			// Validate the node
			switch (node.Type) {
				case EbnfTermKind.Alternation:
					EbnfAlternation ebnfAlternation = (EbnfAlternation)node;
					// A null or empty production list is rejected before the loop, so the loop
					// only needs to reject null entries.
					if ((ebnfAlternation.Productions == null) || (ebnfAlternation.Productions.Count == 0))
						throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfAlternationNoProductions, this.CurrentKey));
					foreach (EbnfProduction p in ebnfAlternation.Productions)
						if (p == null)
							throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfAlternationNullProduction, this.CurrentKey));
					break;

				case EbnfTermKind.Concatenation:
					EbnfConcatenation ebnfConcatenation = (EbnfConcatenation)node;
					if ((ebnfConcatenation.Terms == null) || (ebnfConcatenation.Terms.Count == 0))
						throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfConcatenationNoTerms, this.CurrentKey));
					foreach (EbnfTerm t in ebnfConcatenation.Terms)
						if (t == null)
							throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfConcatenationNullTerm, this.CurrentKey));
					break;

				case EbnfTermKind.NonTerminal:
					EbnfNonTerminal ebnfNonTerminal = (EbnfNonTerminal)node;
					if (ebnfNonTerminal.NonTerminal == null)
						throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfNonTerminalNoNonTerminal, this.CurrentKey));
					break;

				case EbnfTermKind.Production:
					EbnfProduction ebnfProduction = (EbnfProduction)node;
					// This message names the node type and property rather than CurrentKey.
					if (ebnfProduction.PatternExpression == null)
						throw new InvalidGrammarException(SR.GetString(SRName.ExGrammarNodeNoPropertyValue, ebnfProduction.GetType().Name, "PatternExpression"));
					if (ebnfProduction.TreeConstructor != null)
						if (ebnfProduction.TreeConstructor.IsList)
							throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfProductionNoTreeConstructorList, this.CurrentKey));
					break;

				case EbnfTermKind.Quantifier:
					EbnfQuantifier ebnfQuantifier = (EbnfQuantifier)node;
					// Minimum must be at least 0; a Maximum, when set, must be at least 1 and at
					// least Minimum. For example, Minimum 2 with Maximum 1 fails, Minimum 0 with
					// Maximum 0 fails, and Minimum 0 with no Maximum passes.
					if (ebnfQuantifier.Minimum < 0)
						throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfQuantifierInvalidMinimum, this.CurrentKey));
					else if (ebnfQuantifier.Maximum.HasValue)
						if ((ebnfQuantifier.Maximum.Value < 1) || (ebnfQuantifier.Maximum.Value < ebnfQuantifier.Minimum))
							throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfQuantifierInvalidMaximum, this.CurrentKey));
					break;

				case EbnfTermKind.Terminal:
					EbnfTerminal ebnfTerminal = (EbnfTerminal)node;
					if (ebnfTerminal.Terminal == null)
						throw new InvalidGrammarException(SR.GetString(SRName.ExEbnfTerminalNoTerminal, this.CurrentKey));
					break;

				case EbnfTermKind.TTerminal:
					Terminal terminal = (Terminal)node;
					// A terminal is accepted if it has either an Id or a Key; it fails only when
					// both are missing.
					if (!terminal.Id.HasValue && (terminal.Key == null))
						throw new InvalidGrammarException(SR.GetString(SRName.ExGrammarNodeNoPropertyValue, terminal.GetType().Name, "Key"));
					break;

				case EbnfTermKind.TNonTerminal:
					NonTerminal nonTerminal = (NonTerminal)node;
					if (nonTerminal.Key == null)
						throw new InvalidGrammarException(SR.GetString(SRName.ExGrammarNodeNoPropertyValue, nonTerminal.GetType().Name, "Key"));
					if (nonTerminal.Production == null)
						throw new InvalidGrammarException(SR.GetString(SRName.ExKeyedGrammarNodeNoPropertyValue, nonTerminal.GetType().Name, nonTerminal.Key, "Production"));
					// Pushed only after both checks pass, so a throwing non-terminal leaves the
					// stack unchanged.
					this.nonTerminalStack.Push(nonTerminal);
					break;

			}

			// Create a new label stack level for terms that allow empty matches
			EbnfTerm ebnfTerm = node as EbnfTerm;
			if ((ebnfTerm != null) && ebnfTerm.AllowsEmptyMatch()) {
				TermLabelSet level = new TermLabelSet();
				// The term is stored so that label errors can show its EBNF text.
				level.SetTerm(ebnfTerm);
				this.ebnfLabelStack.Push(level);
			}
		}

		/// <summary>Initializes a new instance of the EbnfGrammarValidator class.</summary>
		public EbnfGrammarValidator(): base() {
			this.nonTerminalStack = new Stack<NonTerminal>();
			this.ebnfLabelStack = new Stack<TermLabelSet>();
		}

		/// <summary>Provides a container for labels within a particular level.</summary>
		private class TermLabelSet: List<string> {

			/// <summary>
			/// The term whose scope this label set covers; it is used only in error messages.
			/// </summary>
			private EbnfTerm ebnfTerm;

			public EbnfTerm GetTerm() {
				return this.ebnfTerm;
			}

			public void SetTerm(EbnfTerm term) {
				this.ebnfTerm = term;
			}
		}

	}

}
