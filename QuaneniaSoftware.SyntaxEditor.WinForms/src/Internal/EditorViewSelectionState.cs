/*
 * Captures an editor view's selected ranges with the snapshot they were taken in, then reapplies
 * them to that view later. The constructor stores the view, ranges, selection mode, snapshot and
 * tracking modes. Restore translates each stored range from that snapshot to the view's current
 * snapshot and selects the results, but only when both snapshots belong to the same document.
 * Positions past a line's end or past the last line keep that excess unless the caller asks to
 * adjust for a document change. In that case the excess is dropped, and each range becomes a caret
 * or, in block mode, a column-aligned span.
 */
using System;
using System.Collections;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a default implementation of IEditorViewSelectionState.
/// </summary>
internal class EditorViewSelectionState : IEditorViewSelectionState
{
	private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes selectionMode;

	/// <summary>
	/// Snapshot the stored ranges refer to; Restore translates from it and does nothing unless the
	/// view's later snapshot has the same document.
	/// </summary>
	private ITextSnapshot initialSnapshot;

	/// <summary>
	/// Passed to TranslateTo; an adjusting block-mode Restore clears ExpandFirstEdge here, and the
	/// cleared flag stays for later calls.
	/// </summary>
	private TextRangeTrackingModes trackingModes;

	private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView ownerView;

	private ITextPositionRangeCollection selectedRanges;

	/// <summary>
	/// Gets the selected ranges.
	/// </summary>
	/// <value>The <see cref="ITextPositionRangeCollection"/>.</value>
	public ITextPositionRangeCollection Ranges
	{
		get
		{
			return selectedRanges;
		}
		private set
		{
			selectedRanges = value;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewSelectionState"/> class.
	/// </summary>
	/// <param name="view">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" /> that owns the state object.</param>
	/// <param name="ranges">The <see cref="ITextPositionRangeCollection" />.</param>
	/// <param name="mode">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes" />.</param>
	/// <param name="snapshot">The <see cref="ITextSnapshot" /> whose document was being selected.</param>
	/// <param name="trackingMode">The <see cref="TextRangeTrackingModes" />.</param>
	internal EditorViewSelectionState(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, ITextPositionRangeCollection ranges, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes mode, ITextSnapshot snapshot, TextRangeTrackingModes trackingMode)
	{
		if (view == null)
		{
			throw new ArgumentNullException("ownerView");
		}
		if (ranges == null)
		{
			throw new ArgumentNullException("ranges");
		}
		ownerView = view;
		Ranges = ranges;
		selectionMode = mode;
		// A null snapshot falls back to the view's current one, so restoring with no edits in
		// between translates to the same snapshot.
		initialSnapshot = snapshot ?? view.CurrentSnapshot;
		trackingModes = trackingMode;
	}

	/// <summary>
	/// Restores selection state.
	/// </summary>
	public void Restore()
	{
		Restore(adjustForDocumentChange: false);
	}

	/// <summary>
	/// Restores selection state.
	/// </summary>
	/// <param name="adjustForDocumentChange">Whether to adjust the initial document ranges to accommodate any document change.</param>
	public void Restore(bool adjustForDocumentChange)
	{
		ITextSnapshot currentSnapshot = ownerView.CurrentSnapshot;
		// Ranges from another document can't be translated, so the view's selection is left as it
		// is.
		if (initialSnapshot.Document != currentSnapshot.Document)
		{
			return;
		}
		TextPositionRange[] newRanges = Ranges.ToArray();
		for (int index = newRanges.Length - 1; index >= 0; index--)
		{
			TextPositionRange range = newRanges[index];
			int startLineOverflow = Math.Max(0, range.StartPosition.Line + 1 - ((ICollection)initialSnapshot.Lines).Count);
			int startCharacterOverflow = Math.Max(0, (startLineOverflow > 0) ? range.StartPosition.Character : (range.StartPosition.Character - initialSnapshot.Lines[range.StartPosition.Line].Length));
			int endLineOverflow;
			int endCharacterOverflow;
			if (range.IsZeroLength)
			{
				endLineOverflow = startLineOverflow;
				endCharacterOverflow = startCharacterOverflow;
			}
			else
			{
				endLineOverflow = Math.Max(0, range.EndPosition.Line + 1 - ((ICollection)initialSnapshot.Lines).Count);
				endCharacterOverflow = Math.Max(0, (endLineOverflow > 0) ? range.EndPosition.Character : (range.EndPosition.Character - initialSnapshot.Lines[range.EndPosition.Line].Length));
			}
			if (adjustForDocumentChange)
			{
				// When adjusting, the virtual space is dropped so positions follow only the
				// translated text.
				endCharacterOverflow = (endLineOverflow = (startCharacterOverflow = (startLineOverflow = 0)));
				if (selectionMode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block)
				{
					trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
				}
			}
			TextRange textRange = initialSnapshot.PositionRangeToTextRange(range);
			TextSnapshotRange snapshotRange = new TextSnapshotRange(initialSnapshot, textRange).TranslateTo(currentSnapshot, trackingModes);
			// A reversed range is rebuilt end-to-start so its direction survives translation.
			TextPositionRange translatedRange = (textRange.IsNormalized ? snapshotRange.PositionRange : new TextPositionRange(snapshotRange.EndPosition, snapshotRange.StartPosition));
			TextPosition endPosition = new TextPosition(translatedRange.EndPosition.Line + endLineOverflow, translatedRange.EndPosition.Character + endCharacterOverflow, false);
			TextPosition startPosition;
			if (adjustForDocumentChange)
			{
				if (selectionMode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block)
				{
					// Block mode puts the start on its own view line at the end position's x,
					// using the left or right edge by text direction, so both edges share one
					// column.
					TextBounds characterBounds = ownerView.GetCharacterBounds(translatedRange.EndPosition);
					int x = characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right;
					startPosition = ((ITextView)ownerView).GetViewLine(translatedRange.StartPosition).LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
				}
				else
				{
					startPosition = endPosition;
				}
			}
			else
			{
				startPosition = new TextPosition(translatedRange.StartPosition.Line + startLineOverflow, translatedRange.StartPosition.Character + startCharacterOverflow, false);
			}
			newRanges[index] = new TextPositionRange(startPosition, endPosition);
		}
		// A single block range is selected with its mode; every other case passes all ranges and
		// keeps the stored primary index.
		if (selectionMode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block && newRanges.Length == 1)
		{
			ownerView.Selection.SelectRange(newRanges[0], selectionMode);
		}
		else
		{
			ownerView.Selection.SelectRanges(newRanges, Ranges.PrimaryIndex);
		}
	}
}
