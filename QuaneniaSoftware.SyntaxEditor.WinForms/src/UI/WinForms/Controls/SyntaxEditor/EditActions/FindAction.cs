using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that finds matching text using the structured or regular expression pattern.
	/// </summary>
	public class FindAction : SearchActionBase
	{
		/// <summary>
		/// Initializes a new instance of the FindAction class.
		/// </summary>
		public FindAction()
		{ }

		/// <summary>
		/// Initializes a new instance of the FindAction class.
		/// </summary>
		/// <param name="text">The search text.</param>
		protected FindAction(string? text)
			: base(text)
		{ }

		/// <summary>
		/// Executes the specified target.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView? view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// The find text is taken from the selection even for single-line editors, which then
			// return before any pane is shown.
			UpdateSearchOptionsFindTextFromSelection(view);
			if (!view.SyntaxEditor.IsMultiLine)
				return;

			// Update the scope to match what is selected
			var searchOptions = view.SyntaxEditor.SearchOptions;
			if (searchOptions != null)
			{
				// An empty selection searches the whole document, and a multi-line selection
				// limits the search to it; a single-line selection leaves the scope as it is.
				if (view.Selection.IsZeroLength)
					searchOptions.Scope = EditorSearchScope.Document;
				else if (!ShouldUseFullLines(view))
					searchOptions.Scope = EditorSearchScope.Selection;
			}

			// An existing search pane is reused and reset, so earlier result and replace state
			// does not carry over.
			var searchPane = view.OverlayPanes[EditorOverlayPaneKeys.Search] as SearchOverlayPane;
			if (searchPane == null)
				searchPane = view.OverlayPanes.AddSearch(false) as SearchOverlayPane;
			else
			{
				searchPane.HasNoSearchResults = false;
				searchPane.IsReplaceVisible = false;
				searchPane.SearchOptions = searchOptions;
			}

			// The add call may return another pane type, which the cast makes null, so activation
			// is conditional.
			searchPane?.Activate();
		}
	}
}
