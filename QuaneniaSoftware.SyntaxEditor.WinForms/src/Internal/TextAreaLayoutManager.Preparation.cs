#define CODE_ANALYSIS
using QuaneniaSoftware.Internal;
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <content>
/// Provides layout logic for a <see cref="TextArea"/>.
/// </content>
internal partial class TextAreaLayoutManager {[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    [Conditional("DEBUG")]
    private void AssertValidViewLines(ObservableCollection<ITextViewLine> viewLines) {
		int count = viewLines.Count;
		if (count <= 0) return;

        int expectedOffset = viewLines[0].StartOffset - 1;
        foreach (ITextViewLine viewLine in viewLines) {
			// Debug-only check that lines are in order and contiguous. Wrapped continuations may
			// start at the previous end; others must start after it.
			if (viewLine.StartOffset < expectedOffset + (viewLine.IsWrapped ? 0 : 1)) throw new InvalidOperationException();
			expectedOffset = viewLine.EndOffset;
		}
	}

    private static void AlignFirstViewLine(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {
		if (viewLines.Count <= 0) return;

		ITextViewLine firstViewLine = viewLines[0];
		if (!firstViewLine.IsFirstLine) return;

		// Move the lines up when the first line lies below the top padding
		int delta = firstViewLine.Bounds.Y - layoutContext.TextAreaPadding.Top;
		if (delta > 0) {
			foreach (ViewLine viewLine in viewLines)
				viewLine.SetTop(viewLine.GetTop() - delta, true);
		}
	}

    private static bool AlignLastViewLine(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {
		bool isMoved = false;
		if (viewLines.Count <= 0) return isMoved;

		ITextViewLine lastViewLine = viewLines[viewLines.Count - 1];
		if (!lastViewLine.IsLastLine) return isMoved;

		// Move the lines down when the last line ends above the text area bottom and scrolling past the end is not allowed
		TextViewScrollState scrollState = layoutContext.ScrollState;
		// Fills empty space below the last line by moving everything down. Returns true so the
		// caller can insert the newly exposed lines above.
		if (!scrollState.CanScrollPastDocumentEnd) {
			int delta = lastViewLine.Bounds.Bottom - layoutContext.TextAreaSize.Height;
			if (delta < 0) {
				foreach (ViewLine viewLine in viewLines)
					viewLine.SetTop(viewLine.GetTop() - delta, true);
			}
			isMoved = (delta < 0);
		}

		// Ensure the last line does not lie above the text area
		int lastLineTop = lastViewLine.Bounds.Y + lastViewLine.BottomMargin;
		if (lastLineTop < 0) {
			foreach (ViewLine viewLine in viewLines)
				viewLine.SetTop(viewLine.GetTop() - lastLineTop, true);
		}

		return isMoved;
	}

    private static void RemoveInactiveViewLines(ObservableCollection<ITextViewLine> viewLines, LayoutContext layoutContext) {
		Size textAreaSize = layoutContext.TextAreaSize;

		// Remove ITextViewLine instances that are not currently active
		for (int index = viewLines.Count - 1; index >= 0; index--) {
			Rectangle viewLineBounds = viewLines[index].Bounds;
			// Keeps lines that overlap the area; a line cut off at the bottom is kept only if
			// partial lines are allowed or it is the first line.
			if ((viewLineBounds.Bottom > 0) && (viewLineBounds.Top <= textAreaSize.Height) && (layoutContext.PartiallyVisibleViewLinesAllowed || (index == 0) || (viewLineBounds.Bottom <= textAreaSize.Height))) {
				continue;
			} else {
				viewLines.RemoveAt(index);
			}
		}
	}
}
