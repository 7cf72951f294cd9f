namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a word break finder for which a word is a run of letters, digits and underscores, or a run of other
	/// characters that are not whitespace.
	/// </summary>
	public class DefaultWordBreakFinder : IWordBreakFinder
	{
		/// <inheritdoc/>
		public int FindNextWordStart(TextSnapshotOffset snapshotOffset)
		{
			ITextSnapshot snapshot = snapshotOffset.Snapshot;
			int offset = snapshotOffset.Offset;
			if (offset >= snapshot.Length)
				return snapshot.Length;
			// Past the rest of the current word, then past the whitespace after it.
			int kind = GetKind(snapshot[offset]);
			while (offset < snapshot.Length && kind != 0 && GetKind(snapshot[offset]) == kind)
				offset++;
			while (offset < snapshot.Length && GetKind(snapshot[offset]) == 0)
				offset++;
			return offset;
		}

		/// <inheritdoc/>
		public int FindPreviousWordStart(TextSnapshotOffset snapshotOffset)
		{
			ITextSnapshot snapshot = snapshotOffset.Snapshot;
			int offset = snapshotOffset.Offset;
			// Back over the whitespace before the offset, then to the start of the word before it.
			while (offset > 0 && GetKind(snapshot[offset - 1]) == 0)
				offset--;
			if (offset == 0)
				return 0;
			int kind = GetKind(snapshot[offset - 1]);
			while (offset > 0 && GetKind(snapshot[offset - 1]) == kind)
				offset--;
			return offset;
		}

		/// <summary>
		/// Returns 0 for whitespace, 1 for letters, digits and underscores, and 2 for other characters.
		/// </summary>
		private static int GetKind(char character)
		{
			if (char.IsWhiteSpace(character))
				return 0;
			return char.IsLetterOrDigit(character) || character == '_' ? 1 : 2;
		}
	}
}
