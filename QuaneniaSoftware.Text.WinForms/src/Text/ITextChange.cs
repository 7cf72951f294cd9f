using System.Collections.Generic;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a set of operations that are applied to a document together, as one undoable change.
	/// </summary>
	public interface ITextChange
	{
		/// <summary>
		/// Gets whether the change is the redo of an undone change.
		/// </summary>
		bool IsRedo { get; }

		/// <summary>
		/// Gets whether the change is the undo of an earlier change.
		/// </summary>
		bool IsUndo { get; }

		/// <summary>
		/// Gets the index of the last operation that replaced text, or <c>-1</c>.
		/// </summary>
		int LastTextReplacementOperationIndex { get; }

		/// <summary>
		/// Gets the operations of the change, in the order they apply.
		/// </summary>
		IList<ITextChangeOperation> Operations { get; }

		/// <summary>
		/// Gets the options of the change.
		/// </summary>
		ITextChangeOptions Options { get; }

		/// <summary>
		/// Gets or sets the selection ranges after the change.
		/// </summary>
		ITextPositionRangeCollection PostSelectionPositionRanges { get; set; }

		/// <summary>
		/// Gets or sets the selection ranges before the change.
		/// </summary>
		ITextPositionRangeCollection PreSelectionPositionRanges { get; set; }

		/// <summary>
		/// Gets the snapshot the change was created on.
		/// </summary>
		ITextSnapshot Snapshot { get; }

		/// <summary>
		/// Gets the object that made the change.
		/// </summary>
		object Source { get; }

		/// <summary>
		/// Gets the type of the change.
		/// </summary>
		ITextChangeType Type { get; }

		/// <summary>
		/// Applies the change to its document.
		/// </summary>
		/// <returns><c>true</c> if the change was applied.</returns>
		bool Apply();

		/// <summary>
		/// Applies the change to its document; the text ranges, followed through the change, are the selection afterwards.
		/// </summary>
		/// <param name="selectionTextRanges">The ranges to select, in the snapshot the change is based on.</param>
		/// <param name="primaryIndex">The index of the primary range.</param>
		/// <param name="trackingModes">How the ranges follow the change.</param>
		/// <returns><c>true</c> if the change was applied.</returns>
		bool Apply(IList<TextRange> selectionTextRanges, int primaryIndex, TextRangeTrackingModes trackingModes);

		/// <summary>
		/// Applies the change to its document; the ranges, followed through the change, are the selection afterwards.
		/// </summary>
		/// <param name="selectionPositionRanges">The ranges to select, in the snapshot the change is based on.</param>
		/// <param name="trackingModes">How the ranges follow the change.</param>
		/// <returns><c>true</c> if the change was applied.</returns>
		bool Apply(ITextPositionRangeCollection selectionPositionRanges, TextRangeTrackingModes trackingModes);

		/// <summary>
		/// Adds an operation that deletes text.
		/// </summary>
		bool DeleteText(int offset, int length);

		/// <summary>
		/// Adds an operation that deletes text.
		/// </summary>
		bool DeleteText(TextRange textRange);

		/// <summary>
		/// Adds an operation that inserts text.
		/// </summary>
		bool InsertText(int offset, string text);

		/// <summary>
		/// Adds an operation that replaces text.
		/// </summary>
		bool ReplaceText(int offset, int length, string text);

		/// <summary>
		/// Adds an operation that replaces text.
		/// </summary>
		bool ReplaceText(TextRange textRange, string text);

		/// <summary>
		/// Adds an operation that replaces the text of a range of the change's snapshot.
		/// </summary>
		bool ReplaceText(TextSnapshotRange snapshotRange, string text);
	}
}
