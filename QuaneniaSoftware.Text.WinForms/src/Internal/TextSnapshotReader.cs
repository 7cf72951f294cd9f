namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Reads the characters, words and tokens of a text snapshot. Tokens come from the document language's lexer
	/// through the document's <see cref="LineTokenCache"/>, loaded a range of lines at a time.
	/// </summary>
	internal class TextSnapshotReader : ITextSnapshotReader
	{
		private ITextBufferReader bufferReader;
		private bool hasLoadedTokens;
		private int loadedEndOffset;
		private int loadedStartOffset;
		private int offset;
		private ITextSnapshot snapshot;
		private List<IToken> tokens = new List<IToken>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotReader"/> class.
		/// </summary>
		/// <param name="snapshot">The snapshot to read.</param>
		/// <param name="offset">The offset at which to start.</param>
		public TextSnapshotReader(ITextSnapshot snapshot, int offset)
		{
			this.snapshot = snapshot ?? throw new ArgumentNullException("snapshot");
			this.Offset = offset;
		}

		/// <inheritdoc/>
		public ITextBufferReader BufferReader
		{
			get
			{
				if (this.bufferReader == null)
					this.bufferReader = new SnapshotTextBufferReader(this.snapshot, this.offset);
				return this.bufferReader;
			}
		}

		/// <inheritdoc/>
		public char Character
			=> this.PeekCharacter();

		/// <summary>
		/// Returns the kind of a character for word breaks: 0 for whitespace, 1 for letters, digits and underscores, 2 for others.
		/// </summary>
		private static int GetCharacterKind(char ch)
			=> char.IsWhiteSpace(ch) ? 0 : ((char.IsLetterOrDigit(ch) || (ch == '_')) ? 1 : 2);

		/// <summary>
		/// Returns the token that contains the offset, loading the tokens around it when needed.
		/// </summary>
		private IToken GetTokenAt(int tokenOffset)
		{
			if ((tokenOffset < 0) || (tokenOffset >= this.snapshot.Length))
				return null;
			if (!this.hasLoadedTokens || (tokenOffset < this.loadedStartOffset) || (tokenOffset >= this.loadedEndOffset))
				this.LoadTokens(tokenOffset);

			// The tokens are in order; find the last one starting at or before the offset.
			int low = 0;
			int high = this.tokens.Count - 1;
			IToken result = null;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				if (this.tokens[middle].StartOffset <= tokenOffset)
				{
					result = this.tokens[middle];
					low = middle + 1;
				}
				else
					high = middle - 1;
			}
			return ((result != null) && (tokenOffset < result.EndOffset)) ? result : null;
		}

		/// <inheritdoc/>
		public void GoToCurrentTokenStart()
		{
			IToken token = this.Token;
			if (token != null)
				this.offset = token.StartOffset;
		}

		/// <inheritdoc/>
		public void GoToCurrentWordEnd()
		{
			if (this.IsAtSnapshotEnd)
				return;
			int kind = GetCharacterKind(this.Character);
			while (!this.IsAtSnapshotEnd && (GetCharacterKind(this.Character) == kind) && (this.Character != '\n'))
				this.offset++;
		}

		/// <inheritdoc/>
		public void GoToCurrentWordStart()
		{
			char ch = this.IsAtSnapshotEnd ? this.PeekCharacterReverse() : this.Character;
			int kind = GetCharacterKind(ch);
			while (!this.IsAtSnapshotStart && (GetCharacterKind(this.PeekCharacterReverse()) == kind) && (this.PeekCharacterReverse() != '\n'))
				this.offset--;
		}

		/// <inheritdoc/>
		public bool GoToNextToken()
		{
			IToken token = this.Token;
			int nextOffset = (token != null) ? token.EndOffset : this.offset + 1;
			if (nextOffset >= this.snapshot.Length)
			{
				// Past the last token the reader stands at the snapshot end, where it has no token.
				this.offset = this.snapshot.Length;
				return false;
			}
			this.offset = nextOffset;
			this.GoToCurrentTokenStart();
			return this.Token != null;
		}

		/// <inheritdoc/>
		public bool GoToNextToken(Predicate<IToken> predicate)
		{
			while (this.GoToNextToken())
			{
				if ((predicate == null) || predicate(this.Token))
					return true;
			}
			return false;
		}

		/// <inheritdoc/>
		public void GoToNextWordStart()
		{
			// Past the rest of the current word, then past whitespace to the next word, stopping at a line end.
			if (!this.IsAtSnapshotEnd && (GetCharacterKind(this.Character) != 0))
				this.GoToCurrentWordEnd();
			while (!this.IsAtSnapshotEnd && (GetCharacterKind(this.Character) == 0) && (this.Character != '\n'))
				this.offset++;
		}

		/// <inheritdoc/>
		public bool GoToPreviousMatchingTokenById(int closeTokenId, int openTokenId)
		{
			int depth = 0;
			while (this.GoToPreviousToken())
			{
				int id = this.Token.Id;
				if (id == openTokenId)
				{
					if (depth == 0)
						return true;
					depth--;
				}
				else if (id == closeTokenId)
					depth++;
			}
			return false;
		}

		/// <inheritdoc/>
		public bool GoToPreviousToken()
		{
			IToken token = this.Token;
			int start = (token != null) ? token.StartOffset : this.offset;
			for (int previous = start - 1; previous >= 0; previous--)
			{
				IToken previousToken = this.GetTokenAt(previous);
				if (previousToken != null)
				{
					this.offset = previousToken.StartOffset;
					return true;
				}
			}
			return false;
		}

		/// <inheritdoc/>
		public bool GoToPreviousTokenWithId(int tokenId)
		{
			while (this.GoToPreviousToken())
			{
				if (this.Token.Id == tokenId)
					return true;
			}
			return false;
		}

		/// <inheritdoc/>
		public void GoToPreviousWordStart()
		{
			// Back over whitespace, then to the start of the word before it.
			while (!this.IsAtSnapshotStart && (GetCharacterKind(this.PeekCharacterReverse()) == 0) && (this.PeekCharacterReverse() != '\n'))
				this.offset--;
			if (!this.IsAtSnapshotStart)
			{
				this.offset--;
				this.GoToCurrentWordStart();
			}
		}

		/// <inheritdoc/>
		public bool IsAtSnapshotEnd
			=> this.offset >= this.snapshot.Length;

		/// <inheritdoc/>
		public bool IsAtSnapshotLineEnd
			=> this.offset == this.SnapshotLine.EndOffset;

		/// <inheritdoc/>
		public bool IsAtSnapshotLineStart
			=> this.offset == this.SnapshotLine.StartOffset;

		/// <inheritdoc/>
		public bool IsAtSnapshotStart
			=> this.offset <= 0;

		/// <inheritdoc/>
		public bool IsAtTokenStart
		{
			get
			{
				IToken token = this.Token;
				return (token != null) && (token.StartOffset == this.offset);
			}
		}

		/// <summary>
		/// Loads the tokens of whole lines around an offset, towards the primary scan direction.
		/// </summary>
		private void LoadTokens(int tokenOffset)
		{
			// The first load goes the primary scan direction; later ones go the way the reader has moved.
			int length = Math.Max(1, this.hasLoadedTokens ? this.Options.DefaultTokenLoadBufferLength : this.Options.InitialTokenLoadBufferLength);
			TextScanDirection direction = !this.hasLoadedTokens ? this.Options.PrimaryScanDirection : ((tokenOffset >= this.loadedEndOffset) ? TextScanDirection.Forward : TextScanDirection.Backward);
			int start = (direction == TextScanDirection.Backward) ? tokenOffset - length : tokenOffset;
			int end = (direction == TextScanDirection.Backward) ? tokenOffset + 1 : tokenOffset + length;
			ITextSnapshotLineCollection lines = this.snapshot.Lines;
			start = lines[lines.IndexOf(Math.Max(0, start))].StartOffset;
			end = lines[lines.IndexOf(Math.Min(this.snapshot.Length, end))].EndOffsetIncludingLineTerminator;

			this.tokens.Clear();
			this.hasLoadedTokens = true;
			this.loadedStartOffset = start;
			this.loadedEndOffset = end;

			ICodeDocument document = this.snapshot.Document as ICodeDocument;
			ILexer lexer = (document != null) && (document.Language != null) ? document.Language.GetService<ILexer>() : null;
			if (lexer == null)
				return;

			LineTokenCache cache = document.Properties.GetOrCreateSingleton<LineTokenCache>(typeof(LineTokenCache), () => new LineTokenCache(document));
			foreach (IToken token in cache.GetTokenSet(lexer, new TextSnapshotRange(this.snapshot, start, end), null, true, out _))
			{
				if (token.EndOffset > token.StartOffset)
					this.tokens.Add(token);
			}

			// Tokens reaching past the loaded lines widen the range they answer for.
			if (this.tokens.Count > 0)
			{
				this.loadedStartOffset = Math.Min(this.loadedStartOffset, this.tokens[0].StartOffset);
				this.loadedEndOffset = Math.Max(this.loadedEndOffset, this.tokens[this.tokens.Count - 1].EndOffset);
			}
		}

		/// <inheritdoc/>
		public int Offset
		{
			get => this.offset;
			set => this.offset = Math.Max(0, Math.Min(this.snapshot.Length, value));
		}

		/// <inheritdoc/>
		public TextSnapshotReaderOptions Options { get; } = new TextSnapshotReaderOptions();

		/// <inheritdoc/>
		public char PeekCharacter()
			=> this.IsAtSnapshotEnd ? '\0' : this.snapshot[this.offset];

		/// <inheritdoc/>
		public char PeekCharacterReverse()
			=> this.IsAtSnapshotStart ? '\0' : this.snapshot[this.offset - 1];

		/// <inheritdoc/>
		public char ReadCharacter()
		{
			char ch = this.PeekCharacter();
			if (!this.IsAtSnapshotEnd)
				this.offset++;
			return ch;
		}

		/// <inheritdoc/>
		public char ReadCharacterReverse()
		{
			char ch = this.PeekCharacterReverse();
			if (!this.IsAtSnapshotStart)
				this.offset--;
			return ch;
		}

		/// <inheritdoc/>
		public IToken ReadToken()
		{
			IToken token = this.Token;
			if (token != null)
				this.offset = token.EndOffset;
			return token;
		}

		/// <inheritdoc/>
		public IToken ReadTokenReverse()
		{
			IToken token = this.GetTokenAt(this.offset - 1);
			if (token != null)
				this.offset = token.StartOffset;
			return token;
		}

		/// <inheritdoc/>
		public ITextSnapshot Snapshot
			=> this.snapshot;

		/// <inheritdoc/>
		public ITextSnapshotLine SnapshotLine
			=> this.snapshot.Lines[this.snapshot.Lines.IndexOf(this.offset)];

		/// <inheritdoc/>
		public IToken Token
			=> this.GetTokenAt(this.offset);
	}
}
