namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text.Lexing;
	using QuaneniaSoftware.Text.Lexing.Implementation;

	/// <summary>
	/// Provides the tokens of a code document, read by its language's <see cref="ILexer"/>, as token tags and as
	/// classification tags.
	/// </summary>
	public class TokenTagger : TaggerBase<ITokenTag>, ITagger<IClassificationTag>
	{
		private LineTokenCache tokenCache;

		/// <summary>
		/// Initializes a new instance of the <see cref="TokenTagger"/> class.
		/// </summary>
		/// <param name="document">The <see cref="ICodeDocument"/> to tag.</param>
		public TokenTagger(ICodeDocument document)
			: base("Token", null, document, true)
		{
			// The cache is shared with the snapshot readers of the document.
			this.tokenCache = document.Properties.GetOrCreateSingleton<LineTokenCache>(typeof(LineTokenCache), () => new LineTokenCache(document));
		}

		/// <summary>
		/// Returns the classification type of a token. The base returns the classification type that the lexer gave the token, if any.
		/// </summary>
		/// <param name="token">The <see cref="IToken"/> to classify.</param>
		/// <returns>The <see cref="IClassificationType"/>, or <c>null</c>.</returns>
		public virtual IClassificationType ClassifyToken(IToken token)
			=> (token as MergableToken)?.ClassificationType;

		/// <summary>
		/// Returns the token tags that intersect the specified ranges.
		/// </summary>
		/// <param name="snapshotRanges">The ranges of text to return tags for.</param>
		/// <param name="parameter">An optional parameter, which is not used.</param>
		/// <returns>A tag for each token in the ranges.</returns>
		public override IEnumerable<TagSnapshotRange<ITokenTag>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
		{
			foreach (IToken token in this.GetTokens(snapshotRanges, out ITextSnapshot snapshot))
				yield return new TagSnapshotRange<ITokenTag>(new TextSnapshotRange(snapshot, token.StartOffset, token.EndOffset), new TokenClassificationTag(token, this.ClassifyToken(token)));
		}

		/// <summary>
		/// Returns the classification tags of the tokens that intersect the specified ranges; tokens without a classification type get none.
		/// </summary>
		/// <param name="snapshotRanges">The ranges of text to return tags for.</param>
		/// <param name="parameter">An optional parameter, which is not used.</param>
		/// <returns>A tag for each classified token in the ranges.</returns>
		IEnumerable<TagSnapshotRange<IClassificationTag>> ITagger<IClassificationTag>.GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
		{
			foreach (IToken token in this.GetTokens(snapshotRanges, out ITextSnapshot snapshot))
			{
				IClassificationType classificationType = this.ClassifyToken(token);
				if (classificationType != null)
					yield return new TagSnapshotRange<IClassificationTag>(new TextSnapshotRange(snapshot, token.StartOffset, token.EndOffset), new TokenClassificationTag(token, classificationType));
			}
		}

		/// <summary>
		/// Reads the tokens of the ranges through the line token cache, and raises <see cref="TaggerBase{T}.TagsChanged"/>
		/// for text past a range that had to be lexed again, such as the rest of a comment that an edit opened.
		/// </summary>
		private List<IToken> GetTokens(NormalizedTextSnapshotRangeCollection snapshotRanges, out ITextSnapshot snapshot)
		{
			List<IToken> tokens = new List<IToken>();
			snapshot = null;
			ILexer lexer = (this.Document != null) && (this.Document.Language != null) ? this.Document.Language.GetService<ILexer>() : null;
			if ((lexer == null) || (snapshotRanges == null))
				return tokens;

			foreach (TextSnapshotRange snapshotRange in snapshotRanges)
			{
				snapshot = snapshotRange.Snapshot;
				ITokenSet tokenSet = this.tokenCache.GetTokenSet(lexer, snapshotRange, null, true, out int parsedEndOffset);
				foreach (IToken token in tokenSet)
				{
					if (!tokens.Contains(token))
						tokens.Add(token);
				}

				// The lexer reads on to the end of the line that the range ends in, so only text past that line was lexed again
				if (parsedEndOffset > snapshot.Lines[snapshot.Lines.IndexOf(Math.Max(snapshotRange.StartOffset, snapshotRange.EndOffset - 1))].EndOffsetIncludingLineTerminator)
					this.OnTagsChanged(new TagsChangedEventArgs(new TextSnapshotRange(snapshot, snapshotRange.EndOffset, Math.Min(parsedEndOffset, snapshot.Length))));
			}
			return tokens;
		}
	}
}
