/*
 * Keeps everything the debugger shows for one attached parser. This covers the wrapped terminals
 * and non-terminals of the compiled grammar, the EBNF text, the breakpoint list, stacks of the
 * current non-terminals and EBNF terms, and the live parser state. Debugging runs on a clone of
 * the compiled runner. NotifyStart clears the stacks and hands this object to that session as its
 * debug context before a run. NotifyStop resets the session and clears the stacks afterwards. The
 * views over the parser state return null or an empty list while no parse is active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal class DebuggerState : InfiniteLifetimeObjectBase, IGrammarAccessor, IDebuggerState
	{
		public DebuggerState(ILLParser parser)
		{
			RuntimeInitializer.Initialize();
			this.breakpoints = new List<IBreakpoint>();
			if (parser == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(960));
			}
			Grammar grammar = parser.Grammar;
			this.InitializeNonTerminals(grammar.GetCompiledGrammar().GetNonTerminals());
			this.InitializeTerminals(grammar.GetCompiledGrammar().GetTerminals());
			this.NonTerminalStack = new Stack<IDebuggableNonTerminal>();
			this.TermStack = new Stack<IDebuggableEbnfTerm>();
			// Works on a clone of the compiled runner rather than on the runner itself. Every
			// later session call in this class goes through the clone.
			this.SetSession(grammar.GetCompiledGrammar().GetResult().Clone());
			this.SetEbnfRepresentation(new EbnfRepresentation(grammar));
			// Copies each grammar node's position range within the EBNF text onto the node itself,
			// so the node can be located in the Ebnf string.
			foreach (IGrammarNode term in this.GetEbnfRepresentation().Keys)
			{
				term.EbnfPositionRange = this.GetEbnfRepresentation()[term];
			}
		}

		internal LLParserRunner GetSession()
		{
			return this.session;
		}

		private void SetSession(LLParserRunner value)
		{
			this.session = value;
		}

		private void InitializeNonTerminals(IEnumerable<NonTerminal> nonTerminals)
		{
			List<IDebuggableNonTerminal> list = new List<IDebuggableNonTerminal>();
			foreach (NonTerminal nonTerminal in nonTerminals)
			{
				list.Add(new DebuggableNonTerminal(nonTerminal));
			}
			this.NonTerminals = new ReadOnlyCollection<IDebuggableNonTerminal>(list);
		}

		private void InitializeTerminals(IEnumerable<Terminal> terminals)
		{
			List<IDebuggableTerminal> list = new List<IDebuggableTerminal>();
			foreach (Terminal terminal in terminals)
			{
				list.Add(new DebuggableTerminal(terminal));
			}
			this.Terminals = new ReadOnlyCollection<IDebuggableTerminal>(list);
		}

		private EbnfRepresentation GetEbnfRepresentation()
		{
			return this.ebnfRepresentation;
		}

		private void SetEbnfRepresentation(EbnfRepresentation value)
		{
			this.ebnfRepresentation = value;
		}

		private void ClearStacks()
		{
			this.NonTerminalStack.Clear();
			this.TermStack.Clear();
		}

		internal void NotifyStart()
		{
			this.ClearStacks();
			this.GetSession().SetDebugContext(this);
		}

		internal void NotifyStop()
		{
			this.GetSession().ResetLocked();
			this.ClearStacks();
		}

		public void AddBreakpoint(IDebuggableSymbol symbol)
		{
			if (symbol == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(1144));
			}
			this.breakpoints.Add(new Breakpoint(symbol));
		}

		/// <summary>
		/// Returns the live list, so callers can add or remove entries directly and bypass the null
		/// check in AddBreakpoint.
		/// </summary>
		public IList<IBreakpoint> Breakpoints
		{
			get
			{
				return this.breakpoints;
			}
		}

		/// <summary>
		/// Depth threshold for the session. Debugger sets it to 0, to int.MaxValue, or to a value
		/// derived from TermStack.Count before it runs the parser or requests a pause.
		/// </summary>
		public int BreakTermStackLevel { get; set; }

		public string Ebnf
		{
			get
			{
				return this.GetEbnfRepresentation().ToString();
			}
		}

		public bool IsBreakForCanMatch { get; set; }

		/// <summary>
		/// Builds a new list of fresh wrappers on every read, and the list is empty when no parse
		/// is active. Edits to the returned list do not reach the parser state.
		/// </summary>
		public IList<IDebuggableAstNodeMatch> Matches
		{
			get
			{
				List<IDebuggableAstNodeMatch> list = new List<IDebuggableAstNodeMatch>();
				if (this.ParserState != null)
				{
					foreach (IAstNodeMatch match in this.ParserState.AstNodeBuilder.Matches)
					{
						list.Add(new DebuggableAstNodeMatch(match));
					}
				}
				return list;
			}
		}

		public IList<IDebuggableNonTerminal> NonTerminals { get; private set; }

		public Stack<IDebuggableNonTerminal> NonTerminalStack { get; private set; }

		/// <summary>
		/// Unlike Matches, this returns null rather than an empty list when no parse is active.
		/// </summary>
		public IEnumerable<IParseError> ParseErrors
		{
			get
			{
				if (this.ParserState != null)
				{
					List<IParseError> list = new List<IParseError>();
					foreach (IParseError error in this.ParserState.ParseErrors)
					{
						list.Add(new DebuggableParseError(error));
					}
					return list;
				}
				return null;
			}
		}

		public IParserState ParserState { get; set; }

		public void RemoveBreakpoint(IDebuggableSymbol symbol)
		{
			if (symbol == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(1144));
			}
			// Walks backwards so that RemoveAt does not shift entries not yet visited. Every
			// breakpoint whose symbol is the same reference as the argument is removed, and an
			// unknown symbol removes nothing.
			for (int i = this.breakpoints.Count - 1; i >= 0; i--)
			{
				if (this.breakpoints[i].Symbol == symbol)
				{
					this.breakpoints.RemoveAt(i);
				}
			}
		}

		public IDebuggableAstNode RootNode
		{
			get
			{
				if (this.ParserState != null)
				{
					IAstNode rootNode = this.ParserState.AstNodeBuilder.RootNode;
					if (rootNode != null)
					{
						return new DebuggableAstNode(rootNode);
					}
				}
				return null;
			}
		}

		public IList<IDebuggableTerminal> Terminals { get; private set; }

		public Stack<IDebuggableEbnfTerm> TermStack { get; private set; }

		public ITokenReader TokenReader
		{
			get
			{
				if (this.ParserState != null)
				{
					return new DebuggableTokenReader(this.ParserState.TokenReader);
				}
				return null;
			}
		}

		private List<IBreakpoint> breakpoints;

		private LLParserRunner session;

		private EbnfRepresentation ebnfRepresentation;
	}
}
