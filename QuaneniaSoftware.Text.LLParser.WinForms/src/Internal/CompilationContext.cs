namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using GRAMMAR = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Grammar;
	using GRAMMAR_NODE = QuaneniaSoftware.Internal.IGrammarNode;
	using NONTERMINAL = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal;
	using TERMINAL = QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal;

	/// <summary>
	/// Represents compiler and runtime information for a grammar.
	/// </summary>
	internal class CompilationContext
	{
		/// <summary>
		/// Every visited node in visit order; it is cleared after compilation.
		/// </summary>
		private List<GRAMMAR_NODE> grammarNodes;
		/// <summary>
		/// Built lazily on first request from the list; later additions to the list are not
		/// reflected.
		/// </summary>
		private Dictionary<String, NONTERMINAL> nonTerminalsByKey;
		private List<NONTERMINAL> nonTerminals;
		private Dictionary<String, TERMINAL> terminalsByKey;
		private List<TERMINAL> terminals;

		private LLParserRunner result;
		private GRAMMAR grammar;

		/// <summary>
		/// Initializes a new instance of the <see cref="CompilationContext"/> class.
		/// </summary>
		/// <param name="grammar">The grammar.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="grammar"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		public CompilationContext(GRAMMAR grammar)
		{
			if (grammar == null)
				throw new System.ArgumentNullException("grammar");
			
			grammarNodes = new List<GRAMMAR_NODE>();
			nonTerminals = new List<NONTERMINAL>();
			terminals = new List<TERMINAL>();

			this.SetGrammar(grammar);
		}

		/// <summary>
		/// Gets the list of nodes in the knowledge base.
		/// </summary>
		internal IList<GRAMMAR_NODE> GetNodes()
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
		public GRAMMAR GetGrammar()
		{
			return this.grammar;
		}

		private void SetGrammar(GRAMMAR value)
		{
			this.grammar = value;
		}

		/// <summary>
		/// Gets a lookup table of <see cref="QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal"/> items in the knowledge base, indexed by key.
		/// </summary>
		public IDictionary<String, NONTERMINAL> GetNonTerminalsByKey()
		{
			// Null items and empty keys are skipped. With duplicate keys, the last one wins.
			if (nonTerminalsByKey == null)
			{
				this.nonTerminalsByKey = new Dictionary<String, NONTERMINAL>();
				foreach (NONTERMINAL nonTerminal in this.nonTerminals)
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
		public List<NONTERMINAL> GetNonTerminals()
		{
			return this.nonTerminals;
		}

		/// <summary>
		/// Gets a lookup table of <see cref="QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Terminal"/> items in the knowledge base, indexed by key.
		/// </summary>
		public IDictionary<String, TERMINAL> GetTerminalsByKey()
		{
			// Same lazy rules as the non-terminal lookup: built once, skipping null or empty keys,
			// with the last duplicate winning.
			if (terminalsByKey == null)
			{
				this.terminalsByKey = new Dictionary<String, TERMINAL>();
				foreach (TERMINAL terminal in this.terminals)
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
		public List<TERMINAL> GetTerminals()
		{
			return this.terminals;
		}
	}
}
