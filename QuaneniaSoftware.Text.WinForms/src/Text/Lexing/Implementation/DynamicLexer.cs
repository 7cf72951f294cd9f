namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text.RegularExpressions;

	/// <summary>
	/// Represents a lexer whose lexical states, pattern groups, scopes and macros are defined at run time, in code or
	/// by a language definition. Regular expression patterns run on the suite's own regular expression engine.
	/// </summary>
	/// <remarks>
	/// At each offset the lexer first tries the end pattern of the current scope (and, where enabled, those of the
	/// enclosing scopes), then the start patterns of the scopes of the child states, then the pattern groups of the
	/// current state: the longest match wins, and of equally long matches the group listed first. Text that nothing
	/// matches forms a token of the state's default token identifier, up to the next offset at which something matches.
	/// </remarks>
	public class DynamicLexer : MergableLexerBase, IDynamicLexer
	{
		private DynamicLexicalMacroCollection lexicalMacros;
		private DynamicLexicalStateCollection lexicalStates;
		private Dictionary<string, RegexInterpreter> regexCache = new Dictionary<string, RegexInterpreter>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexer"/> class.
		/// </summary>
		public DynamicLexer()
		{
			this.Key = "Dynamic";
			this.lexicalMacros = new DynamicLexicalMacroCollection();
			this.lexicalStates = new DynamicLexicalStateCollection(this);
		}

		/// <summary>
		/// Gets the default lexical state, the first of <see cref="LexicalStates"/>.
		/// </summary>
		public override ILexicalState DefaultLexicalState
			=> (this.lexicalStates.Count > 0) ? this.lexicalStates[0] : null;

		/// <summary>
		/// Gets the macros that patterns refer to as <c>{Key}</c>.
		/// </summary>
		public IDynamicLexicalMacroCollection LexicalMacros
			=> this.lexicalMacros;

		/// <summary>
		/// Gets the lexical states; the first one is the default lexical state.
		/// </summary>
		public IDynamicLexicalStateCollection LexicalStates
			=> this.lexicalStates;

		/// <inheritdoc/>
		public override IMergableToken GetNextToken(ITextBufferReader reader, ref ILexicalScopeStateNode scopeState)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (reader.IsAtEnd)
				return null;

			int startOffset = reader.Offset;
			TextPosition startPosition = reader.Position;

			while (true)
			{
				DynamicLexicalState state = ((scopeState != null) ? scopeState.LexicalState : this.DefaultLexicalState) as DynamicLexicalState;
				if (state == null)
					return null;

				// The end of the current scope
				DynamicLexicalScope scope = (scopeState != null) ? scopeState.LexicalScope as DynamicLexicalScope : null;
				if ((scope != null) && (scope.EndLexicalPatternGroup != null))
				{
					int length = this.Match(scope.EndLexicalPatternGroup, state, reader, out bool isCaseInsensitive);
					if (length > 0)
					{
						scopeState = this.Leave(scopeState);
						return this.CreateToken(reader, startOffset, startPosition, length, scope.EndLexicalPatternGroup, state, isCaseInsensitive);
					}
				}

				// The end of an enclosing scope ends this one too, without taking any text
				if ((scope != null) && scope.IsAncestorEndScopeCheckEnabled && (this.FindEndingAncestor(scopeState, reader) is ILexicalScopeStateNode ancestor))
				{
					scopeState = ancestor;
					continue;
				}

				// The start of a child state
				foreach (DynamicLexicalState child in (IEnumerable<DynamicLexicalState>)state.ChildLexicalStates)
				{
					if (child == null)
						continue;
					foreach (DynamicLexicalScope childScope in child.LexicalScopes)
					{
						if (childScope.StartLexicalPatternGroup == null)
							continue;
						int length = this.Match(childScope.StartLexicalPatternGroup, child, reader, out bool isCaseInsensitive);
						if (length > 0)
						{
							scopeState = this.Enter(scopeState, child, childScope);
							return this.CreateToken(reader, startOffset, startPosition, length, childScope.StartLexicalPatternGroup, child, isCaseInsensitive);
						}
					}
				}

				// The pattern groups of the state
				DynamicLexicalPatternGroup bestGroup = null;
				int bestLength = 0;
				bool bestIsCaseInsensitive = false;
				foreach (DynamicLexicalPatternGroup group in state.LexicalPatternGroups)
				{
					int length = this.Match(group, state, reader, out bool isCaseInsensitive);
					if (length > bestLength)
					{
						bestGroup = group;
						bestLength = length;
						bestIsCaseInsensitive = isCaseInsensitive;
					}
				}
				if (bestGroup != null)
					return this.CreateToken(reader, startOffset, startPosition, bestLength, bestGroup, state, bestIsCaseInsensitive);

				// Unmatched text up to the next offset at which something matches
				int defaultLength = 0;
				do
				{
					reader.Read();
					defaultLength++;
				}
				while (!reader.IsAtEnd && !this.IsAnyMatch(state, scopeState, reader));

				TextPosition endPosition = reader.Position;
				return new MergableToken(startOffset, defaultLength, new TextPositionRange(startPosition, endPosition), state.DefaultTokenId, state.DefaultTokenKey, this, state, MergableLexerFlags.None)
				{
					ClassificationType = state.DefaultClassificationType,
				};
			}
		}

		/// <summary>
		/// Reads a matched token and returns it.
		/// </summary>
		private IMergableToken CreateToken(ITextBufferReader reader, int startOffset, TextPosition startPosition, int length, DynamicLexicalPatternGroup group, DynamicLexicalState state, bool isCaseInsensitive)
		{
			// Explicit patterns of an auto-correcting group give the case their matches are corrected to.
			string autoCaseCorrectText = null;
			if ((group.Type == DynamicLexicalPatternType.Explicit) && ((group.CaseSensitivity ?? state.DefaultCaseSensitivity) == CaseSensitivity.AutoCorrect))
			{
				string text = reader.GetSubstring(startOffset, length);
				foreach (DynamicLexicalPattern pattern in group.Patterns)
				{
					if (string.Equals(pattern.Pattern, text, StringComparison.OrdinalIgnoreCase))
					{
						autoCaseCorrectText = pattern.Pattern;
						break;
					}
				}
			}

			reader.Offset = startOffset + length;
			TextPosition endPosition = reader.Position;
			return new MergableToken(startOffset, length, new TextPositionRange(startPosition, endPosition), group.TokenId, group.Key, this, state,
				isCaseInsensitive ? MergableLexerFlags.CaseInsensitive : MergableLexerFlags.None)
			{
				AutoCaseCorrectText = autoCaseCorrectText,
				ClassificationType = group.ClassificationType ?? state.DefaultClassificationType,
			};
		}

		/// <summary>
		/// Enters a child state through one of its scopes, and from there the transitions of the scope or state, if any.
		/// </summary>
		private ILexicalScopeStateNode Enter(ILexicalScopeStateNode scopeState, DynamicLexicalState child, DynamicLexicalScope childScope)
		{
			ILexicalScopeStateNode node = new LexicalScopeStateNode(scopeState, child, childScope);
			LexicalStateTransition transition = childScope.Transition ?? child.Transition;
			if (transition != null)
				node = new LexicalScopeStateNode(node, transition.LexicalState, transition.LexicalScope);
			return node;
		}

		/// <summary>
		/// Returns the enclosing node whose scope's end pattern matches at the reader's offset, or <c>null</c>.
		/// </summary>
		private ILexicalScopeStateNode FindEndingAncestor(ILexicalScopeStateNode scopeState, ITextBufferReader reader)
		{
			for (ILexicalScopeStateNode node = scopeState.Parent; node != null; node = node.Parent)
			{
				if ((node.LexicalScope is DynamicLexicalScope ancestorScope) && (ancestorScope.EndLexicalPatternGroup != null) && (node.LexicalState is DynamicLexicalState ancestorState)
					&& (this.Match(ancestorScope.EndLexicalPatternGroup, ancestorState, reader, out _) > 0))
					return node;
				if ((node.LexicalScope is DynamicLexicalScope enclosingScope) && !enclosingScope.IsAncestorEndScopeCheckEnabled)
					break;
			}
			return null;
		}

		/// <summary>
		/// Returns the regular expression interpreter of a pattern, compiled once per case sensitivity and direction; a
		/// captured pattern is a capture group, as plain groups capture nothing in patterns that may name macros.
		/// </summary>
		private RegexInterpreter GetRegex(string pattern, CaseSensitivity caseSensitivity, bool rightToLeft, bool isCaptured = false)
		{
			string key = ((int)caseSensitivity).ToString() + (rightToLeft ? "<" : ">") + (isCaptured ? "()" : "") + pattern;
			if (!this.regexCache.TryGetValue(key, out RegexInterpreter regex))
			{
				PatternNode node = new RegexParser().ParsePatternWithTransform(pattern, false, false, this.lexicalMacros, caseSensitivity);
				if (isCaptured)
					node = new PatternNode((byte)RegexNodeType.CaptureGroup, node);
				regex = new PatternCompiler().Compile(node, rightToLeft);
				this.regexCache[key] = regex;
			}
			return regex;
		}

		/// <summary>
		/// Returns whether the end of a scope, the start of a child state or a pattern group matches at the reader's offset.
		/// </summary>
		private bool IsAnyMatch(DynamicLexicalState state, ILexicalScopeStateNode scopeState, ITextBufferReader reader)
		{
			DynamicLexicalScope scope = (scopeState != null) ? scopeState.LexicalScope as DynamicLexicalScope : null;
			if ((scope != null) && (scope.EndLexicalPatternGroup != null) && (this.Match(scope.EndLexicalPatternGroup, state, reader, out _) > 0))
				return true;
			if ((scope != null) && scope.IsAncestorEndScopeCheckEnabled && (this.FindEndingAncestor(scopeState, reader) != null))
				return true;
			foreach (DynamicLexicalState child in (IEnumerable<DynamicLexicalState>)state.ChildLexicalStates)
			{
				if (child == null)
					continue;
				foreach (DynamicLexicalScope childScope in child.LexicalScopes)
				{
					if ((childScope.StartLexicalPatternGroup != null) && (this.Match(childScope.StartLexicalPatternGroup, child, reader, out _) > 0))
						return true;
				}
			}
			foreach (DynamicLexicalPatternGroup group in state.LexicalPatternGroups)
			{
				if (this.Match(group, state, reader, out _) > 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Leaves the state of a scope whose end pattern matched, and the transition that brought the lexer into it.
		/// </summary>
		private ILexicalScopeStateNode Leave(ILexicalScopeStateNode scopeState)
		{
			ILexicalScopeStateNode parent = scopeState.Parent;
			// The end of a transition's scope also leaves the state whose scope made the transition.
			if ((parent != null) && (parent.LexicalScope is DynamicLexicalScope parentScope) && (parent.LexicalState is DynamicLexicalState parentState)
				&& ((parentScope.Transition ?? parentState.Transition) is LexicalStateTransition transition) && ReferenceEquals(transition.LexicalScope, scopeState.LexicalScope))
				parent = parent.Parent;
			return parent;
		}

		/// <summary>
		/// Returns the length of the longest match of a pattern group at the reader's offset, 0 if there is none. The
		/// reader's offset is left unchanged.
		/// </summary>
		private int Match(DynamicLexicalPatternGroup group, DynamicLexicalState state, ITextBufferReader reader, out bool isCaseInsensitive)
		{
			CaseSensitivity caseSensitivity = group.CaseSensitivity ?? state.DefaultCaseSensitivity;
			isCaseInsensitive = caseSensitivity != CaseSensitivity.Sensitive;

			int startOffset = reader.Offset;
			int bestLength = 0;
			foreach (DynamicLexicalPattern pattern in group.Patterns)
			{
				int length = 0;
				if (group.Type == DynamicLexicalPatternType.Explicit)
				{
					string text = pattern.Pattern;
					while ((length < text.Length) && !reader.IsAtEnd && CharEquals(reader.Read(), text[length], isCaseInsensitive))
						length++;
					if (length < text.Length)
						length = 0;
				}
				else if (this.GetRegex(pattern.Pattern, caseSensitivity, false).MatchCore(reader, false) != MatchType.NoMatch)
					length = reader.Offset - startOffset;

				reader.Offset = startOffset;
				if (length > bestLength)
					bestLength = length;
			}

			if (bestLength > 0)
			{
				// Look-around patterns are captured, so that a zero-length match such as an end anchor counts.
				if (!string.IsNullOrEmpty(group.LookAheadPattern))
				{
					reader.Offset = startOffset + bestLength;
					if (this.GetRegex(group.LookAheadPattern, caseSensitivity, false, true).Match(reader, out _) == MatchType.NoMatch)
						bestLength = 0;
					reader.Offset = startOffset;
				}
				if ((bestLength > 0) && !string.IsNullOrEmpty(group.LookBehindPattern))
				{
					if (this.GetRegex(group.LookBehindPattern, caseSensitivity, true, true).Match(reader, out _) == MatchType.NoMatch)
						bestLength = 0;
					reader.Offset = startOffset;
				}
			}
			return bestLength;
		}

		private static bool CharEquals(char x, char y, bool ignoreCase)
			=> (x == y) || (ignoreCase && (char.ToUpperInvariant(x) == char.ToUpperInvariant(y)));
	}
}
