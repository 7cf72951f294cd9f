/*
 * Records the selections from which a containing code block was requested, so they can be restored
 * in reverse order. SetCodeBlock asks the document's language for the block containing a range and
 * pushes the original range only when that lookup succeeds. GetCodeBlock pops the most recent
 * entry, and Deleted serves as the "nothing" result throughout.
 */
#region Using Directives

using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;

#endregion

namespace QuaneniaSoftware.Internal;

internal class SyntaxEditorBlockSelectionHistory
{
	#region Private Fields

	/// <summary>
	/// This field is either null or non-empty: Pop nulls it when the last entry leaves, and Push
	/// recreates it.
	/// </summary>
	private Stack<TextSnapshotRange> _selectionHistory;

	#endregion

	#region Private Methods

	private static TextSnapshotRange GetCodeBlockRange(TextSnapshotRange textRange)
	{
		// A deleted input and a document without a code block finder both give Deleted, which
		// callers treat as "no block".
		if (textRange.IsDeleted)
			return TextSnapshotRange.Deleted;

		if ((textRange.Snapshot.Document is ICodeDocument codeDocument) && (codeDocument.Language != null))
		{
			var codeBlockFinder = codeDocument.Language.GetCodeBlockFinder();
			if (codeBlockFinder != null)
				return codeBlockFinder.FindContaining(textRange);
		}

		return TextSnapshotRange.Deleted;
	}

	private TextSnapshotRange Pop()
	{
		if (_selectionHistory != null)
		{
			// Because the stack is never left empty, this Pop cannot throw on an empty stack.
			var result = _selectionHistory.Pop();
			if (_selectionHistory.Count == 0)
				this.Clear();
			return result;
		}

		// With no history, Deleted is returned instead of throwing, so extra GetCodeBlock calls do
		// no harm.
		return TextSnapshotRange.Deleted;
	}

	private void Push(TextSnapshotRange textRange)
	{
		if (_selectionHistory == null)
			_selectionHistory = new Stack<TextSnapshotRange>();
		_selectionHistory.Push(textRange);
	}

	#endregion

	#region Public Methods

	public void Clear()
	{
		_selectionHistory = null;
	}

	public TextSnapshotRange GetCodeBlock()
	{
		return this.Pop();
	}

	public TextSnapshotRange SetCodeBlock(TextSnapshotRange textRange)
	{
		var result = GetCodeBlockRange(textRange);
		// A failed lookup leaves the history unchanged.
		if (result.IsDeleted)
			return result;
		// The input range is stored, not the found block. The next GetCodeBlock therefore returns
		// the selection as it was before it was expanded.
		this.Push(textRange);
		return result;
	}

	#endregion
}
