namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// An object that can restore the selection state of an <see cref="IEditorView"/>.
/// </summary>
internal class EditorViewSelectionState : IEditorViewSelectionState
{
	private SelectionModes selectionMode;
	private ITextSnapshot snapshot;
	private TextRangeTrackingModes trackingModes;
	private IEditorView view;

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewSelectionState"/> class.
	/// </summary>
	/// <param name="editorView">The <see cref="IEditorView"/>.</param>
	/// <param name="ranges">The <see cref="ITextPositionRangeCollection"/> holding collection of ranges.</param>
	/// <param name="selectionMode">The <see cref="SelectionModes"/>.</param>
	/// <param name="fromSnapshot">The <see cref="ITextSnapshot"/> linked with the <paramref name="ranges"/> parameter.</param>
	/// <param name="trackingMode">A <see cref="TextRangeTrackingModes"/> indicating how the ranges should track document changes.</param>
	internal EditorViewSelectionState(IEditorView editorView, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot fromSnapshot, TextRangeTrackingModes trackingMode)
	{
		if (null == editorView)
			throw new ArgumentNullException("editorView");
		if (null == ranges)
			throw new ArgumentNullException("positionRanges");

		this.view = editorView;
		this.Ranges = ranges;

		this.selectionMode = selectionMode;

		// A null snapshot means the ranges belong to the view's current snapshot.
		this.snapshot = fromSnapshot ?? editorView.CurrentSnapshot;
		this.trackingModes = trackingMode;
	}

	/// <summary>
	/// Gets the collection of selected ranges.
	/// </summary>
	/// <value>The collection of selected <see cref="TextPositionRange"/> instances.</value>
	public ITextPositionRangeCollection Ranges { get; private set; }

	/// <summary>
	/// Restores the state of the editor view.
	/// </summary>
	public void Restore()
	{
		this.Restore(false);
	}

	/// <summary>
	/// Restores the state of the editor view.
	/// </summary>
	/// <param name="collapse">Whether each range is collapsed to a single position.</param>
	public void Restore(bool collapse)
	{
		// Check if the view's current document matches the snapshot
		var currentSnapshot = this.view.CurrentSnapshot;
		// Ranges are only valid for their own document; a view showing another document is left
		// untouched.
		if (this.snapshot.Document != currentSnapshot.Document)
			return;

		var updatedRanges = this.Ranges.ToArray();
		// Each range is translated separately, so the order of the loop does not change the
		// result.
		for (var index = updatedRanges.Length - 1; index >= 0; index--)
		{
			var range = updatedRanges[index];

			// Check for line offsets
			int startLineOffset = Math.Max(0, (range.StartPosition.Line + 1) - this.snapshot.Lines.Count);
			// Example: line 3 in a 2-line snapshot gives a line offset of 2 and keeps the whole
			// character as offset; on a 10-character line, character 12 gives 2.
			int startCharacterOffset = Math.Max(0, (startLineOffset > 0) ? (range.StartPosition.Character) : (range.StartPosition.Character - this.snapshot.Lines[range.StartPosition.Line].Length));
			int endLineOffset = startLineOffset;
			int endCharacterOffset = startCharacterOffset;

			if (!range.IsZeroLength)
			{
				endLineOffset = Math.Max(0, (range.EndPosition.Line + 1) - this.snapshot.Lines.Count);
				endCharacterOffset = Math.Max(0, (endLineOffset > 0) ? (range.EndPosition.Character) : (range.EndPosition.Character - this.snapshot.Lines[range.EndPosition.Line].Length));
			}

			// A collapsed restore drops the past-the-end offsets.
			if (collapse)
			{
				startLineOffset = 0;
				startCharacterOffset = 0;
				endLineOffset = 0;
				endCharacterOffset = 0;

				// If selection was in block mode, don't expand the first edge
				if (this.selectionMode == SelectionModes.Block)
					this.trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
			}

			var textRange = this.snapshot.PositionRangeToTextRange(range);
			var textSnapshotRange = new TextSnapshotRange(this.snapshot, textRange);
			var resultRange = textSnapshotRange.TranslateTo(currentSnapshot, this.trackingModes);

			// Translation yields a normalized range; reversed ranges are flipped back to keep
			// their direction.
			var normalizedRange = textRange.IsNormalized ? resultRange.PositionRange : new TextPositionRange(resultRange.EndPosition, resultRange.StartPosition);
			var localEndPosition = new TextPosition(normalizedRange.EndPosition.Line + endLineOffset, normalizedRange.EndPosition.Character + endCharacterOffset);
			TextPosition localStartPosition;
			if (collapse)
			{
				if (this.selectionMode == SelectionModes.Block)
				{
					// Find the position on the start line at the end position's location
					var bounds = this.view.GetCharacterBounds(normalizedRange.EndPosition);
					// In right-to-left text the leading edge is the right side of the bounds.
					int left = bounds.IsLeftToRight ? bounds.Left : bounds.Right;
					localStartPosition = ((ITextView)this.view).GetViewLine(normalizedRange.StartPosition).LocationToPosition(left, LocationToPositionAlgorithm.BestFit);
				}
				else
				{
					localStartPosition = localEndPosition;
				}
			}
			else
			{
				localStartPosition = new TextPosition(normalizedRange.StartPosition.Line + startLineOffset, normalizedRange.StartPosition.Character + startCharacterOffset);
			}

			updatedRanges[index] = new TextPositionRange(localStartPosition, localEndPosition);
		}

		// A single block range is restored through SelectRange so block mode is kept.
		if ((this.selectionMode == SelectionModes.Block) && (updatedRanges.Length == 1))
		{
			this.view.Selection.SelectRange(updatedRanges[0], this.selectionMode);
		}
		else
		{
			// The saved primary index is passed on; the target selection is left to clamp it if
			// ranges merge.
			this.view.Selection.SelectRanges(updatedRanges, this.Ranges.PrimaryIndex);
		}
	}
}
