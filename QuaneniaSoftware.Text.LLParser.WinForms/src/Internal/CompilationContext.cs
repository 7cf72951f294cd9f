namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

	/// <summary>
	/// Represents compiler and runtime information for a grammar.
	/// </summary>
	internal class CompilationContext
	{
		/// <summary>
		/// Every visited node in visit order; it is cleared after compilation.
		/// </summary>
		private List<IGrammarNode> grammarNodes;
		/// <summary>
		/// Built lazily on first request from the list; later additions to the list are not
		/// reflected.
		/// </summary>
		private Dictionary<String, NonTerminal> nonTerminalsByKey;
		private List<NonTerminal> nonTerminals;
		private Dictionary<String, Terminal> terminalsByKey;
		private List<Terminal> terminals;

		private LLParserRunner result;
		private Grammar grammar;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompilationContext"/> class.
		/// </summary>
		/// <param name="grammar">The grammar.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="grammar"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		public CompilationContext(Grammar grammar)
		{
			if (grammar == null)
				throw new System.ArgumentNullException("grammar");
			
			grammarNodes = new List<IGrammarNode>();
			nonTerminals = new List<NonTerminal>();
			terminals = new List<Terminal>();

			this.SetGrammar(grammar);
		}

		/// <summary>
		/// Gets the list of nodes in the knowledge base.
		/// </summary>
		internal IList<IGrammarNode> GetNodes()
		{
			return this.grammarNodes;
		}

		/// <summary>
		/// Gets the result of compiling the grammar.
		/// </summary>
		internal LLParserRunner GetResult()
		{
			return result;
		}

		/// <summary>
		/// Sets the result of compiling the grammar.
		/// </summary>
		internal void SetResult(LLParserRunner value)
		{
			result = value;
		}

		/// <summary>
		/// Gets the grammar related to the compiler information.
		/// </summary>
		/// <returns>The grammar.</returns>
		public Grammar GetGrammar()
		{
			return this.grammar;
		}

		private void SetGrammar(Grammar value)
		{
			this.grammar = value;
		}

		/// <summary>
		/// Gets a lookup table of <see cref="QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal"/> items in the knowledge base, indexed by key.
		/// </summary>
		public IDictionary<String, NonTerminal> GetNonTerminalsByKey()
		{
			// Null items and empty keys are skipped. With duplicate keys, the last one wins.
			if (nonTerminalsByKey == null)
			{
				this.nonTerminalsByKey = new Dictionary<String, NonTerminal>();
				foreach (NonTerminal nonTerminal in this.nonTerminals)
				{
					if ((nonTerminal != null) && (!String.IsNullOrEmpty(nonTerminal.Key)))
						this.nonTerminalsByKey[nonTerminal.Key] = nonTerminal;
				}
			}
			return this.nonTerminalsByKey;
		}

		/// <summary>
		/// Gets the collection of <see cref="QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal"/> items in the knowledge base.
		/// </summary>
		/// <returns>The non terminals.</returns>
		public List<NonTerminal> GetNonTerminals()
		{
			return this.nonTerminals;
		}

		/// <summary>
		/// Gets a lookup table of <see cref="QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal"/> items in the knowledge base, indexed by key.
		/// </summary>
		public IDictionary<String, Terminal> GetTerminalsByKey()
		{
			// Same lazy rules as the non-terminal lookup: built once, skipping null or empty keys,
			// with the last duplicate winning.
			if (terminalsByKey == null)
			{
				this.terminalsByKey = new Dictionary<String, Terminal>();
				foreach (Terminal terminal in this.terminals)
				{
					if ((terminal != null) && (!String.IsNullOrEmpty(terminal.Key)))
						this.terminalsByKey[terminal.Key] = terminal;
				}
			}
			return this.terminalsByKey;
		}

		/// <summary>
		/// Gets the collection of <see cref="QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal"/> items in the knowledge base.
		/// </summary>
		/// <returns>The terminals.</returns>
		public List<Terminal> GetTerminals()
		{
			return this.terminals;
		}
	}
}
