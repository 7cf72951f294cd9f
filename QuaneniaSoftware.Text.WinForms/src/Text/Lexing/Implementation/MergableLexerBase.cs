namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Provides the base implementation of an <see cref="IMergableLexer"/>: tokenizing a snapshot range is done by
	/// reading one token after another through a <see cref="MergableLexerCoordinator"/>.
	/// </summary>
	public abstract class MergableLexerBase : IMergableLexer
	{
		/// <inheritdoc/>
		public abstract ILexicalState DefaultLexicalState { get; }

		/// <inheritdoc/>
		public virtual MergableLexerFlags Flags
			=> MergableLexerFlags.None;

		/// <inheritdoc/>
		public abstract IMergableToken GetNextToken(ITextBufferReader reader, ref ILexicalScopeStateNode scopeState);

		/// <summary>
		/// Gets or sets the key of the lexer.
		/// </summary>
		public string Key { get; set; }

		/// <inheritdoc/>
		public virtual TextSnapshotRange Parse(TextSnapshotRange snapshotRange, ILexerTarget parseTarget)
		{
			if (parseTarget == null)
				throw new ArgumentNullException("parseTarget");

			// The target may move the start back to a line it holds a context for.
			int offset = snapshotRange.StartOffset;
			ILexerContext context = parseTarget.OnPreParse(ref offset);

			ITextBufferReader reader = snapshotRange.Snapshot.GetReader(offset).BufferReader;
			MergableLexerCoordinator coordinator = new MergableLexerCoordinator(reader, this, (context != null) ? context.ScopeState : null);
			while (!reader.IsAtEnd)
			{
				// The target stores the state at the start of each token, from which tokenizing may resume.
				ILexicalScopeStateNode scopeState = coordinator.ScopeState;
				IToken token = coordinator.GetNextToken();
				if ((token == null) || (token.Id == MergableLexerCoordinator.EndTokenId))
					break;
				if (!parseTarget.OnTokenParsed(token, scopeState))
					break;
			}

			parseTarget.OnPostParse(reader.Offset);
			return new TextSnapshotRange(snapshotRange.Snapshot, offset, reader.Offset);
		}
	}
}
