namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Searching;
using Math = System.Math;

/// <summary>
/// A command to add the next occurrence of the current word or multi-line selection to the current selections.
/// </summary>
public class AddNextOccurrenceToSelectionAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		// Edge case
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.ContinuousStream)) return;

		var selection = view.Selection;

		// Add to selections
		if ((!selection.IsZeroLength) && (selection.Mode == SelectionModes.ContinuousStream) && (view.SyntaxEditor.AreMultipleSelectionRangesEnabled)) {
			var ranges = selection.Ranges;
			if (ranges.Count > 0) {
				var snapshot = view.CurrentSnapshot;
				
				// Get the selected text
				var selectedTextRange = selection.TextRange;
				var text = snapshot.GetSubstring(selectedTextRange.NormalizedTextRange, LineTerminator.None);
				
				// Determine the search bounds, and quit if any range has different text
				var rangesStart = selection.FirstOffset;
				// The search stops at the first range that follows the primary range, so
				// occurrences already selected after it are not found again.
				var rangesEnd = snapshot.Length;
				for (var index = 0; index < ranges.Count; index++) {
					var textPositionRange = ranges[index];
					var normalizedRange = snapshot.PositionRangeToTextRange(textPositionRange.NormalizedTextPositionRange);
					rangesStart = Math.Min(rangesStart, normalizedRange.StartOffset);
					if (index > ranges.PrimaryIndex) {
						rangesEnd = Math.Min(rangesEnd, normalizedRange.StartOffset);
					}
					// Every range must hold the same text as the primary selection; if any
					// differs, nothing is added.
					if (snapshot.GetSubstring(normalizedRange, LineTerminator.None) != text) {
						return;
					}
				}
				
				// Create the search options
				var searchOptions = new EditorSearchOptions {
					FindText = text,
					MatchCase = true,
					Scope = EditorSearchScope.Document
				};
				
				// Find after
				if (selection.LastOffset < snapshot.Length) {
					// Searches forward from the end of the selection up to rangesEnd and adds only
					// the first match.
					var incrementalSearchResultSet = snapshot.FindNext(searchOptions, selection.LastOffset, false, new TextRange(selection.LastOffset, rangesEnd));
					if (incrementalSearchResultSet.Results.Any()) {
						selection.AddRange(incrementalSearchResultSet.Results[0].FindSnapshotRange.PositionRange);
						return;
					}
				}
				
				// Wrap and find from the beginning
				if (rangesStart > 0) {
					// If nothing is found after the selection, wraps to search from the document
					// start up to the earliest selected range.
					var incrementalSearchResultSet = snapshot.FindNext(searchOptions, 0, false, new TextRange(0, rangesStart));
					if (incrementalSearchResultSet.Results.Any()) {
						selection.AddRange(incrementalSearchResultSet.Results[0].FindSnapshotRange.PositionRange);
					}
				}
				// Returns even when no match is found, so existing ranges are never replaced by
				// the current word.
				return;
			}
		}
		
		// Create selection from current word
		selection.SelectRange(view.GetCurrentWordTextRange());
	}
}

/// <summary>
/// A command to contract a code block selection.
/// </summary>
public class CodeBlockSelectionContractAction : EditActionBase {

	// Methods
	public override bool CanExecute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		var document = view.SyntaxEditor.Document;
		// Code block selection commands need an editable document whose language gives a code
		// block finder.
		return
			(document is not null) &&
			(!document.IsReadOnly) &&
			(document.Language is not null) &&
			(document.Language.GetCodeBlockFinder() is not null);
	}

	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		view.Selection.CodeBlockContract();
	}
}

/// <summary>
/// A command to expand the selection to the current code block.
/// </summary>
public class CodeBlockSelectionExpandAction : EditActionBase {
	public override bool CanExecute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		var document = view.SyntaxEditor.Document;
		return
			(document is not null) &&
			(!document.IsReadOnly) &&
			(document.Language is not null) &&
			(document.Language.GetCodeBlockFinder() is not null);
	}

	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		view.Selection.CodeBlockExpand();
	}
}

/// <summary>
/// A command to collapse the selection to a zero length selection at the anchor.
/// </summary>
public class CollapseSelectionAction : EditActionBase {
	public override bool CanExecute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		// With multiple ranges the command is always enabled; with one or none it needs a
		// non-empty range.
		return (view.Selection.Ranges.Count <= 1) ? view.Selection.Ranges.Any(pr => !pr.IsZeroLength) : true;
	}


	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		if (view.Selection.Ranges.Count > 1) {
			// With multiple ranges the selection is reduced to the primary position range only,
			// not collapsed to a caret.
			view.Selection.SelectRange(view.Selection.PositionRange);
		}
		else {
			var anchor = view.SyntaxEditor.SelectionCollapsesToAnchor;
			// SelectionCollapsesToAnchor picks the start position; otherwise each range collapses
			// to its end position.
			view.Selection.SelectRanges(view.Selection.Ranges.ToArray().Select(sr => new TextPositionRange(anchor ? sr.StartPosition : sr.EndPosition)));
		}
	}

}

/// <summary>
/// A command to collapse the selection to a zero length selection at the left most index.
/// </summary>
public class CollapseSelectionLeftAction : EditActionBase {
	public override bool CanExecute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		return view.Selection.Ranges.Any(pr => !pr.IsZeroLength);
	}

	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		// Each range collapses to its first position, whatever the direction of the selection.
		view.Selection.SelectRanges(view.Selection.Ranges.ToArray().Select(sr => new TextPositionRange(sr.FirstPosition)));
	}
}
