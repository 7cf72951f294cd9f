namespace QuaneniaSoftware.Internal
{
	using System;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Searching;
	using QuaneniaSoftware.Text.Searching.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Searches the document of an <see cref="IEditorView"/> through the text core's search and selects what it finds; it
	/// also runs the view's incremental search, in which the typed text is the find text.
	/// </summary>
	internal class EditorViewSearcher : IEditorViewSearcher
	{
		private readonly IEditorView view;
		private bool isIncrementalSearchActive;
		private int incrementalSearchStartOffset;
		private TextSnapshotRange lastFoundRange = TextSnapshotRange.Deleted;
		private TextSnapshotRange selectionScope = TextSnapshotRange.Deleted;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewSearcher"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that is searched.</param>
		public EditorViewSearcher(IEditorView view)
		{
			this.view = view ?? throw new ArgumentNullException(nameof(view));
		}

		/// <summary>
		/// Gets whether an incremental search runs.
		/// </summary>
		internal bool IsIncrementalSearchActive => isIncrementalSearchActive;

		/// <inheritdoc/>
		public TextSnapshotRange SelectionScopeSnapshotRange
		{
			get
			{
				// The scope is the selection the user made; a selection this searcher made (a match) keeps the scope it had
				var selectionRange = new TextSnapshotRange(view.CurrentSnapshot, view.Selection.TextRange.NormalizedTextRange);
				var isLastMatchSelected = !lastFoundRange.IsDeleted && (lastFoundRange.Snapshot == selectionRange.Snapshot) && (lastFoundRange.TextRange == selectionRange.TextRange);
				if (selectionScope.IsDeleted || !isLastMatchSelected)
					selectionScope = selectionRange;
				return selectionScope.TranslateTo(view.CurrentSnapshot, TextRangeTrackingModes.ExpandBothEdges);
			}
		}

		/// <summary>
		/// Ends the incremental search.
		/// </summary>
		internal void EndIncrementalSearch()
		{
			SetIncrementalSearchActive(false);
		}

		/// <inheritdoc/>
		public void FindNext(IEditorSearchOptions options)
		{
			if (options == null)
				throw new ArgumentNullException(nameof(options));

			var selection = view.Selection;
			Find(SearchOperationType.FindNext, options, options.SearchUp ? selection.FirstOffset : selection.LastOffset);
		}

		/// <inheritdoc/>
		public void FindNextIncremental(bool searchUp)
		{
			var options = view.SyntaxEditor.SearchOptions;
			if (options == null)
				return;
			options.SearchUp = searchUp;
			options.Scope = EditorSearchScope.Document;

			if (!isIncrementalSearchActive)
			{
				// A new incremental search starts from the caret with no find text
				incrementalSearchStartOffset = view.Selection.EndOffset;
				options.FindText = string.Empty;
				SetIncrementalSearchActive(true);
				return;
			}

			// Asked again while it runs, it goes on to the next match of the same text
			if (!string.IsNullOrEmpty(options.FindText))
			{
				var selection = view.Selection;
				if (Find(SearchOperationType.IncrementalForward, options, searchUp ? selection.FirstOffset : selection.LastOffset) != null)
					incrementalSearchStartOffset = view.Selection.FirstOffset;
			}
		}

		/// <summary>
		/// Returns the range that a search with a scope covers.
		/// </summary>
		/// <param name="scope">The <see cref="EditorSearchScope"/>.</param>
		/// <returns>The <see cref="TextSnapshotRange"/> of the current snapshot that is searched.</returns>
		internal TextSnapshotRange GetEditorSearchRange(EditorSearchScope scope)
		{
			if (scope == EditorSearchScope.Selection)
				return SelectionScopeSnapshotRange;
			return view.CurrentSnapshot.SnapshotRange;
		}

		/// <summary>
		/// Processes text typed while an incremental search runs: it is added to the find text, which is found again from
		/// where the search started.
		/// </summary>
		/// <param name="text">The typed text.</param>
		/// <returns><c>true</c> if the incremental search took the text; otherwise, <c>false</c>.</returns>
		internal bool ProcessIncrementalSearchText(string text)
		{
			var options = view.SyntaxEditor.SearchOptions;
			if (!isIncrementalSearchActive || (options == null) || string.IsNullOrEmpty(text))
				return false;

			var previousFindText = options.FindText ?? string.Empty;
			options.FindText = previousFindText + text;
			if ((Find(SearchOperationType.IncrementalForward, options, incrementalSearchStartOffset) == null) && view.SyntaxEditor.CanIncrementalSearchTrimUnmatchedFindText)
				options.FindText = previousFindText;
			return true;
		}

		/// <summary>
		/// Processes a key pressed while an incremental search runs: Backspace takes the last character off the find text, and
		/// any other key that is no text ends the search.
		/// </summary>
		/// <param name="key">The <see cref="System.Windows.Forms.Keys"/> pressed, with its modifiers.</param>
		/// <returns><c>true</c> if the incremental search took the key; otherwise, <c>false</c>.</returns>
		internal bool ProcessIncrementalSearchKey(System.Windows.Forms.Keys key)
		{
			var options = view.SyntaxEditor.SearchOptions;
			if (!isIncrementalSearchActive || (options == null))
				return false;

			if (key == System.Windows.Forms.Keys.Back)
			{
				var findText = options.FindText ?? string.Empty;
				if (findText.Length > 0)
				{
					options.FindText = findText.Substring(0, findText.Length - 1);
					if (options.FindText.Length > 0)
						Find(SearchOperationType.IncrementalForward, options, incrementalSearchStartOffset);
					else
						view.Selection.StartOffset = incrementalSearchStartOffset;
				}
				return true;
			}

			// Escape only ends the search; another key ends it and then does its own work
			SetIncrementalSearchActive(false);
			return key == System.Windows.Forms.Keys.Escape;
		}

		/// <summary>
		/// Replaces the next match after the selection and selects the match after it.
		/// </summary>
		/// <param name="options">The <see cref="IEditorSearchOptions"/>.</param>
		/// <returns>The <see cref="ISearchResultSet"/> of the replacement.</returns>
		internal ISearchResultSet ReplaceNext(IEditorSearchOptions options)
		{
			if (options == null)
				throw new ArgumentNullException(nameof(options));

			// A selection that is the match is replaced; otherwise the next match is
			var selection = view.Selection;
			var range = GetEditorSearchRange(options.Scope);
			var startOffset = Math.Max(range.StartOffset, Math.Min(range.EndOffset, options.SearchUp ? selection.LastOffset : selection.FirstOffset));
			var resultSet = TextSearcher.ReplaceNext((ITextDocument)view.SyntaxEditor.Document, view, options, startOffset, true, range.TextRange);
			view.SyntaxEditor.SendViewSearch(new EditorViewSearchEventArgs(view, resultSet));
			if (resultSet.Results.Count > 0)
				FindNext(options);
			return resultSet;
		}

		/// <summary>
		/// Replaces every match in the scope of the options, as one change.
		/// </summary>
		/// <param name="options">The <see cref="IEditorSearchOptions"/>.</param>
		/// <returns>The <see cref="ISearchResultSet"/> of the replacements.</returns>
		internal ISearchResultSet ReplaceAll(IEditorSearchOptions options)
		{
			if (options == null)
				throw new ArgumentNullException(nameof(options));

			var resultSet = TextSearcher.ReplaceAll((ITextDocument)view.SyntaxEditor.Document, view, options, GetEditorSearchRange(options.Scope).TextRange);
			view.SyntaxEditor.SendViewSearch(new EditorViewSearchEventArgs(view, resultSet));
			return resultSet;
		}

		private ISearchResult Find(SearchOperationType operationType, IEditorSearchOptions options, int startOffset)
		{
			var snapshot = view.CurrentSnapshot;
			var range = GetEditorSearchRange(options.Scope);
			startOffset = Math.Max(range.StartOffset, Math.Min(range.EndOffset, startOffset));
			var resultSet = snapshot.FindNext(options, startOffset, true, range.TextRange);
			if (operationType == SearchOperationType.IncrementalForward)
			{
				// Listeners tell an incremental search by the operation type of its results
				var incrementalResultSet = new SearchResultSet(operationType, resultSet.Options, resultSet.Wrapped);
				foreach (var searchResult in resultSet.Results)
					incrementalResultSet.Results.Add(searchResult);
				resultSet = incrementalResultSet;
			}
			view.SyntaxEditor.SendViewSearch(new EditorViewSearchEventArgs(view, resultSet));

			if (resultSet.Results.Count == 0)
				return null;

			// The match is selected with the caret at its far end in the direction of the search
			var result = resultSet.Results[0];
			var foundRange = result.FindSnapshotRange.TextRange;
			lastFoundRange = result.FindSnapshotRange;
			view.Selection.SelectRange(options.SearchUp ? new TextRange(foundRange.EndOffset, foundRange.StartOffset) : foundRange);
			return result;
		}

		private void SetIncrementalSearchActive(bool value)
		{
			if (isIncrementalSearchActive == value)
				return;
			isIncrementalSearchActive = value;
			view.SyntaxEditor.SendViewIsIncrementalSearchActiveChanged(new TextViewEventArgs(view));
		}
	}
}
