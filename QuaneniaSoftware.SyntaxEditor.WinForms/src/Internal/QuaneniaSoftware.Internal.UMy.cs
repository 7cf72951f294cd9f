using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// Represents the ranges of a specified <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" /> and allows the state to be restored later.
  /// </summary>
  /// <remarks>
  /// The selection is automatically restored as state changes occur if the source is an instance of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorView" />.  If the instance is of another type, the caller is responsible for restoring the selection by calling
  /// <see cref="M:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorViewSelectionState.Restore" />.
  /// </remarks>
  internal class EditorViewSelectionState : IEditorViewSelectionState
  {
    private SelectionModes selectionMode;
    private ITextSnapshot snapshot;
    private ITextPositionRangeCollection ranges;
    private TextRangeTrackingModes trackingMode;
    private IEditorView view;

    internal EditorViewSelectionState(
      IEditorView editorView,
      ITextPositionRangeCollection ranges,
      SelectionModes selectionMode,
      ITextSnapshot snapshot,
      TextRangeTrackingModes trackingMode)
    {
      if (editorView == null)
        throw new ArgumentNullException(nameof (editorView));
      if (ranges == null)
        throw new ArgumentNullException(nameof (ranges));
      this.view = editorView;
      this.Ranges = ranges;
      this.selectionMode = selectionMode;
      // A null snapshot means the state is captured against the view's current snapshot.
      this.snapshot = snapshot ?? editorView.CurrentSnapshot;
      this.trackingMode = trackingMode;
    }

    /// <summary>Gets an <see cref="T:QuaneniaSoftware.Text.ITextPositionRangeCollection" />.</summary>
    /// <value>The <see cref="T:QuaneniaSoftware.Text.ITextPositionRangeCollection" />.</value>
    public ITextPositionRangeCollection Ranges
    {
      get => this.ranges;
      private set => this.ranges = value;
    }

    /// <summary>
    /// Restores the original position ranges into the associated <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" />.
    /// </summary>
    public void Restore() => this.Restore(false);

    /// <summary>
    /// Restores the original position ranges into the associated <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" />.
    /// </summary>
    /// <param name="ignoreViewRanges"><see langword="true" /> to ignore view ranges and (for block selections) ignore previous update ranges.</param>
    public void Restore(bool ignoreViewRanges)
    {
      ITextSnapshot currentSnapshot = this.view.CurrentSnapshot;
      // A saved state only applies to the same document; after a document swap, restoring does
      // nothing.
      if (this.snapshot.Document != currentSnapshot.Document)
        return;
      TextPositionRange[] array = this.Ranges.ToArray<TextPositionRange>();
      for (int index = array.Length - 1; index >= 0; --index)
      {
        TextPositionRange textPositionRange = array[index];
        // Virtual-space overflow: the number of lines past the end of the snapshot. For example,
        // line 12 in a 10-line snapshot gives 3. These offsets are re-added after translation,
        // because translation can only yield real positions.
        int num1 = Math.Max(0, textPositionRange.StartPosition.Line + 1 - ((ICollection) this.snapshot.Lines).Count);
        // Past the last line, the whole column counts as overflow. Otherwise only the columns
        // beyond the line length count. For example, column 8 on a 5-character line gives 3.
        int num2 = Math.Max(0, num1 > 0 ? textPositionRange.StartPosition.Character : textPositionRange.StartPosition.Character - this.snapshot.Lines[textPositionRange.StartPosition.Line].Length);
        int num3;
        int num4;
        if (textPositionRange.IsZeroLength)
        {
          num3 = num1;
          num4 = num2;
        }
        else
        {
          num3 = Math.Max(0, textPositionRange.EndPosition.Line + 1 - ((ICollection) this.snapshot.Lines).Count);
          num4 = Math.Max(0, num3 > 0 ? textPositionRange.EndPosition.Character : textPositionRange.EndPosition.Character - this.snapshot.Lines[textPositionRange.EndPosition.Line].Length);
        }
        // Drops all virtual-space offsets. In block mode it also stops the first edge from
        // expanding, so text inserted at the start edge does not grow the block.
        if (ignoreViewRanges)
        {
          num1 = 0;
          num2 = 0;
          num3 = 0;
          num4 = 0;
          if (this.selectionMode == SelectionModes.Block)
            this.trackingMode &= ~TextRangeTrackingModes.ExpandFirstEdge;
        }
        TextRange textRange = this.snapshot.PositionRangeToTextRange(textPositionRange);
        TextSnapshotRange textSnapshotRange = new TextSnapshotRange(this.snapshot, textRange).TranslateTo(currentSnapshot, this.trackingMode);
        // Translation yields a normalized range, so it is flipped back when the saved range ran
        // backwards, keeping the caret end.
        TextPositionRange positionRange = textRange.IsNormalized ? textSnapshotRange.PositionRange : new TextPositionRange(textSnapshotRange.EndPosition, textSnapshotRange.StartPosition);
        TextPosition textPosition1 = new TextPosition(positionRange.EndPosition.Line + num3, positionRange.EndPosition.Character + num4, false);
        TextPosition textPosition2;
        if (ignoreViewRanges)
        {
          if (this.selectionMode == SelectionModes.Block)
          {
            TextBounds characterBounds = this.view.GetCharacterBounds(positionRange.EndPosition);
            int x = characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right;
            // In block mode the start is moved to the same horizontal pixel as the end, on the
            // start line. This keeps the block rectangular across lines with different character
            // widths. For right-to-left text the right edge is used.
            textPosition2 = ((ITextView) this.view).GetViewLine(positionRange.StartPosition).LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
          }
          else
            textPosition2 = textPosition1;
        }
        else
          textPosition2 = new TextPosition(positionRange.StartPosition.Line + num1, positionRange.StartPosition.Character + num2, false);
        array[index] = new TextPositionRange(textPosition2, textPosition1);
      }
      // A single block range is restored through SelectRange so that block mode is applied.
      // Several ranges are restored as multiple stream selections with the original primary.
      if (this.selectionMode == SelectionModes.Block && array.Length == 1)
      {
        this.view.Selection.SelectRange(array[0], this.selectionMode);
      }
      else
      {
        int? newPrimaryIndex = this.Ranges.PrimaryIndex;
        this.view.Selection.SelectRanges((IEnumerable<TextPositionRange>) array, newPrimaryIndex);
      }
    }
  }
}
