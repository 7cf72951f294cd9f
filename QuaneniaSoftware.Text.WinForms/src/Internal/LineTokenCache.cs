/*
 * Caches, for each document line, the lexer context at which tokenizing that line can restart, so
 * a range can be lexed from the nearest earlier known line instead of the document start.
 * GetTokenSet chooses where to start: either a resume point from an earlier call, or the requested
 * start pulled back to the earliest edit since the range's snapshot. It then runs the lexer into a
 * LineParseTarget, which asks FindValidContext where to begin and writes line contexts back
 * through StoreLine. Text edits shift, insert or remove entries and lower _lastValidLine, while a
 * language change or full text replacement clears the cache. The public entry point and both event
 * handlers hold _syncLock while touching this state.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
/// <summary>Caches per-line lexer contexts so that tokenizing can resume from the nearest valid line.</summary>
internal class LineTokenCache : DisposableObject
{

	/// <summary>
	/// Describes where a previous parse may be resumed.
	/// </summary>
	private class ResumePoint
	{
		/// <summary>
		/// Context of the last token collected by a previous parse, with that token's start offset,
		/// where the next parse restarts.
		/// </summary>
		public LexerContext Line;
		public int StartOffset;
	}

	/// <summary>
	/// Receives tokens from a lexer and stores line contexts in the owning cache.
	/// </summary>
	private class LineParseTarget : ILexerTarget
	{
		/// <summary>
		/// False when the range is from an older snapshot or the caller opted out, so nothing is
		/// written to the cache.
		/// </summary>
		private bool _canCache;
		private LineTokenCache _owner;
		private int _currentLine;
		private int _endOffset;
		private int _startOffset;
		private ResumePoint _resumePoint;
		private LexerContext _resumeLine;
		/// <summary>
		/// Parsing continues at least this far, never less than _endOffset.
		/// </summary>
		private int _minimumEndOffset;
		private List<IToken> _tokens;
		private ITextSnapshot _snapshot;
		private bool _isFinished;
		private int _parsedEndOffset;

		public LineParseTarget(LineTokenCache owner, ResumePoint resumePoint, TextSnapshotRange range, int minimumEndOffset, bool canCache)
		{
			_tokens = new List<IToken>();
			_owner = owner;
			_resumePoint = resumePoint;
			_snapshot = range.Snapshot;
			_startOffset = range.StartOffset;
			_endOffset = range.EndOffset;
			_minimumEndOffset = Math.Max(_endOffset, minimumEndOffset);
			_canCache = canCache;

			// A range reaching the snapshot end is widened by one so that a token ending there
			// still passes the overlap test; for an empty snapshot start becomes -1, so a token
			// 0..0 passes both 0 < 1 and 0 > -1.
			if (_endOffset == _snapshot.Length)
			{
				_endOffset++;
				if (_snapshot.Length == 0)
					_startOffset = -1;
			}
		}

		bool ILexerTarget.HasInitialContext
		{
			get
			{
				return _resumePoint != null;
			}
		}

		void ILexerTarget.OnPostParse(int offset)
		{
			// Keeps the first end offset recorded, including one set by an early stop in
			// OnTokenParsed.
			if (GetParsedEndOffset() != 0)
				return;

			SetParsedEndOffset(offset);
		}

		ILexerContext ILexerTarget.OnPreParse(ref int offset)
		{
			// With a resume point, the lexer keeps its given offset and restarts from the saved
			// context.
			if (_resumePoint != null)
			{
				_currentLine = _snapshot.Lines.IndexOf(offset);
				return _resumePoint.Line;
			}

			_currentLine = Math.Max(-1, _snapshot.Lines.IndexOf(offset) - 1);
			LexerContext context = _owner.FindValidContext(ref _currentLine);
			_currentLine = Math.Max(0, _currentLine);
			offset = _snapshot.Lines.GetLineTextRange(_currentLine).StartOffset + context.Character;
			return context;
		}

		bool ILexerTarget.OnTokenParsed(IToken token, ILexicalScopeStateNode scopeState)
		{
			if (token == null)
				throw new ArgumentNullException(ResourceStrings.GetString(18272));

			// This context, the token's column plus its scope state, is what gets stored for the
			// token's start line.
			LexerContext context = new LexerContext();
			context.SetCharacter(token.StartPosition.Character);
			context.ScopeState = scopeState;

			// Collect tokens that overlap the requested range
			if ((token.StartOffset < _endOffset) && (token.EndOffset > _startOffset))
			{
				_tokens.Add(token);
				// Remembered so the returned token set can carry a resume point for the last
				// collected token.
				_resumeLine = context;
			}

			// Tokens ending on a line already handled store nothing; only a token reaching past
			// _currentLine records its start line and then advances _currentLine.
			if (token.EndPosition.Line <= _currentLine)
				return true;

			bool unchanged = false;
			if (_canCache)
			{
				unchanged = _owner.StoreLine(token.StartPosition.Line, context);

				// Store the lines spanned by a multi-line token
				for (int line = token.StartPosition.Line + 1; line < token.EndPosition.Line; line++)
				{
					LexerContext continuation = new LexerContext();
					continuation.SetCurrentToken(token);
					unchanged = _owner.StoreLine(line, continuation);

					// Once the cache already held the same entry and the token reaches the
					// required end, later lines need no reparsing; the reported end is the larger
					// of that end and the offset just before this line.
					if (unchanged && (token.EndOffset >= Math.Max(_endOffset, _minimumEndOffset)))
					{
						SetIsFinished(unchanged);
						SetParsedEndOffset(Math.Max(Math.Max(_endOffset, _minimumEndOffset), _snapshot.Lines[line].StartOffset - 1));
						return false;
					}
				}
			}

			_currentLine = token.EndPosition.Line;

			// Keep lexing until a token reaches the requested end, and beyond it while stored
			// contexts keep differing from the cache and the minimum end isn't reached.
			if (token.EndOffset < _endOffset)
				return true;

			if ((!unchanged) && (token.EndOffset < _minimumEndOffset))
				return true;

			// Finished means the last stored context matched the cache; otherwise the caller
			// treats the rest of the snapshot as reparsed.
			SetIsFinished(unchanged);
			return false;
		}

		internal bool IsFinished()
		{
			return _isFinished;
		}

		private void SetIsFinished(bool value)
		{
			_isFinished = value;
		}

		internal LexerContext GetResumeLine()
		{
			return _resumeLine;
		}

		internal List<IToken> GetTokens()
		{
			return _tokens;
		}

		internal int GetParsedEndOffset()
		{
			return _parsedEndOffset;
		}

		private void SetParsedEndOffset(int value)
		{
			_parsedEndOffset = value;
		}
	}

	private ICodeDocument _document;
	/// <summary>
	/// Highest line index whose cached context is trusted; -1 when none is.
	/// </summary>
	private int _lastValidLine;
	private List<LexerContext> _lines;
	private object _syncLock;

	/// <summary>
	/// Initializes a new instance of the <see cref="LineTokenCache"/> class.
	/// </summary>
	public LineTokenCache(ICodeDocument document)
	{
		_lastValidLine = -1;
		_lines = new List<LexerContext>();
		_syncLock = new object();

		if (document == null)
			throw new ArgumentNullException(ResourceStrings.GetString(5584));
		_document = document;

		document.LanguageChanged += new EventHandler<SyntaxLanguageChangedEventArgs>(this.OnLanguageChanged);
		document.AddTextChangedEventHandler(new EventHandler<TextSnapshotChangedEventArgs>(this.OnTextChanged), EventHandlerPriority.High);
	}

	/// <summary>
	/// Returns null when no token was collected or no context was recorded.
	/// </summary>
	private static ResumePoint CreateResumePoint(IList<IToken> tokens, LexerContext line)
	{
		if ((tokens != null) && (tokens.Count > 0) && (line != null))
			return new ResumePoint() { Line = line, StartOffset = tokens[tokens.Count - 1].StartOffset };
		return null;
	}

	/// <summary>
	/// Pads with null entries; with 3 entries and index 5, three nulls are added.
	/// </summary>
	private void EnsureCapacity(int index)
	{
		if (index >= _lines.Count)
			_lines.AddRange(new LexerContext[index - _lines.Count + 1]);
	}

	/// <summary>
	/// Clamps to _lastValidLine and walks upward past null entries and entries inside multi-line
	/// tokens; when none qualifies, lineIndex ends below zero and a fresh context is returned.
	/// </summary>
	private LexerContext FindValidContext(ref int lineIndex)
	{
		if (lineIndex >= 0)
		{
			EnsureCapacity(lineIndex);
			lineIndex = Math.Min(lineIndex, _lastValidLine);

			while (lineIndex >= 0)
			{
				LexerContext line = _lines[lineIndex];
				if ((line != null) && (line.GetCurrentToken() == null))
					return line;
				lineIndex--;
			}
		}

		return new LexerContext();
	}

	private void OnLanguageChanged(object sender, SyntaxLanguageChangedEventArgs e)
	{
		lock (_syncLock)
		{
			Clear();
		}
	}

	private void OnTextChanged(object sender, TextSnapshotChangedEventArgs e)
	{
		lock (_syncLock)
		{
			foreach (ITextChangeOperation operation in e.TextChange.Operations)
			{
				// A full replacement invalidates every line.
				if (operation.IsTextReplacement)
				{
					Clear();
					continue;
				}

				if (operation.StartPosition.Line >= _lines.Count)
					continue;

				int line = operation.StartPosition.Line;

				// Shift the character of a context on the same line
				if (operation.LinesDelta == 0)
				{
					LexerContext cachedLine = _lines[line];
					if ((cachedLine != null) && (cachedLine.GetCurrentToken() == null) && (operation.StartPosition.Character <= cachedLine.Character))
						cachedLine.SetCharacter(cachedLine.Character + operation.LengthDelta);
				}

				_lastValidLine = Math.Max(-1, Math.Min(_lastValidLine, line - 1));

				// Removing and inserting entries keeps list indices aligned with document lines.
				if ((operation.LinesDeleted > 0) && (line + 1 < _lines.Count))
					_lines.RemoveRange(line + 1, Math.Min(operation.LinesDeleted, _lines.Count - line - 1));

				if ((operation.LinesInserted > 0) && (line + 1 < _lines.Count))
					_lines.InsertRange(line + 1, new LexerContext[operation.LinesInserted]);
			}
		}
	}

	private void Clear()
	{
		_lines.Clear();
		_lastValidLine = -1;
	}

	/// <summary>
	/// Returns true when the entry already equals the given context; either way the line becomes
	/// valid.
	/// </summary>
	private bool StoreLine(int index, LexerContext line)
	{
		EnsureCapacity(index);
		ILexerContext existing = _lines[index];

		bool unchanged;
		if ((line == null) && (existing == null))
			unchanged = true;
		else if ((line != null) && line.Equals((object)existing))
			unchanged = true;
		else
		{
			_lines[index] = line;
			unchanged = false;
		}

		_lastValidLine = Math.Max(_lastValidLine, index);
		return unchanged;
	}

	private TextSnapshotRange ExpandToChanges(TextSnapshotRange range)
	{
		int startOffset = range.StartOffset;

		// For an older snapshot, the start moves back to the earliest operation start across the
		// versions up to the current one.
		if (range.Snapshot != _document.CurrentSnapshot)
		{
			ITextVersion version = range.Snapshot.Version;
			ITextVersion currentVersion = _document.CurrentSnapshot.Version;

			if (version.Number <= currentVersion.Number)
			{
				// Include every change made since the range's snapshot
				while ((version != null) && (version != currentVersion))
				{
					IList<ITextChangeRangedOperation> operations = version.Operations;
					if (operations != null)
					{
						foreach (ITextChangeRangedOperation operation in operations)
							startOffset = Math.Min(startOffset, operation.StartOffset);
					}
					version = version.Next;
				}
			}
		}

		if (range.StartOffset != startOffset)
			range = new TextSnapshotRange(range.Snapshot, startOffset, range.EndOffset);
		return range;
	}

	/// <summary>
	/// Releases the unmanaged resources used by the <see cref="LineTokenCache" /> and optionally releases the managed resources.
	/// </summary>
	/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
	protected override void Dispose(bool disposing)
	{
		// A new delegate to the same method removes the handler added in the constructor.
		if (disposing && (_document != null))
		{
			_document.LanguageChanged -= new EventHandler<SyntaxLanguageChangedEventArgs>(this.OnLanguageChanged);
			_document.RemoveTextChangedEventHandler(new EventHandler<TextSnapshotChangedEventArgs>(this.OnTextChanged), EventHandlerPriority.High);

			_document = null;
		}

		// Call the base class
		base.Dispose(disposing);
	}

	/// <summary>
	/// Returns the tokens of the specified range, parsing only what the cache cannot supply.
	/// </summary>
	public ITokenSet GetTokenSet(ILexer lexer, TextSnapshotRange range, object resumeState, bool canCache, out int parsedEndOffset)
	{
		parsedEndOffset = range.EndOffset;

		lock (_syncLock)
		{
			TextSnapshotRange parseRange;
			ResumePoint resumePoint = resumeState as ResumePoint;
			// A caller's resume state is reused only if it starts at or before the requested
			// start.
			if ((resumePoint != null) && (resumePoint.StartOffset <= range.StartOffset))
				parseRange = new TextSnapshotRange(range.Snapshot, resumePoint.StartOffset, range.EndOffset);
			else
			{
				resumePoint = null;
				parseRange = ExpandToChanges(range);
			}

			// The cache is read and written only for the current snapshot.
			bool isCurrent = parseRange.Snapshot == _document.CurrentSnapshot;
			if (isCurrent)
			{
				// A range inside a single multi-line token is answered from the cache
				TextPositionRange positionRange = parseRange.Snapshot.TextRangeToPositionRange(parseRange.TextRange);
				// A single-line range on a valid line lying inside a multi-line token is answered
				// with that token alone.
				if ((positionRange.Lines == 1) && (positionRange.StartPosition.Line <= _lastValidLine))
				{
					LexerContext line = _lines[positionRange.StartPosition.Line];
					if (line != null)
					{
						IToken token = line.GetCurrentToken();
						if (token != null)
							return new TokenSet(parseRange.TextRange, new IToken[] { token }, null);
					}
				}
			}

			// The target collects against the requested range while the lexer runs over the
			// possibly wider parseRange.
			LineParseTarget target = new LineParseTarget(this, resumePoint, range, parsedEndOffset, isCurrent & canCache);
			lexer.Parse(parseRange, target);

			TokenSet tokenSet = new TokenSet(range.TextRange, target.GetTokens(), CreateResumePoint(target.GetTokens(), target.GetResumeLine()));
			// When parsing did not stop on a matching entry, the whole snapshot is reported as
			// reparsed.
			parsedEndOffset = target.IsFinished() ? target.GetParsedEndOffset() : parseRange.Snapshot.Length;
			return tokenSet;
		}
	}
}

}
