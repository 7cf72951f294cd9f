namespace QuaneniaSoftware.Internal
{
	using System;
	using GRAMMAR = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Grammar;
	using GRAMMAR_NODE = QuaneniaSoftware.Internal.IGrammarNode;
	using NONTERMINAL = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal;
	using TERMINAL = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal;

	/// <summary>
	/// Implements an object that builds a compiler knowledge base.
	/// </summary>
	internal class ContextBuilder : GrammarVisitor
	{
		private CompilationContext context;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextBuilder"/> class.
		/// </summary>
		/// <param name="grammar">The grammar.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="grammar"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		public ContextBuilder(GRAMMAR grammar)
		{
			if (grammar == null)
				throw new ArgumentNullException("grammar");

			this.context = new CompilationContext(grammar);
		}

		/// <summary>
		/// Gets the compiler information that is being built.
		/// </summary>
		public CompilationContext GetContext()
		{
			return this.context;
		}

		/// <summary>
		/// Adds the item to the compiler information's knowledge node.
		/// </summary>
		/// <param name="node">The node.</param>
		protected override void OnNodeVisited(GRAMMAR_NODE node)
		{
			// Each node is recorded once, since the visitor calls this only on first visit; a
			// non-terminal is never also added as a terminal.
			this.context.GetNodes().Add(node);

			NONTERMINAL nonTerminal = node as NONTERMINAL;
			if (nonTerminal != null)
			{
				this.context.GetNonTerminals().Add(nonTerminal);
				return;
			}

			TERMINAL terminal = node as TERMINAL;
			if (terminal != null)
				this.context.GetTerminals().Add(terminal);
		}
	}
}
