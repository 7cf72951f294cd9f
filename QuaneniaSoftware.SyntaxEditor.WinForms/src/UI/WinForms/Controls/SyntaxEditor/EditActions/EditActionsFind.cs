namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using System;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// An action used to find the next occurrence of the find text.
/// </summary>
public class FindNextAction : FindAction {
	/// <summary>
	/// With no find text to search for, falls back to the base find action instead of searching.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		var searchOptions = view.SyntaxEditor.SearchOptions;
		if ((searchOptions is null) || (string.IsNullOrEmpty(searchOptions.FindText))) {
			base.Execute(view);
		}
		else {
			view.Searcher.FindNext(searchOptions);
		}
	}
}

/// <summary>
/// An action used to find the next occurrence of the selected text.
/// </summary>
public class FindNextSelectedAction : FindAction {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		if (this.UpdateSearchOptionsFindTextFromSelection(view)) {
			var searchOptions = view.SyntaxEditor.SearchOptions;

			// An open search pane only has its no-results flag cleared; only a newly added pane
			// gets the scope forced to the whole document.
			var pane = view.OverlayPanes[EditorOverlayPaneKeys.Search] as SearchOverlayPane;
			if (pane is not null) {
				pane.HasNoSearchResults = false;
			}
			else {
				// Force scope to always be the document
				if (searchOptions is not null) searchOptions.Scope = EditorSearchScope.Document;
				view.OverlayPanes.AddSearch(false);
			}

			// FindText can still be empty here if the options were absent, so this check decides
			// between searching and the base action.
			if ((searchOptions is not null) && (!string.IsNullOrEmpty(searchOptions.FindText))) {
				view.Searcher.FindNext(searchOptions);
				return;
			}
		}

		base.Execute(view);
	}
}

/// <summary>
/// An action used to find the previous occurrence of the find text.
/// </summary>
public class FindPreviousAction : FindAction {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		var searchOptions = view.SyntaxEditor.SearchOptions;
		if ((searchOptions is not null) && (!string.IsNullOrEmpty(searchOptions.FindText))) {
			// SearchUp is forced on only for this one search and then put back, so the stored
			// direction is what a later find-next uses.
			var searchUp = searchOptions.SearchUp;
			searchOptions.SearchUp = true;
			view.Searcher.FindNext(searchOptions);
			searchOptions.SearchUp = searchUp;
		}
		else {
			base.Execute(view);
		}
	}
}

/// <summary>
/// An action used to find the previous occurrence of the selected text.
/// </summary>
public class FindPreviousSelectedAction : FindAction {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		// Same flow as find-next-selected, but searches upward once and keeps the stored direction
		// unchanged.
		if (this.UpdateSearchOptionsFindTextFromSelection(view)) {
			var searchOptions = view.SyntaxEditor.SearchOptions;

			var pane =  view.OverlayPanes[EditorOverlayPaneKeys.Search] as SearchOverlayPane;
			if (pane is not null) {
				pane.HasNoSearchResults = false;
			}
			else {
				// Force scope to always be the document
				if (searchOptions is not null) searchOptions.Scope = EditorSearchScope.Document;
				view.OverlayPanes.AddSearch(false);
			}

			if ((searchOptions is not null) && (!string.IsNullOrEmpty(searchOptions.FindText))) {
				var searchUp = searchOptions.SearchUp;
				searchOptions.SearchUp = true;
				view.Searcher.FindNext(searchOptions);
				searchOptions.SearchUp = searchUp;
				return;
			}
		}

		base.Execute(view);
	}
}

/// <summary>
/// Sets the document search mode to incremental search mode.
/// </summary>
public class IncrementalSearchAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		// Incremental search is not started while a search pane is open, so the two modes do not
		// run together.
		if (!view.OverlayPanes.Contains(EditorOverlayPaneKeys.Search)) {
			view.Searcher.FindNextIncremental(false);
		}
	}
}

/// <summary>
/// Edits the replace options.
/// </summary>
public class ReplaceAction : SearchActionBase {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		// Runs before the multi-line check, so a single-line editor still gets its find text
		// updated from the selection.
		this.UpdateSearchOptionsFindTextFromSelection(view);
		if (!view.SyntaxEditor.IsMultiLine) return;

		var searchOptions = view.SyntaxEditor.SearchOptions;
		if (searchOptions is not null) {
			// An empty selection searches the whole document; a selection of one line, or one
			// ending at column 0 of the next line, keeps the existing scope; anything wider limits
			// the replace scope to the selection.
			if (view.Selection.IsZeroLength) {
				searchOptions.Scope = EditorSearchScope.Document;
			}
			else if (!SearchActionBase.ShouldUseFullLines(view)) {
				searchOptions.Scope = EditorSearchScope.Selection;
			}
		}

		var replacePane = view.OverlayPanes[EditorOverlayPaneKeys.Search] as SearchOverlayPane;
		if (replacePane is not null) {
			replacePane.HasNoSearchResults = false;
			replacePane.IsReplaceVisible = true;
			replacePane.SearchOptions = searchOptions;
		}
		else {
			// AddSearch(true) opens the pane with replace shown, which an existing pane needs to
			// be told explicitly.
			replacePane = view.OverlayPanes.AddSearch(true) as SearchOverlayPane;
		}

		if (replacePane is not null) {
			replacePane.Activate();
		}
	}
}

/// <summary>
/// Sets the document search mode to reverse incremental search mode.
/// </summary>
public class ReverseIncrementalSearchAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		if (!view.OverlayPanes.Contains(EditorOverlayPaneKeys.Search)) {
			view.Searcher.FindNextIncremental(true);
		}
	}
}

/// <summary>
/// A base class for find-related actions.
/// </summary>
public abstract class SearchActionBase : EditActionBase {

	/// <overloads>
	/// Initializes a new instance of the <see cref="SearchActionBase" /> class.
	/// </overloads>
	/// <summary>
	/// Initializes a new instance of the <see cref="SearchActionBase" /> class.
	/// </summary>
	protected SearchActionBase() { }

	/// <summary>
	/// Initializes a new instance of the <see cref="SearchActionBase" /> class.
	/// </summary>
	/// <param name="text">The text.</param>
	protected SearchActionBase(string text) : base(text) { }

	// Helper method to determine whether full lines should be used
	internal static bool ShouldUseFullLines(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		var textPositionRange = view.Selection.PositionRange;

		// Single line selection
		if (textPositionRange.Lines == 1) {
			// A single-line selection, or an empty one at the caret, counts as full lines and
			// becomes find text.
			return true;
		}
		
		// Selection that ends at the start of the next line
		if (textPositionRange.Lines == 2) {
			// A selection that ends at column 0 of the next line is treated as the first line
			// alone.
			if (textPositionRange.LastPosition.Character == 0) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Updates the find text within the current search options using the text from the current selection.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView"/> to be processed.</param>
	/// <returns><c>true</c> if the search options were updated; otherwise <c>false</c>.</returns>
	protected virtual bool UpdateSearchOptionsFindTextFromSelection(IEditorView view) {
		if (view is null) throw new ArgumentNullException("view");
		
		var searchOptions = view.SyntaxEditor.SearchOptions;
		if ((searchOptions is not null) && (SearchActionBase.ShouldUseFullLines(view))) {
			string newText;

			// Get initial selection text
			if (view.Selection.IsZeroLength) {
				// An empty selection uses the word at the caret; whitespace alone yields no find
				// text and returns false.
				newText = view.CurrentSnapshot.GetSubstring(view.GetCurrentWordTextRange(), LineTerminator.None);
				if (newText.Trim().Length == 0) return false;
			}
			else if (view.Selection.PositionRange.Lines == 2) {
				// Drops the last character so the trailing line break is left out, e.g. a
				// selection of length 6 reads 5 characters; Math.Max keeps the length at 0 or
				// more.
				newText = view.CurrentSnapshot.GetSubstring(TextRange.FromSpan(view.Selection.FirstOffset, Math.Max(0, view.Selection.Length - 1)), LineTerminator.None);
			}
			else {
				newText = view.CurrentSnapshot.GetSubstring(view.Selection.TextRange, LineTerminator.None);
			}

			// Keep only a single line
			if (view.Selection.IsNormalized) {
				// Multi-line text is cut to one line: the last line for a normalized selection,
				// the first line for a reversed one.
				var lastLinefeedOffset = newText.LastIndexOf('\n');
				if (lastLinefeedOffset != -1) newText = newText.Substring(lastLinefeedOffset + 1);
			}
			else {
				var firstLinefeedOffset = newText.IndexOf('\n');
				if (firstLinefeedOffset != -1) newText = newText.Substring(0, firstLinefeedOffset);
			}
			
			// Update search options
			searchOptions.FindText = newText;
			return true;
		}
		return false;
	}
}
