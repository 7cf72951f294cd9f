namespace QuaneniaSoftware.Text.Analysis.Implementation
{
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Matches the curly brace, parenthesis and square brace tokens of a language, read with the snapshot reader.
	/// </summary>
	public class StructureMatcher : IStructureMatcher
	{
		/// <summary>
		/// Gets or sets the token identifier of a close curly brace.
		/// </summary>
		public int CloseCurlyBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of a close parenthesis.
		/// </summary>
		public int CloseParenthesisTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of a close square brace.
		/// </summary>
		public int CloseSquareBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open curly brace.
		/// </summary>
		public int OpenCurlyBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open parenthesis.
		/// </summary>
		public int OpenParenthesisTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open square brace.
		/// </summary>
		public int OpenSquareBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Returns the identifier of the token that pairs with the token identifier, and whether the token opens the pair.
		/// </summary>
		private bool TryGetPair(int tokenId, out int pairId, out bool isOpen)
		{
			int[] opens = { this.OpenCurlyBraceTokenId, this.OpenParenthesisTokenId, this.OpenSquareBraceTokenId };
			int[] closes = { this.CloseCurlyBraceTokenId, this.CloseParenthesisTokenId, this.CloseSquareBraceTokenId };
			for (int index = 0; index < opens.Length; index++)
			{
				if ((opens[index] == -1) || (closes[index] == -1))
					continue;
				if (tokenId == opens[index])
				{
					pairId = closes[index];
					isOpen = true;
					return true;
				}
				if (tokenId == closes[index])
				{
					pairId = opens[index];
					isOpen = false;
					return true;
				}
			}
			pairId = -1;
			isOpen = false;
			return false;
		}

		/// <summary>
		/// Finds the bracket token at the offset, or else the one just before it, and the token that pairs with it.
		/// </summary>
		/// <param name="snapshotOffset">The offset to examine.</param>
		/// <param name="options">The <see cref="StructureMatchOptions"/>, or <c>null</c>.</param>
		/// <returns>The source bracket and its match, in text order; empty when there is no bracket, only the source when it is unmatched.</returns>
		public IStructureMatchResultSet Match(TextSnapshotOffset snapshotOffset, StructureMatchOptions options)
		{
			StructureMatchResultSet resultSet = new StructureMatchResultSet();
			if (snapshotOffset.Snapshot == null)
				return resultSet;

			ITextSnapshotReader reader = snapshotOffset.Snapshot.GetReader(snapshotOffset.Offset);
			IToken source = reader.Token;
			if ((source == null) || !this.TryGetPair(source.Id, out _, out _))
			{
				source = reader.ReadTokenReverse();
				if ((source == null) || (source.EndOffset != snapshotOffset.Offset) || !this.TryGetPair(source.Id, out _, out _))
					return resultSet;
			}

			this.TryGetPair(source.Id, out int pairId, out bool isOpen);
			StructureMatchResult sourceResult = new StructureMatchResult(new TextSnapshotRange(snapshotOffset.Snapshot, source.StartOffset, source.EndOffset), true, isOpen);

			// Walk towards the pair, counting the nested pairs of the same kind.
			reader.Offset = source.StartOffset;
			int depth = 0;
			IToken match = null;
			while (isOpen ? reader.GoToNextToken() : reader.GoToPreviousToken())
			{
				IToken token = reader.Token;
				if (token.Id == source.Id)
					depth++;
				else if (token.Id == pairId)
				{
					if (depth == 0)
					{
						match = token;
						break;
					}
					depth--;
				}
			}

			StructureMatchResult matchResult = (match != null) ? new StructureMatchResult(new TextSnapshotRange(snapshotOffset.Snapshot, match.StartOffset, match.EndOffset), false, !isOpen) : null;
			if ((matchResult != null) && !isOpen)
				resultSet.Results.Add(matchResult);
			resultSet.Results.Add(sourceResult);
			if ((matchResult != null) && isOpen)
				resultSet.Results.Add(matchResult);
			return resultSet;
		}

		/// <summary>
		/// A bracket found by the matcher; navigation goes to the outer edge of the pair.
		/// </summary>
		private class StructureMatchResult : IStructureMatchResult
		{
			public StructureMatchResult(TextSnapshotRange snapshotRange, bool isSource, bool isOpen)
			{
				this.SnapshotRange = snapshotRange;
				this.IsSource = isSource;
				this.NavigationSnapshotOffset = new TextSnapshotOffset(snapshotRange.Snapshot, isOpen ? snapshotRange.StartOffset : snapshotRange.EndOffset);
			}

			public bool IsSource { get; private set; }

			public TextSnapshotOffset? NavigationSnapshotOffset { get; private set; }

			public TextSnapshotRange SnapshotRange { get; private set; }
		}

		/// <summary>
		/// The brackets found by the matcher.
		/// </summary>
		private class StructureMatchResultSet : IStructureMatchResultSet
		{
			public IList<IStructureMatchResult> Results { get; } = new List<IStructureMatchResult>();
		}
	}
}
