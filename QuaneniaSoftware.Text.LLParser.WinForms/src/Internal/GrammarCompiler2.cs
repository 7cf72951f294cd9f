namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using QuaneniaSoftware.Text.Parsing.LLParser;
	using QuaneniaSoftware.Resources.Text.LLParser.Implementation;
	using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
	using SR = QuaneniaSoftware.Products.Text.LLParser.SR;
	using SRName = QuaneniaSoftware.Products.Text.LLParser.SRName;
	
	/// <summary>
	/// Prepares a grammar for the LL parser compiler: computes the set of terminals that can start
	/// each term and rejects grammars whose alternations share a start terminal or whose rules are
	/// left-recursive.
	/// </summary>
	internal abstract class GrammarCompiler2
	{
		#region Functions
		/// <summary>
		/// Clears every cached match condition and matcher so a failed analysis leaves no partial
		/// results behind; node kinds not listed here are left untouched.
		/// </summary>
		private static void ResetMatchConditions(CompilationContext compilerInfo)
		{
			foreach (IGrammarNode grammarNode in compilerInfo.GetNodes())
			{
				EbnfTermKind type = grammarNode.Type;
				if (type == EbnfTermKind.TTerminal || type == EbnfTermKind.TNonTerminal)
				{
					((Symbol)grammarNode).SetMatcher(null);
				}
				else if (type == EbnfTermKind.Terminal || type == EbnfTermKind.NonTerminal || type == EbnfTermKind.Concatenation || type == EbnfTermKind.Alternation || type == EbnfTermKind.Quantifier || type == EbnfTermKind.Production)
				{
					((EbnfTerm)grammarNode).SetMatchCondition(null);
				}
			}
		}

		/// <summary>
		/// Runs two passes in order. The first fills in a start set for every rule, stopping each
		/// concatenation early. The second recomputes every alternation, concatenation, production
		/// and quantifier in full, using the rule sets the first pass cached.
		/// </summary>
		private static void ComputeMatchConditions(CompilationContext compilerInfo)
		{
			// Traverse and identify non-terminals that may be empty
			foreach (NonTerminal nonTerminal in compilerInfo.GetNonTerminals())
			{
				// A fresh empty stack per rule, so each rule starts its own left-recursion chain
				// and pushes itself when first evaluated.
				Stack<NonTerminal> ruleChainStack = new Stack<NonTerminal>();
				ComputeMatchCondition(compilerInfo, ruleChainStack, nonTerminal, false);
			}

			// Precompile using all
			foreach (NonTerminal nonTerminal in compilerInfo.GetNonTerminals())
			{
				// The rule is already on the stack because its pattern is evaluated directly, so a
				// path that leads back to it is reported as left recursion.
				Stack<NonTerminal> ruleChainStack = new Stack<NonTerminal>(new NonTerminal[] { nonTerminal });
				ComputeMatchCondition(compilerInfo, ruleChainStack, nonTerminal.Production.PatternExpression, true);
			}
		}

		/// <summary>
		/// Returns the set of terminals that can start the node, caching it on the node. In the
		/// precompile pass, composite nodes are always recomputed, while terminal and non-terminal
		/// references keep their first cached value.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static TerminalMatchCondition ComputeMatchCondition(CompilationContext compilerInfo, Stack<NonTerminal> ruleChainStack, IGrammarNode node, Boolean isPrecompile)
		{
			switch (node.Type)
			{
				case EbnfTermKind.Alternation:
					EbnfAlternation alternation = (EbnfAlternation)node;

					// This can be called multiple times so we must cache the result
					if ((alternation.GetMatchCondition() == null) || (isPrecompile))
					{
						// Initially set to none since we may call this recursively below
						alternation.SetMatchCondition(new TerminalMatchCondition(Array.Empty<Terminal>()));

						// Evaluate data node for each alternate
						if (alternation.Productions != null)
						{
							foreach (EbnfProduction alternate in alternation.Productions)
							{
								// Evaluate
								TerminalMatchCondition terminalSet = ComputeMatchCondition(compilerInfo, ruleChainStack, alternate, isPrecompile);

								// Conflict check
								Int32? duplicateTerminalId = alternation.GetMatchCondition().FirstCommonId(terminalSet);
								// Two alternates that can start with the same terminal would leave
								// the parser unable to choose, so the grammar is rejected. For
								// example, A | A B both start with A.
								if (duplicateTerminalId.HasValue)
								{
									// Overlap terminal is found!  Determine the non-terminal that caused the problem.
									NonTerminal currentNonTerminal = ruleChainStack.Peek();
									// A duplicate id with no matching terminal is still reported,
									// using the Unknown text followed by the id.
									Terminal duplicateTerminal = compilerInfo.GetTerminals()
										.Where(t => (t.Id == duplicateTerminalId.Value))
										.FirstOrDefault();
									String problemTerminalDescription;
									if (duplicateTerminal != null) problemTerminalDescription = duplicateTerminal.Key;
									else problemTerminalDescription = Strings.Unknown + duplicateTerminalId.Value;

									throw new InvalidGrammarException(
										SR.GetString(SRName.ExGrammarNonTerminalMultipleChoices, currentNonTerminal.Key, problemTerminalDescription, alternate.ToEbnfString()));
								}

								alternation.GetMatchCondition().Union(terminalSet);
							}
						}
					}

					return alternation.GetMatchCondition();

				case EbnfTermKind.Concatenation:
					EbnfConcatenation concatenation = (EbnfConcatenation)node;

					// This can be called multiple times so we must cache the result
					if ((concatenation.GetMatchCondition() == null) || (isPrecompile))
					{
						// Initially set to none since we may call this recursively below
						concatenation.SetMatchCondition(new TerminalMatchCondition(Array.Empty<Terminal>()));

						// Evaluate data node of each atom in concatenation
						if (concatenation.Terms != null)
						{
							// Terms are added to the start set while each earlier term may match
							// nothing. For x* y, the set is first(x) plus first(y); for x y, it is
							// first(x) only.
							Boolean isFirstTerm = true;
							foreach (EbnfTerm term in concatenation.Terms)
							{
								TerminalMatchCondition termTerminalSet = ComputeMatchCondition(compilerInfo, ruleChainStack, term, isPrecompile);
								if (isFirstTerm)
								{
									concatenation.GetMatchCondition().Union(termTerminalSet);

									// Only the first term qualifies for this
									EbnfQuantifier quantifier = term as EbnfQuantifier;
									// Only a quantifier with a minimum of zero can be skipped, so
									// any other term ends the start set here.
									if ((quantifier == null) || (quantifier.Minimum > 0))
										isFirstTerm = false;
								}

								// By moving this to the bottom, we effectively finish when we determine if the rule is "canempty".  This speeds up
								// the compiler significantly.
								if ((!isPrecompile) && (!isFirstTerm))
									break;
							}
						}
					}

					return concatenation.GetMatchCondition();

				case EbnfTermKind.NonTerminal:
					EbnfNonTerminal ebnfNonTerminal = (EbnfNonTerminal)node;

					// This can be called multiple times so we must cache the result
					if (ebnfNonTerminal.GetMatchCondition() == null)
					{
						// Only filled when empty, so the precompile pass reuses the rule result
						// from the first pass.
						ebnfNonTerminal.SetMatchCondition(ComputeMatchCondition(compilerInfo, ruleChainStack, ebnfNonTerminal.NonTerminal, isPrecompile));
					}

					return ebnfNonTerminal.GetMatchCondition();

				case EbnfTermKind.Production:
					EbnfProduction production = (EbnfProduction)node;

					// This can be called multiple times so we must cache the result
					if ((production.GetMatchCondition() == null) || (isPrecompile))
					{
						production.SetMatchCondition(ComputeMatchCondition(compilerInfo, ruleChainStack, production.PatternExpression, isPrecompile));
					}

					return production.GetMatchCondition();

				case EbnfTermKind.Quantifier:
					EbnfQuantifier quantifier2 = (EbnfQuantifier)node;

					// This can be called multiple times so we must cache the result
					if ((quantifier2.GetMatchCondition() == null) || (isPrecompile))
					{
						quantifier2.SetMatchCondition(ComputeMatchCondition(compilerInfo, ruleChainStack, quantifier2.Child, isPrecompile));
					}

					return quantifier2.GetMatchCondition();

				case EbnfTermKind.Terminal:
					EbnfTerminal ebnfTerminal = (EbnfTerminal)node;

					// This can be called multiple times so we must cache the result
					if (ebnfTerminal.GetMatchCondition() == null)
					{
						ebnfTerminal.SetMatchCondition(ComputeMatchCondition(compilerInfo, ruleChainStack, ebnfTerminal.Terminal, isPrecompile));
					}

					return ebnfTerminal.GetMatchCondition();

				case EbnfTermKind.TNonTerminal:
					NonTerminal nonTerminal = (NonTerminal)node;

					// If null, evaluate
					if (nonTerminal.GetMatcher() == null)
					{
						// Detect left-recursion
						if (ruleChainStack.Contains(nonTerminal))
						{
							// The message lists the chain from the outermost rule inward, then the
							// repeated rule. For example, A then B then A.
							StringBuilder stackBuilder = new StringBuilder();
							NonTerminal[] stackItems = ruleChainStack.ToArray();
							Array.Reverse(stackItems);

							// Recursion stack
							foreach (NonTerminal ruleStackItem in stackItems)
							{
								stackBuilder.AppendFormat(CultureInfo.InvariantCulture, @"{0}	{1}", Environment.NewLine, ruleStackItem.Key);
							}

							// Last item (repeats)
							stackBuilder.AppendFormat(CultureInfo.InvariantCulture, @"{0}	{1}", Environment.NewLine, nonTerminal.Key);

							throw new InvalidGrammarException
								(SR.GetString(SRName.ExNonTerminalAllowsLeftRecursion, nonTerminal.Key, stackBuilder.ToString()));
						}

						// A rule with a callback decides its match at run time, so its body is not
						// walked and starts from an empty set plus that callback.
						if (nonTerminal.CanMatchCallback != null)
						{
							nonTerminal.SetMatcher(new TerminalMatchCondition(Array.Empty<Terminal>()));
							nonTerminal.GetMatcher().AddCallback(nonTerminal.CanMatchCallback);
						}
						else
						{
							// Push and pop bracket only the rule body; if an exception is thrown,
							// the stack is abandoned along with the whole analysis.
							ruleChainStack.Push(nonTerminal);
							nonTerminal.SetMatcher(ComputeMatchCondition(compilerInfo, ruleChainStack, nonTerminal.Production.PatternExpression, isPrecompile));
							ruleChainStack.Pop();
						}
					}

					return nonTerminal.GetMatcher();

				case EbnfTermKind.TTerminal:
					Terminal terminal = (Terminal)node;

					// If null, evaluate
					if (terminal.GetMatcher() == null)
					{
						if (terminal.CanMatchCallback != null)
						{
							terminal.SetMatcher(new TerminalMatchCondition(Array.Empty<Terminal>()));
							terminal.GetMatcher().AddCallback(terminal.CanMatchCallback);
						}
						else
						{
							// A plain terminal can start only with itself.
							terminal.SetMatcher(new TerminalMatchCondition(new Terminal[] { terminal }));
						}
					}

					return terminal.GetMatcher();

				default:
					throw new InvalidGrammarException(SR.GetString(SRName.ExGrammarNodeInvalid, node));
			}
		}

		private static void AssignGrammar(CompilationContext compilerInfo)
		{
			foreach (IGrammarNode grammarNode in compilerInfo.GetNodes())
			{
				// Null nodes are skipped here and in the already-compiled check.
				if (grammarNode != null)
					grammarNode.Grammar = compilerInfo.GetGrammar();
			}
		}

		private static void EnsureNotCompiled(CompilationContext compilerInfo)
		{
			foreach (IGrammarNode grammarNode in compilerInfo.GetNodes())
			{
				if (grammarNode != null)
				{
					if (grammarNode.IsCompiled)
						throw new InvalidGrammarException(SR.GetString(SRName.ExGrammarNodeAlreadyCompiled, grammarNode));
				}
			}
		}

		/// <summary>
		/// Strict preparation: validates the grammar, refuses nodes already compiled, and runs the
		/// start-set analysis before compiling. When the analysis fails, cached sets are reset
		/// before the exception is rethrown.
		/// </summary>
		public static CompilationContext BuildContext(Grammar grammar)
		{
			if (grammar == null)
				throw new ArgumentNullException("grammar");
			
			// Validate
			grammar.Validate();

			// Create compiler knowledge
			CompilationContext compilerInfo = grammar.BuildUncompiled();

			// Run a pass to ensure the grammar hasn't been already compiled
			EnsureNotCompiled(compilerInfo);

			// Only grammar errors trigger the reset; other exceptions leave cached sets in place.
			try
			{
				// Analyze the grammar to build traversal data
				ComputeMatchConditions(compilerInfo);
			}
			catch (InvalidGrammarException)
			{
				// This removes all "compiler specific info" from grammar nodes
				GrammarCompiler2.ResetMatchConditions(compilerInfo);

				// Re-throw
				throw;
			}

			// Set the grammar reference of the nodes we discovered
			AssignGrammar(compilerInfo);

			// State is inactive here, unlike the lenient path, which compiles with Active set to
			// true.
			ParserState2 state = new ParserState2();
			state.Active = false;
			state.Enabled = true;
			state.Stage = ParseStage.Compile;

			GrammarCompiler compiler = new GrammarCompiler();
			// The node list is cleared after compiling, so the context no longer holds the visited
			// nodes; the terminal and non-terminal lists are kept.
			compilerInfo.SetResult(compiler.Compile(state, compilerInfo.GetNodes(), grammar.GetRootNode()));

			// Reset!
			compilerInfo.GetNodes().Clear();

			return compilerInfo;
		}

		/// <summary>
		/// Lenient preparation: no validation, no null check, no already-compiled check and no
		/// start-set analysis; the grammar goes straight to the compiler.
		/// </summary>
		public static CompilationContext BuildLenientContext(Grammar grammar)
		{
			// Create compiler knowledge
			CompilationContext compilerInfo = grammar.BuildUncompiled();

			ParserState2 state = new ParserState2();
			state.Active = true;
			state.Enabled = true;
			state.Stage = ParseStage.Compile;

			GrammarCompiler compiler = new GrammarCompiler();
			compilerInfo.SetResult(compiler.Compile(state, compilerInfo.GetNodes(), compilerInfo.GetGrammar().GetRootNode()));
			compilerInfo.GetNodes().Clear();

			return compilerInfo;
		}
		#endregion
	}
}
