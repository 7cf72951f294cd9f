namespace QuaneniaSoftware.Text.Tagging.Implementation;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// A derived <see cref="CollectionTagger"/> that provides highlighting tags for search results.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
public class SearchResultHighlightTagger : CollectionTagger<IClassificationTag> {

    /// <summary>
    /// Kept so the property listener can be moved when the instance changes, and so UpdateTags can
    /// read the selection scope.
    /// </summary>
    private ISearchOptions? previousSearchOptions;
    /// <summary>
    /// Results held back while a delayed apply is pending; null at every other time.
    /// </summary>
    private IEnumerable<ISearchResult>? previousSearchResults;
    private EditorTimer? searchAsyncInvoker;
    /// <summary>
    /// Identifies the latest search. Background work and UI callbacks drop their results when it
    /// has changed since they started.
    /// </summary>
    private int searchCounter;
    private IEditorView? view;
    private WeakEventListener<SearchResultHighlightTagger, PropertyChangedEventArgs>? weakViewHighlightedSearchOptionsPropertyChangedListener;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchResultHighlightTagger"/> class.
    /// </summary>
    /// <param name="view">The <see cref="ITextView"/> whose highlighted search results are tagged.</param>
    public SearchResultHighlightTagger(ITextView view) : base("SearchResultHighlight", null, view.SyntaxEditor.Document, false) {
        this.view = view as IEditorView;
        var editor = view.SyntaxEditor;
        editor.DocumentChanged += new EventHandler<EditorDocumentChangedEventArgs>(this.OnDocumentChanged);
        editor.DocumentTextChanged += new EventHandler<EditorSnapshotChangedEventArgs>(this.OnDocumentTextChanged);
        editor.ViewIsIncrementalSearchActiveChanged += new EventHandler<TextViewEventArgs>(this.OnIsIncrementalSearchActiveChanged);
        editor.ViewSearch += new EventHandler<EditorViewSearchEventArgs>(this.OnViewSearch);
        view.Closed += new EventHandler(this.OnViewClosed);
        if (this.view != null)
            this.view.HighlightedResultSearchOptionsChanged += new EventHandler(this.OnViewHighlightedSearchOptionsChanged);
        this.searchAsyncInvoker = editor.GetTimerFactory().CreateTimer("SearchResultHighlight", new Action(this.OnSearchAsyncInvokerElapsed));
        this.RefreshResults();
    }

    /// <summary>
    /// Resets the weak listener to monitor the current instance.
    /// </summary>
    private void ResetWeakViewHighlightedSearchOptionsPropertyChangedListener(bool attach) {
        // Detach first so at most one subscription exists and the old options object stops
        // reaching this tagger.
        if (this.weakViewHighlightedSearchOptionsPropertyChangedListener != null) {
            this.weakViewHighlightedSearchOptionsPropertyChangedListener.Detach();
            this.weakViewHighlightedSearchOptionsPropertyChangedListener = null;
        }

        // Only options that implement INotifyPropertyChanged can be watched. Null options leave no
        // listener attached.
        if (attach && this.previousSearchOptions is INotifyPropertyChanged propertyChangedSource) {
            // The detach callback captures the same source it subscribes to, so Detach removes the
            // handler from that object.
            this.weakViewHighlightedSearchOptionsPropertyChangedListener =
                new WeakEventListener<SearchResultHighlightTagger, PropertyChangedEventArgs>(this,
                    (instance, source, eventArgs) => instance.HighlightedSearchOptionsPropertyChangedHandler(source, eventArgs),
                    (weakEventListener) => propertyChangedSource.PropertyChanged -= new PropertyChangedEventHandler(weakEventListener.OnEvent)
                );
            propertyChangedSource.PropertyChanged += new PropertyChangedEventHandler(this.weakViewHighlightedSearchOptionsPropertyChangedListener.OnEvent);
        }
    }

    /// <summary>
    /// Returns the search range based on the specified view and <see cref="ISearchOptions"/>.
    /// </summary>
    /// <param name="view">The <see cref="IEditorView"/> instance.</param>
    /// <param name="searchOptions">The <see cref="ISearchOptions"/> instance.</param>
    /// <returns>The search range.</returns>
    private static TextSnapshotRange GetViewSearchRange(IEditorView view, ISearchOptions searchOptions) {
        // Only editor search options carry a Scope. Any other options search the whole current
        // snapshot.
        if ((view is EditorView editorView) && (searchOptions is IEditorSearchOptions editorSearchOptions))
            return editorView.GetEditorSearchRange(editorSearchOptions.Scope);

        return view.CurrentSnapshot.SnapshotRange;
    }

    /// <summary>
    /// Called after a property on an object has changed.
    /// </summary>
    /// <param name="source">The source of the event</param>
    /// <param name="eventArgs">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
    private void HighlightedSearchOptionsPropertyChangedHandler(object? source, PropertyChangedEventArgs eventArgs) {
        var propertyName = eventArgs.PropertyName;

        // Any change but an empty property name refreshes, a change of the find text too, so that the
        // matches follow the text as it is typed.
        if (propertyName != string.Empty)
            this.RefreshResults();
    }

    /// <summary>
    /// Called when the document changes.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="eventArgs">A <see cref="EditorDocumentChangedEventArgs"/> that contains the event data.</param>
    private void OnDocumentChanged(object? sender, EditorDocumentChangedEventArgs eventArgs) {
        // Update the document instance
        this.ChangeDocument(eventArgs.NewValue);

        // This runs after ChangeDocument so the new search sees the new document's snapshot.
        this.RefreshResults();
    }

    /// <summary>
    /// Called when the document text changes.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="eventArgs">A <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
    private void OnDocumentTextChanged(object? sender, EditorSnapshotChangedEventArgs eventArgs)
        => this.RefreshResults();

    /// <summary>
    /// Called when the value of the <see cref="ITextView.IsIncrementalSearchActive"/> property changes.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="eventArgs">A <see cref="TextViewEventArgs"/> that contains the event data.</param>
    private void OnIsIncrementalSearchActiveChanged(object? sender, TextViewEventArgs eventArgs) {
        // The editor raises this for all of its views; only this tagger's view is handled.
        if ((this.view != null) && (eventArgs.View == this.view)) {
            // Setting the options to null raises HighlightedResultSearchOptionsChanged, which
            // refreshes and removes the match tags.
            if (!this.view.IsIncrementalSearchActive) {
                // Clear editor's highlighted options when incremental search ends
                if (this.view.SyntaxEditor is not null && this.view.SyntaxEditor.IsSearchResultHighlightingEnabled)
                    this.view.HighlightedResultSearchOptions = null;
            }
        }
    }

    /// <summary>
    /// Called after a search has occurred within the view.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EditorViewSearchEventArgs"/> that contains the event data.</param>
    private void OnViewSearch(object? sender, EditorViewSearchEventArgs e) {
        // If this is the view in our reference...
        if ((this.view != null) && (e.View == this.view)) {
            // Only incremental forward searches drive highlighting here. Other operations leave
            // the highlighted options unchanged.
            if ((e.ResultSet is not null) && (e.ResultSet.OperationType == SearchOperationType.IncrementalForward)) {
                if (this.view.SyntaxEditor.IsSearchResultHighlightingEnabled) {
                    // Get the search options
                    var searchOptions = this.view.SyntaxEditor.SearchOptions;

                    // Missing options or an inactive incremental search clears the highlighting
                    // instead.
                    if ((searchOptions != null) && this.view.IsIncrementalSearchActive) {
                        // Ensure we're not going to end up in an infinite recursion where HighlightedResultSearchOptions set happens
                        // every time, which causes notifications and retriggering the view.Search event
                        if (this.view.HighlightedResultSearchOptions != searchOptions) {
                            // Highlight results from this search
                            this.view.HighlightedResultSearchOptions = searchOptions;
                        }
                    }
                    else {
                        // Clear editor's highlighted options
                        this.view.HighlightedResultSearchOptions = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the search results that were held back until the delay elapsed.
    /// </summary>
    private void OnSearchAsyncInvokerElapsed() {
        // The held results are taken and cleared first so the same set is never applied twice.
        // Null clears the match tags.
        var searchResults = this.previousSearchResults;
        this.previousSearchResults = null;
        this.UpdateTags(searchResults);
    }

    /// <summary>
    /// Called when the tagger should be closed.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="eventArgs">An <see cref="EventArgs"/> that contains the event data.</param>
    private void OnViewClosed(object? sender, EventArgs eventArgs)
        => this.Close();

    /// <summary>
    /// Called when the highlighted search options of the view change.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="eventArgs">An <see cref="EventArgs"/> that contains the event data.</param>
    private void OnViewHighlightedSearchOptionsChanged(object? sender, EventArgs eventArgs)
        => this.RefreshResults();

    /// <summary>
    /// Every call starts a new search id, so any search still running is discarded. With no view,
    /// no options or empty find text, tags are rebuilt at once without searching.
    /// </summary>
    private void RefreshResults() {
        var currentView = this.view;
        if (currentView == null) {
            this.UpdateSearchOptions(null);
            this.ApplySearchResults(null);
            return;
        }

        var searchOptions = currentView.HighlightedResultSearchOptions;
        if (searchOptions == null) {
            this.UpdateSearchOptions(null);
            this.ApplySearchResults(null);
            return;
        }

        // This is called before the empty-text check so the counter also resets when there is
        // nothing to find.
        var searchId = this.UpdateSearchOptions(searchOptions);
        if (string.IsNullOrEmpty(searchOptions.FindText)) {
            this.ApplySearchResults(null);
            return;
        }

        // The clone gives the worker a stable copy, and the result cap set below never touches the
        // view's own options.
        var clonedSearchOptions = searchOptions.Clone() as ISearchOptions;

        // Search in the background
        Task.Factory.StartNew(() => {
            // A refresh that happened before this task started makes it exit without searching.
            if (this.searchCounter != searchId)
                return;

            // Caps each search at 3000 matches, which bounds both search time and tag count.
            clonedSearchOptions!.MaximumResultCount = 3000;

            // An invalid regex pattern leaves this null, which clears the match tags instead of
            // faulting the task.
            ISearchResultSet? resultSet = null;
            try {
                var searchRange = GetViewSearchRange(currentView, clonedSearchOptions);
                resultSet = currentView.CurrentSnapshot.FindAll(clonedSearchOptions, searchRange);
            }
            catch (InvalidRegexPatternException) { }

            // Apply the results on the UI thread
            ControlHelper.BeginInvokeIfHandleCreated<object?>(currentView.SyntaxEditor, (state) => {
                // Checked again on the UI thread because another refresh may have started during
                // the search.
                if (this.searchCounter != searchId)
                    return;

                // ToArray copies the matches, so a delayed apply holds its own array.
                if ((resultSet != null) && (resultSet.Results != null))
                    this.ApplySearchResults(resultSet.Results.ToArray());
                else
                    this.ApplySearchResults(null);
            }, null);
        });
    }

    /// <summary>
    /// Applies the search results, delaying the update when a large amount of text is visible.
    /// </summary>
    /// <param name="searchResults">The search results.</param>
    private void ApplySearchResults(IEnumerable<ISearchResult>? searchResults) {
        // Stopping any pending delayed apply keeps older held results from replacing these.
        this.searchAsyncInvoker?.Stop();

        var delay = 0;
        if (this.view != null) {
            var firstViewLine = this.view.VisibleViewLines.FirstOrDefault();
            if (firstViewLine != null) {
                var lastViewLine = this.view.VisibleViewLines.LastOrDefault();
                if (lastViewLine != null) {
                    // Character span of the visible lines. For example, lines from offset 2000 to
                    // 14000 give 12000, so a 500 ms delay; over 50000 gives 1000 ms.
                    var visibleLength = lastViewLine.EndOffset - firstViewLine.StartOffset;
                    if (visibleLength > 50000)
                        delay = 1000;
                    else if (visibleLength > 10000)
                        delay = 500;
                }
            }
        }

        // Without an invoker, results are applied at once even when a delay was computed.
        if ((delay > 0) && (this.searchAsyncInvoker != null)) {
            this.previousSearchResults = searchResults;
            this.searchAsyncInvoker.Start(delay);
            return;
        }

        // Clearing here keeps an earlier held set from being applied later.
        this.previousSearchResults = null;
        this.UpdateTags(searchResults);
    }

    /// <summary>
    /// Removes the properties whose value is this instance.
    /// </summary>
    /// <param name="properties">The properties.</param>
    private void RemovePropertiesContainingTarget(PropertyDictionary? properties) {
        // A null dictionary is a no-op. Values are compared by reference to this tagger.
        if (properties == null)
            return;

        foreach (var key in properties.Keys) {
            if (properties.TryGetValue<object>(key, out var value) && (value == this))
                properties.Remove(key);
        }
    }

    /// <summary>
    /// Stores the specified search options and returns the identifier of the current search.
    /// </summary>
    /// <param name="searchOptions">The search options.</param>
    /// <returns>The identifier of the current search.</returns>
    private int UpdateSearchOptions(ISearchOptions? searchOptions) {
        // Compared by reference. The listener moves only when the instance changes, and a change
        // to null just detaches it.
        if (this.previousSearchOptions != searchOptions) {
            this.previousSearchOptions = searchOptions;
            this.ResetWeakViewHighlightedSearchOptionsPropertyChangedListener(true);
        }

        var hasFindText = (searchOptions != null) && !string.IsNullOrEmpty(searchOptions.FindText);
        // The counter advances for each search with find text and wraps at 100000 (99999 becomes
        // 0). Without find text it resets to 0.
        this.searchCounter = hasFindText ? (this.searchCounter + 1) % 100000 : 0;
        return this.searchCounter;
    }

    /// <summary>
    /// Replaces the tags with ones for the specified search results.
    /// </summary>
    /// <param name="searchResults">The search results.</param>
    private void UpdateTags(IEnumerable<ISearchResult>? searchResults) {
        // Every call rebuilds all tags: Clear, then re-add, inside one batch.
        using (this.CreateBatch()) {
            this.Clear();

            if (this.view != null) {
                // Highlight the selection scope
                if ((this.previousSearchOptions is IEditorSearchOptions editorSearchOptions) && (editorSearchOptions.Scope == EditorSearchScope.Selection)
                    && (this.view.OverlayPanes[EditorOverlayPaneKeys.Search] != null)) {
                    // The scope is tagged only while the search overlay pane exists.
                    var scopeRange = this.view.Searcher.SelectionScopeSnapshotRange;
                    // A scope that covers the whole snapshot, 0 to Length, adds no tag.
                    if ((scopeRange.StartOffset > 0) || (scopeRange.EndOffset < this.view.CurrentSnapshot.Length))
                        this.Add(scopeRange, new ClassificationTag(DisplayItemClassificationTypes.FindScopeHighlight));
                }
            }

            if ((searchResults != null) && (this.view != null)) {
                foreach (var searchResult in searchResults) {
                    // Results from an older snapshot are skipped, so a search that finished after
                    // an edit adds nothing.
                    if ((searchResult != null) && !searchResult.FindSnapshotRange.IsDeleted && (searchResult.FindSnapshotRange.Snapshot == this.view.CurrentSnapshot)) {
                        // Zero-length matches are dropped below, so empty matches never get a tag.
                        var resultRange = searchResult.FindSnapshotRange.TranslateTo(this.view.CurrentSnapshot, TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.ExpandBothEdges);
                        if (!resultRange.IsZeroLength)
                            this.Add(resultRange, new ClassificationTag(DisplayItemClassificationTypes.FindMatchHighlight));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called when the <see cref="CollectionTagger{T}" /> has been closed.
    /// </summary>
    protected override void OnClosed() {
        // If there's a view attached...
        if (this.view != null) {
            var editor = view.SyntaxEditor;
            if (editor is not null) {
                // Stop listening for when the document changes
                editor.DocumentChanged -= new EventHandler<EditorDocumentChangedEventArgs>(this.OnDocumentChanged);

                // Stop listening for when the document's text changes
                editor.DocumentTextChanged -= new EventHandler<EditorSnapshotChangedEventArgs>(this.OnDocumentTextChanged);

                // Stop listening for when the value of the IsIncrementalSearchActive property changes
                editor.ViewIsIncrementalSearchActiveChanged -= new EventHandler<TextViewEventArgs>(this.OnIsIncrementalSearchActiveChanged);

                // Stop listening for when a search has been performed
                editor.ViewSearch -= new EventHandler<EditorViewSearchEventArgs>(this.OnViewSearch);
            }

            // Stop listening for when the highlighted search options change
            view.HighlightedResultSearchOptionsChanged -= new EventHandler(this.OnViewHighlightedSearchOptionsChanged);

            // Remove properties that hold references to this instance
            this.RemovePropertiesContainingTarget(view.Properties);
        }

        // Dispose
        this.searchAsyncInvoker?.Destroy();

        // Clear fields
        this.searchAsyncInvoker = null;
        // After this, a refresh finds no view and only clears tags.
        this.view = null;

        // Let the base do it's thing
        base.OnClosed();
    }
}
