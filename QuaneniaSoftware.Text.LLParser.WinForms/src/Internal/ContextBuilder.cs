namespace QuaneniaSoftware.Internal
{
	using System;
	using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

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
		public ContextBuilder(Grammar grammar)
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
		protected override void OnNodeVisited(IGrammarNode node)
		{
			// Each node is recorded once, since the visitor calls this only on first visit; a
			// non-terminal is never also added as a terminal.
			this.context.GetNodes().Add(node);

			NonTerminal nonTerminal = node as NonTerminal;
			if (nonTerminal != null)
			{
				this.context.GetNonTerminals().Add(nonTerminal);
				return;
			}

			Terminal terminal = node as Terminal;
			if (terminal != null)
				this.context.GetTerminals().Add(terminal);
		}
	}
}
