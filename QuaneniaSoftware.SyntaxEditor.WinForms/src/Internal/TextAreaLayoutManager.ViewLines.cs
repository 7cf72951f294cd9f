namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <content>
/// Provides layout logic for a <see cref="TextArea"/>.
/// </content>
internal partial class TextAreaLayoutManager {
	#region Private Methods

	/// <summary>
	/// Returns a negative amount by which the horizontal scroll exceeds what the widest line needs,
	/// or 0. Example: scroll 200, width 900, area 800: 700 minus 680 is 20, so no change; area 900
	/// gives -65.
	/// </summary>
	private int GetHorizontalAmount(int textAreaWidth) {
		TextViewScrollState scrollState;
		if (textView != null)
			scrollState = textView.ScrollState;
		else
			return 0;

		// Ensure that the horizontal offset is not exceeded
		if (scrollState.HorizontalAmount > 0) {
			var maxWidth = textView.VisibleViewLines.MaxWidth - scrollState.HorizontalAmount;
			var maxOffset = Math.Max(-scrollState.HorizontalAmount, maxWidth - (int)(0.85 * textAreaWidth));

			if (maxOffset < 0)
				return maxOffset;
		}

		return 0;
	}

	/// <summary>
	/// Returns the expanded text range based on the given text position.
	/// </summary>
	/// <param name="offset">The offset around which to expand.</param>
	/// <param name="textPosition">The current <see cref="TextPosition"/> to expand if available.</param>
	/// <returns>The snapshot range of the line, expanded over any collapsed regions.</returns>
	private TextSnapshotRange GetExpandedTextRange(int offset, TextPosition? textPosition) {

		if (textPosition == null)
			textPosition = snapshot.OffsetToPosition(offset);

		// Clamped so an offset past the last line still maps to a valid line.
		int lineIndex = Math.Max(0, Math.Min(snapshot.Lines.Count - 1, textPosition.Value.Line));

		ITextSnapshotLine firstLine = snapshot.Lines[lineIndex];
		int startOffset = firstLine.StartOffset;
		int endOffset = firstLine.EndOffset;
        int endOffsetIncludingLineTerminator = firstLine.EndOffsetIncludingLineTerminator;

		ICollapsedRegionManager collapsedRegionManager = textView.CollapsedRegionManager;
        if (collapsedRegionManager != null) {
            int previousLineIndex = lineIndex;
            while (previousLineIndex > 0) {
                // Walks back while a collapsed region covers the break before the current line, so
                // a folded block is laid out as one range.
                TextSnapshotRange range = collapsedRegionManager.GetCollapsedRange(new TextSnapshotOffset(snapshot, startOffset - 1));
                if ((range.IsDeleted) || (range.StartOffset >= startOffset)) {
                    break;
                }
                else {
                    startOffset = snapshot.Lines[--previousLineIndex].StartOffset;
                }
            }

            int lineCount = snapshot.Lines.Count;
            while (lineIndex < lineCount) {
                // Walks forward while a collapsed region extends past the current line end.
                TextSnapshotRange range = collapsedRegionManager.GetCollapsedRange(new TextSnapshotOffset(snapshot, endOffset));
                if ((range.IsDeleted == false) && (range.EndOffset > endOffset)) {
                    ITextSnapshotLine lastLine = snapshot.Lines[lineIndex++];
                    endOffset = lastLine.EndOffset;
                    endOffsetIncludingLineTerminator = lastLine.EndOffsetIncludingLineTerminator;
                }
                else {
                    break;
                }
            }
        }

		// Return snapshot range
		return new TextSnapshotRange(snapshot, startOffset, endOffsetIncludingLineTerminator);
	}

	private ViewLine GetViewLine(LayoutContext layoutContext, int offset, bool isFarAffinity, TextPosition? textPosition, int yOffset, TextViewVerticalAnchorPlacement? verticalAnchorPlacement) {
		// Try to get a cached view line first
		ViewLine viewLine;
		// On a cache miss the whole expanded range is formatted, and every generated line is
		// cached, but only the matching one is returned.
		if (!viewLineGenerator.TryGetViewLine(offset, isFarAffinity, out viewLine)) {
			// Get a ranged text provider for the expanded range
			TextSnapshotRange snapshotRange = GetExpandedTextRange(offset, textPosition);
			VisibleTextFormatter textFormatter = GetTextFormatter(layoutContext, snapshotRange);

			int bufferOffset = textFormatter.TextProvider.Translate(offset, TextProviderTranslateModes.FromSourceText);

			foreach (ViewLine currentViewLine in viewLineGenerator.GenerateViewLines(textView, snapshotRange, textFormatter)) {
				currentViewLine.SetHorizontalMargins(layoutContext.TextAreaPadding.Left, layoutContext.TextAreaPadding.Right);

				// Return the line if there is no target yet, and (for at least one of) the following occurs:
				//   The offset is within the line.
				//   The line has a hard line break or is the last line.
				//   The offset is at the end of the line and near affinity is used.
				// NOTE: The offset comparisons are using buffer offsets so that adjacent hidden regions will have the same offset.
				if (viewLine == null) {
					int startOffset = currentViewLine.GetLayoutLine().StartCharacterIndex;
					int characterCount = currentViewLine.GetLayoutLine().CharacterCount;
					// Buffer offsets are compared so that adjacent hidden regions share one
					// offset. Far affinity at a soft wrap boundary selects the next line.
					if ((bufferOffset >= startOffset) && ((bufferOffset < startOffset + characterCount) || (currentViewLine.HasHardLineBreak) || (currentViewLine.IsLastLine) || ((isFarAffinity == false) && (bufferOffset <= startOffset + characterCount)))) {
						viewLine = currentViewLine;
					}
				}
			}
		}

		// If there is a result and a placement is requested, position the result vertically
		if ((viewLine != null) && (verticalAnchorPlacement != null)) {
			// yOffset is the anchor y. Each placement converts it to a top edge, where the Text
			// variants ignore the line margins.
			switch (verticalAnchorPlacement.GetValueOrDefault()) {
				case TextViewVerticalAnchorPlacement.Bottom:
				case TextViewVerticalAnchorPlacement.NearBottom:
					viewLine.SetTop(yOffset - viewLine.Size.Height, false);
					break;
				case TextViewVerticalAnchorPlacement.Center:
					viewLine.SetTop(yOffset - viewLine.Size.Height / 2, false);
					break;
				case TextViewVerticalAnchorPlacement.TextBottom:
					viewLine.SetTop(yOffset - viewLine.TopMargin - viewLine.TextSize.Height, false);
					break;
				case TextViewVerticalAnchorPlacement.TextCenter:
					viewLine.SetTop(yOffset - viewLine.TopMargin - viewLine.TextSize.Height / 2, false);
					break;
				case TextViewVerticalAnchorPlacement.TextTop:
					viewLine.SetTop(yOffset - viewLine.TopMargin, false);
					break;
				default:
					viewLine.SetTop(yOffset, false);
					break;
			}
		}

		return viewLine;
	}

	private void InsertAnchorViewLine(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {
		TextViewScrollState scrollState = layoutContext.ScrollState;

		// Determine the y-coordinate of the anchor
		int anchorY = -scrollState.VerticalAmountOffset;
		switch (scrollState.VerticalAnchorPlacement) {
			case TextViewVerticalAnchorPlacement.Top:
			case TextViewVerticalAnchorPlacement.NearTop:
			case TextViewVerticalAnchorPlacement.TextTop:
				anchorY += layoutContext.TextAreaPadding.Top;
				break;
			case TextViewVerticalAnchorPlacement.Center:
			case TextViewVerticalAnchorPlacement.TextCenter:
				anchorY += layoutContext.TextAreaSize.Height / 2;
				break;
			case TextViewVerticalAnchorPlacement.Bottom:
			case TextViewVerticalAnchorPlacement.NearBottom:
			case TextViewVerticalAnchorPlacement.TextBottom:
				anchorY += layoutContext.TextAreaSize.Height - layoutContext.TextAreaPadding.Bottom;
				break;
		}

		// Ensure the anchor position does not go past the end of the snapshot
		int lastLineIndex = snapshot.Lines.Count - 1;
		// Clamps the stored anchor to the document end, because text may have been removed since
		// the scroll state was saved.
		TextPosition lastPosition = new TextPosition(lastLineIndex, snapshot.Lines[lastLineIndex].Length, false);
		TextPosition anchorPosition = TextPosition.First(scrollState.VerticalAnchorTextPosition, lastPosition);
		int anchorOffset = snapshot.PositionToOffset(anchorPosition);

		ViewLine anchorViewLine = GetViewLine(layoutContext, anchorOffset, anchorPosition.HasFarAffinity, anchorPosition, anchorY, scrollState.VerticalAnchorPlacement);
		if (anchorViewLine != null)
			viewLines.Add(anchorViewLine);
	}

    private void InsertPreviousViewLines(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {

		// Ensure we can insert a previous view line
		var firstViewLine = viewLines.FirstOrDefault();
		if (firstViewLine == null) {
			return;
		}
		// Loop until the first ViewLine has a margin that offsets top of the visible area
		var currentY = firstViewLine.Bounds.Y;
		// Prepends lines while the top line still begins at or below y 0; each is placed with its
		// bottom at the current top.
		while (currentY >= 0 && firstViewLine.IsFirstLine == false) {
			firstViewLine = GetViewLine(layoutContext, firstViewLine.StartOffset - 1, true, null, currentY, TextViewVerticalAnchorPlacement.Bottom);
			if (firstViewLine == null) {
				return;
			}
			currentY = firstViewLine.Bounds.Y;

			// Prepend last line
			viewLines.Insert(0, firstViewLine);
		}
	}

    private void InsertSubsequentViewLines(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {

		// Ensure we can insert a view line
		var lastVisibleViewLine = viewLines.LastOrDefault();
		if (lastVisibleViewLine == null) {
			return;
		}

		// Loop until the last ViewLine has a margin that offsets bottom of the visible area
		var canvasSize = layoutContext.TextAreaSize;
		var currentY = lastVisibleViewLine.Bounds.Bottom;
		var targetRange = layoutContext.RenderableTextRange;
		while (currentY <= canvasSize.Height && lastVisibleViewLine.IsLastLine == false) {
			// Skip if we've reached the end of the TextRange to render
			// we don't worry about the rest of the doc rendering past the canvas bounds, since there is no visible text to render
			if (!targetRange.IsDeleted && lastVisibleViewLine.EndOffsetIncludingLineTerminator >= targetRange.EndOffset)
				return;

			lastVisibleViewLine = GetViewLine(layoutContext, lastVisibleViewLine.EndOffsetIncludingLineTerminator, true, null, currentY, TextViewVerticalAnchorPlacement.Top);
			if (lastVisibleViewLine == null) {
				return;
			}
			currentY = lastVisibleViewLine.Bounds.Bottom;

			// Append last line
			viewLines.Add(lastVisibleViewLine);
		}
	}
	#endregion Private Methods

}
