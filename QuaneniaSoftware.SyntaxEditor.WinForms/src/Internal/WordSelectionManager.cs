namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware;
using QuaneniaSoftware.Text;
using System.Collections.Generic;

/// <summary>
/// Manages prior selections made by the user.
/// </summary>
/// <remarks>PLEASE NOTE: This API is designed for internal use and is subject to change, JIT optimization, and even removal between service releases.</remarks>
internal class WordSelectionManager {
	// Fields
	private Stack<TextSnapshotRange> priorSelectionRanges;

	/// <summary>
	/// Gets the code block surrounding the specified <see cref="TextSnapshotRange" />.
	/// </summary>
	/// <param name="range">A <see cref="TextSnapshotRange" /> to get the containing code block for.</param>
	/// <returns>A <see cref="TextSnapshotRange" />.</returns>
	private static TextSnapshotRange getContainingCodeBlockForRange(TextSnapshotRange range) {
		// Deleted ranges and documents with no language or code block finder both give Deleted.
		if (!range.IsDeleted) {
			if (range.Snapshot.Document is ICodeDocument codeDocument && codeDocument.Language != null) {
				var codeBlockFinder = codeDocument.Language.GetCodeBlockFinder();
				if (codeBlockFinder != null)
					return codeBlockFinder.FindContaining(range);
			}
		}

		// Deleted stands in for "no containing block", so callers test IsDeleted rather than null.
		return TextSnapshotRange.Deleted;
	}

	#region GetPriorRange Method

	/// <summary>
	/// Gets the prior selection range within the current selection, if available.
	/// </summary>
	/// <returns>A <see cref="TextSnapshotRange" /> or <see cref="TextSnapshotRange.Deleted" /> when none exist.</returns>
	public TextSnapshotRange GetPriorRange() {
		return this.pullPriorSelectionRange();
	}

	#endregion

	#region GetNextRange Method

	/// <summary>
	/// Gets the code block containing the current selection and remembers the current selection as a prior range.
	/// </summary>
	/// <param name="currentSelectionRange">The current selection range.</param>
	/// <returns>A <see cref="TextSnapshotRange" /> or <see cref="TextSnapshotRange.Deleted" /> when none exist.</returns>
	public TextSnapshotRange GetNextRange(TextSnapshotRange currentSelectionRange) {
		// The current selection is pushed only when an enclosing block exists, so each push
		// matches one expansion GetPriorRange can undo.
		TextSnapshotRange range = getContainingCodeBlockForRange(currentSelectionRange);
		if (!range.IsDeleted)
			pushPriorSelectionRange(currentSelectionRange);

		return range;
	}

	#endregion	
	#region ResetSelectionHistory Method

	/// <summary>
	/// Drops all history; the next GetPriorRange returns Deleted.
	/// </summary>
	public void ResetSelectionHistory() {
		this.priorSelectionRanges = null;
	}

	#endregion
	#region pullPriorSelectionRange Method

	/// <summary>
	/// The stack is set to null once empty, so a non-null stack always has an item to pop.
	/// </summary>
	private TextSnapshotRange pullPriorSelectionRange() {
		if (priorSelectionRanges != null) {
			// Pull the top range from the stack...
			TextSnapshotRange textSnapshotRange = this.priorSelectionRanges.Pop();

			// Reset the stack when we're at the last selection
			if (priorSelectionRanges.Count == 0)
				this.ResetSelectionHistory();
			return textSnapshotRange;
		}
		return TextSnapshotRange.Deleted;
	}

	#endregion
	#region pushPriorSelectionRange Method

	/// <summary>
	/// The stack is created lazily on the first expansion after a reset.
	/// </summary>
	private void pushPriorSelectionRange(TextSnapshotRange capturedRange) {
		if (priorSelectionRanges == null)
			priorSelectionRanges = new Stack<TextSnapshotRange>();

		priorSelectionRanges.Push(capturedRange);
	}

	#endregion
}
