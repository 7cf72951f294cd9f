using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
	/// <summary>
	/// The default implementation of the <see cref="ITokenReader"/> interface.
	/// </summary>
	public abstract class TokenReaderBase: ITokenReader {
		
		private bool											isAtEnd;								// Indicates the cached value of the IsAtEnd property
		private bool											isParserInErrorState;					// Indicates the cached value of the IsParserInErrorState property
		private QuaneniaSoftware.Text.Lexing.IToken				lookAheadToken;							// Indicates the cached value of the LookAheadToken property
		private Stack<SavedState>								pwPushStates;							// The saved stream states, created on the first Push() call
		private ITextBufferReader								reader;									// The reader that supplies the text
		private QuaneniaSoftware.Text.Lexing.IToken				token;									// Indicates the cached value of the Token property
		
		/// <summary>
		/// Gets the next token from the source.
		/// </summary>
		/// <returns>The next token.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract QuaneniaSoftware.Text.Lexing.IToken GetNextToken();
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TokenReaderBase"/> class.
		/// </summary>
		/// <param name="reader">The reader.</param>
		protected TokenReaderBase(ITextBufferReader reader) {
			if (reader == null) throw new ArgumentNullException("reader");
			
			this.reader = reader;
		}
		
		/// <summary>
		/// Advances to the next token.
		/// </summary>
		public void Advance() {
			// Once the end token has been read into the lookahead slot, further calls change
			// nothing, so the current token stays on the last real token.
			if (this.isAtEnd) return;
			
			// Consuming a token clears any error state, which switches Offset back to measuring
			// from the end of the current token.
			this.isParserInErrorState = false;
			// The old lookahead becomes the current token; the first call after construction
			// leaves the current token null.
			this.token = this.lookAheadToken;
			this.lookAheadToken = this.GetNextToken();
			// Subclasses must always return a token, including an end token with ID -1, rather
			// than null.
			if (this.lookAheadToken == null) throw new InvalidOperationException();
			
			// A token ID of -1 indicates the end of the input
			if (this.lookAheadToken.Id == -1) this.isAtEnd = true;
		}
		
		/// <summary>
		/// Advances until the desired token is found or until the end of input is reached.
		/// </summary>
		/// <param name="tokenId">The ID of the token to advance to.</param>
		/// <returns>
		/// <see langword="true"/> if the token was found; otherwise, <see langword="false"/>.
		/// </returns>
		public bool AdvanceTo(int tokenId) {
			// The search starts with the token after the current lookahead, so a match already
			// sitting in the lookahead slot is skipped.
			this.Advance();
			while (true) {
				// Stops with the match in the lookahead slot, not yet consumed, so the caller can
				// still read it.
				if (this.lookAheadToken.Id == tokenId) return true;
				// The end check follows the ID check, so a search for -1 finds the end token and
				// returns true.
				if (this.isAtEnd) return false;
				this.Advance();
			}
		}
		
		/// <summary>
		/// Advances until the desired token is found or until the end of input is reached.
		/// </summary>
		/// <param name="tokenIds">A list of IDs of tokens to advance to.</param>
		/// <returns>
		/// <see langword="true"/> if the token was found; otherwise, <see langword="false"/>.
		/// </returns>
		public bool AdvanceTo(params int[] tokenIds) {
			if (tokenIds == null) throw new ArgumentNullException("tokenIds");
			
			this.Advance();
			while (true) {
				// An empty array never matches, so the loop runs to the end of input and returns
				// false.
				if (Array.IndexOf(tokenIds, this.lookAheadToken.Id) != -1) return true;
				if (this.isAtEnd) return false;
				this.Advance();
			}
		}
		
		/// <summary>
		/// Determines if specific tokens are next in the stream.
		/// </summary>
		/// <param name="tokenIds">A list of tokens to check.</param>
		/// <returns>
		/// <see langword="true"/> if all the specified tokens are next in the stream; otherwise, <see langword="false"/>.
		/// </returns>
		public bool AreNext(params int[] tokenIds) {
			if (tokenIds != null) {
				// Three or more IDs use one saved state, since each GetLookAheadToken call would
				// push, re-read and pop again.
				if (tokenIds.Length > 2) {
					// Check all the tokens by advancing through a saved stream state
					this.Push();
					try {
						for (int i = 0; i < tokenIds.Length; i++) {
							// Returning here still runs the finally block, so the stream is
							// restored on a mismatch too.
							if (this.LookAheadToken.Id != tokenIds[i]) return false;

							this.Advance();
						}
					}
					finally {
						this.Pop();
					}
				}
				else {
					// Fast path for up to 2 tokens
					for (int i = 0; i < tokenIds.Length; i++) {
						// Position 1 is the cached lookahead; position 2 costs one push, one read
						// and one pop.
						if (this.GetLookAheadToken(i + 1).Id != tokenIds[i]) return false;
					}
				}
			}
			
			// A null or empty array counts as a match.
			return true;
		}
		
		/// <summary>
		/// Gets the token in the specified position based on look ahead.
		/// </summary>
		/// <param name="count">The number of tokens to look ahead.</param>
		/// <returns>
		/// The token at the specified position.
		/// </returns>
		public QuaneniaSoftware.Text.Lexing.IToken GetLookAheadToken(int count) {
			// The first token is the current lookahead token
			if (count <= 1) return this.LookAheadToken;
			
			// Save the stream state
			this.Push();
			// Reads go straight to GetNextToken, so the cached tokens and flags stay as they were
			// until Pop restores the reader.
			QuaneniaSoftware.Text.Lexing.IToken token = null;
			
			// Read ahead the requested number of tokens
			while (--count > 0) token = this.GetNextToken();
			
			// Restore the stream going back to the earlier state
			this.Pop();
			
			return token;
		}
		
		/// <summary>
		/// Returns the text for the specified token.
		/// </summary>
		/// <param name="targetToken">The token for which the text will be returned.</param>
		/// <returns>
		/// The text for the specified token.
		/// </returns>
		public string GetTokenText(QuaneniaSoftware.Text.Lexing.IToken targetToken) {
			if (targetToken == null) throw new ArgumentNullException("targetToken");

			// Only tokens from this reader's text give meaningful text, because the offsets are
			// read against this buffer.
			return this.reader.GetSubstring(targetToken.StartOffset, targetToken.Length);
		}
		
		/// <summary>
		/// Initializes this stream to the first valid token.
		/// </summary>
		public void Initialize() {
			// Safe to call more than once: it only advances while no lookahead has been read.
			if (this.LookAheadToken == null) {
				this.Advance();
			}
		}
		
        /// <summary>
		/// Gets a value indicating whether at the end of the input stream.
		/// </summary>
		public bool IsAtEnd {
			get {return this.isAtEnd;}
		}
		
		/// <summary>
		/// Gets/sets a value indicating whether the parser is in an error state.
		/// </summary>
		/// <value>A boolean value.</value>
		public bool IsParserInErrorState {
			get {return this.isParserInErrorState;}
			set {this.isParserInErrorState = value;}
		}
		
		/// <summary>
		/// Gets the look ahead token (same as GetLookAheadToken(1)).
		/// </summary>
		public QuaneniaSoftware.Text.Lexing.IToken LookAheadToken {
			get {return this.lookAheadToken;}
		}
		
		/// <summary>
		/// Gets the offset of the stream.
		/// </summary>
		public int Offset {
			get {
				// Outside an error state, return the end of the last read token
				if (!this.isParserInErrorState && (this.token != null)) return this.token.EndOffset;
				
				// Otherwise, the look ahead token is actually what we already consumed
				return (this.lookAheadToken != null ? this.lookAheadToken.StartOffset : 0);
			}
		}
		
		/// <summary>
		/// Returns the line and column position for the specified offset in the input stream.
		/// </summary>
		/// <param name="offset">The offset for which to obtain the position.</param>
		/// <returns>A <see cref="TextPosition"/> line and column number pair.</returns>
		public TextPosition OffsetToPosition(int offset) {
			// Save current stream state
			this.reader.Push();
			
			// The finally block restores the reader even when setting the offset throws.
			try {
				// Set new position so we can get the line and column
				this.reader.Offset = offset;
				
				return this.reader.Position;
			}
			finally {
				// Restore initial position
				this.reader.Pop();
			}
		}
		
		/// <summary>
		/// Pops the current stream state.
		/// </summary>
		/// <returns>
		/// <b>true</b> if a stream state is popped; otherwise, <b>false</b>.
		/// </returns>
		public virtual bool Pop() {
			// Returns false without touching the reader when nothing was pushed, so unbalanced
			// Pops are ignored.
			if (this.pwPushStates == null) return false;
			if (this.pwPushStates.Count <= 0) return false;
				
			// The reader and the state stack are pushed and popped together and must stay the same
			// depth.
			this.reader.Pop();		// Restore the reader position
			
			// Restore previous state
			SavedState state = this.pwPushStates.Pop();
			this.isAtEnd = state.atEnd;
			this.isParserInErrorState = state.inErrorState;
			this.lookAheadToken = state.lookAhead;
			this.token = state.lastToken;
			
			return true;
		}
		
		/// <summary>
		/// Pushes the state of the stream so it can be restored with a subsequent call to Pop.
		/// </summary>
		public virtual void Push() {
			// Initialize if needed
			if (this.pwPushStates == null) this.pwPushStates = new Stack<SavedState>();
			
			// Save recovery state
			this.reader.Push();
			// Saves every cached field that Advance changes, so Pop can undo any number of
			// advances.
			this.pwPushStates.Push(new SavedState() {
				atEnd = this.isAtEnd,
				inErrorState = this.isParserInErrorState,
				lookAhead = this.lookAheadToken,
				lastToken = this.token
			});
		}
		
		/// <summary>
		/// Gets the current stack level of the stream.
		/// </summary>
		/// <value>The current stack level.</value>
		public int StackLevel {
			get {
				if (pwPushStates == null) return 0;
				return pwPushStates.Count;
			}
		}
		
		/// <summary>
		/// Gets the current token (the last token read).
		/// </summary>
		public QuaneniaSoftware.Text.Lexing.IToken Token {
			get {return this.token;}
		}

		/// <summary>
		/// One saved snapshot; it is a mutable class only filled in by Push and read by Pop.
		/// </summary>
		private class SavedState {
			public bool atEnd;
			public bool inErrorState;
			public QuaneniaSoftware.Text.Lexing.IToken lookAhead;
			public QuaneniaSoftware.Text.Lexing.IToken lastToken;
		}
	}
}
