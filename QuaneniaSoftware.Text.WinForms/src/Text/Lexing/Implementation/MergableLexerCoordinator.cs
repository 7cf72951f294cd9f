namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Reads tokens from a text buffer reader with a root <see cref="IMergableLexer"/>, handing over to the lexer of
	/// the current lexical state whenever a transition has entered another lexer.
	/// </summary>
	public class MergableLexerCoordinator
	{
		/// <summary>
		/// The identifier of the token returned at the end of the text.
		/// </summary>
		public const int EndTokenId = -1;

		private ITextBufferReader reader;
		private IMergableLexer rootLexer;
		private ILexicalScopeStateNode scopeState;
		private Stack<ILexicalScopeStateNode> savedStates;

		/// <summary>
		/// Initializes a new instance of the <see cref="MergableLexerCoordinator"/> class.
		/// </summary>
		/// <param name="reader">The <see cref="ITextBufferReader"/> to read from.</param>
		/// <param name="rootLexer">The lexer whose default lexical state tokenizing starts in.</param>
		/// <param name="scopeState">The lexical scope state to start in, or <c>null</c> for the root lexer's default state.</param>
		public MergableLexerCoordinator(ITextBufferReader reader, IMergableLexer rootLexer, ILexicalScopeStateNode scopeState)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (rootLexer == null)
				throw new ArgumentNullException("rootLexer");

			this.reader = reader;
			this.rootLexer = rootLexer;
			this.scopeState = scopeState;
		}

		/// <summary>
		/// Creates a coordinator that starts in the root lexer's default lexical state.
		/// </summary>
		/// <param name="reader">The <see cref="ITextBufferReader"/> to read from.</param>
		/// <param name="rootLexer">The root lexer.</param>
		/// <returns>The new <see cref="MergableLexerCoordinator"/>.</returns>
		public static MergableLexerCoordinator Create(ITextBufferReader reader, IMergableLexer rootLexer)
			=> new MergableLexerCoordinator(reader, rootLexer, null);

		/// <summary>
		/// Reads the next token. At the end of the text a zero-length token with the identifier <see cref="EndTokenId"/> is returned.
		/// </summary>
		/// <returns>The next <see cref="IToken"/>.</returns>
		public IToken GetNextToken()
		{
			if (!this.reader.IsAtEnd)
			{
				IMergableLexer lexer = this.CurrentLexer;
				IToken token = lexer.GetNextToken(this.reader, ref this.scopeState);
				if (token != null)
					return token;
			}

			TextPosition position = this.reader.Position;
			return new MergableToken(this.reader.Offset, 0, new TextPositionRange(position, position), EndTokenId, null, this.CurrentLexer,
				(this.scopeState != null) ? this.scopeState.LexicalState : this.CurrentLexer.DefaultLexicalState, MergableLexerFlags.None);
		}

		/// <summary>
		/// Gets the lexer of the current lexical state.
		/// </summary>
		public IMergableLexer CurrentLexer
			=> ((this.scopeState != null) && (this.scopeState.LexicalState != null) && (this.scopeState.LexicalState.Lexer != null))
				? this.scopeState.LexicalState.Lexer : this.rootLexer;

		/// <summary>
		/// Restores the lexical scope state saved by the last <see cref="Push"/>.
		/// </summary>
		/// <returns><c>true</c> if a state was restored; otherwise, <c>false</c>.</returns>
		public bool Pop()
		{
			if ((this.savedStates == null) || (this.savedStates.Count == 0))
				return false;
			this.scopeState = this.savedStates.Pop();
			return true;
		}

		/// <summary>
		/// Saves the current lexical scope state so that <see cref="Pop"/> can restore it.
		/// </summary>
		public void Push()
		{
			if (this.savedStates == null)
				this.savedStates = new Stack<ILexicalScopeStateNode>();
			this.savedStates.Push(this.scopeState);
		}

		/// <summary>
		/// Gets the current lexical scope state, <c>null</c> for the root lexer's default state.
		/// </summary>
		public ILexicalScopeStateNode ScopeState
			=> this.scopeState;
	}
}
