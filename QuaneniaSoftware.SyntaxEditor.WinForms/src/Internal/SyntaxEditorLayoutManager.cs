using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Manages the behavior and layout of split views.
/// </summary>
internal class SyntaxEditorLayoutManager
{
    /// <summary>
    /// Represents the percentage of the view that should be used for the top view when
    /// split.
    /// </summary>
    private double horizontalSplitPercentage;

    /// <summary>
    /// A reference to the default editor view.
    /// </summary>
    /// <remarks>
    /// This value may be <see langword="null"/> when no view is opened. 
    /// </remarks>
    private EditorView defaultView;

    /// <summary>
    /// A reference to the upper editor view.
    /// </summary>
    /// <remarks>
    /// This value may be <see langword="null"/> when split views aren't enabled. 
    /// </remarks>
    private EditorView upperView;

    /// <summary>
    /// Opens the view specified.
    /// </summary>
    /// <param name="editor">
    /// The <see cref="SyntaxEditor"/> the view belongs to.
    /// </param>
    /// <param name="viewPlacement">
    /// A value indicating the view placement to set.
    /// </param>
    private void OpenView(SyntaxEditor editor, EditorViewPlacement viewPlacement)
    {
        // Cannot open a view that exists
        if (HasView(viewPlacement))
            return;

        // Create the editor view
        var editorView = new EditorView(editor, viewPlacement);

        // The first view opened becomes the active one
        if (!HasOpenViews)
        {
            editor.ActiveView = editorView;
            editorView.IsActive = true;
        }

        // Views with any other placement are created and announced but kept in neither field.
        if (viewPlacement == EditorViewPlacement.Default)
            defaultView = editorView;
        else if (viewPlacement == EditorViewPlacement.Upper)
            upperView = editorView;

        // Add the editor view to the view host
        EditorViewHost editorViewHost = editor.GetEditorViewHost();
        // The host is refreshed only when one exists; a null host is skipped, not treated as an
        // error.
        if (editorViewHost != null)
            editorViewHost.UpdateChildren(editor, false);

        // Runs after the field is set, so the new view counts when the split flags are recomputed.
        UpdateSplitAvailability(editor);

        // Fire event
        editor.SendViewOpened(new TextViewEventArgs(editorView));
    }

    /// <summary>
    /// Closes the view specified.
    /// </summary>
    /// <param name="editor">
    /// The <see cref="SyntaxEditor"/> the view belongs to.
    /// </param>
    /// <param name="viewPlacement">
    /// A value indicating the view placement to close.
    /// </param>
    private void CloseView(SyntaxEditor editor, EditorViewPlacement viewPlacement)
    {
        // Cannot close a view that doesn't exist
        if (!HasView(viewPlacement))
            return;

        EditorView editorView = GetView(viewPlacement);
        // Cleared before activating another view, so the closing view never counts as active again
        // once it leaves this method.
        editorView.IsActive = false;

        // Closing a non-default view hands activation to the default view; closing the default
        // view leaves the editor with no active view.
        if (editorView.Placement != EditorViewPlacement.Default)
            ActivateView(defaultView, true);
        else
            editor.ActiveView = null;

        // The field is cleared only after Close, so GetView still returns this view while it
        // closes.
        editorView.Close();

        if (viewPlacement == EditorViewPlacement.Default)
            defaultView = null;
        else if (viewPlacement == EditorViewPlacement.Upper)
            upperView = null;

        // Remove the editor view from the view host
        EditorViewHost editorViewHost = editor.GetEditorViewHost();
        // The host is refreshed only after the field is cleared, so it no longer sees the closed
        // view.
        if (editorViewHost != null)
            editorViewHost.UpdateChildren(editor, false);

        // Closing the upper view sets HasHorizontalSplit to false, so this call resets no
        // percentage.
        UpdateSplitAvailability(editor);
    }

    /// <summary>
    /// Gets a value indicating whether any view is opened.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if a view is opened; otherwise, <see langword="false"/>.
    /// </value>
    private bool HasOpenViews
        => defaultView != null || upperView != null;

    /// <summary>
    /// Swaps the editor's views.
    /// </summary>
    private void SwapViews()
    {
        EditorView temp = upperView;
        upperView = defaultView;
        defaultView = temp;

        // Swapping the fields alone would leave each view reporting its old placement, so
        // Placement is rewritten to match the field that now holds it.
        if (upperView != null)
            upperView.Placement = EditorViewPlacement.Upper;
        if (defaultView != null)
            defaultView.Placement = EditorViewPlacement.Default;
    }

    /// <summary>
    /// Returns a value indicating whether the <see cref="SyntaxEditor"/> Editor has a
    /// view with the specified <see cref="EditorViewPlacement"/>.
    /// </summary>
    /// <param name="viewPlacement">
    /// A value indicating the placement of the view.
    /// </param>
    /// <returns>
    /// <see langword="true"/> if the view is opened; otherwise, <see langword="false"/>.
    /// </returns>
    private bool HasView(EditorViewPlacement viewPlacement)
        => GetView(viewPlacement) != null;

    /// <summary>
    /// Sets the active view for the <see cref="SyntaxEditor"/> editor.
    /// </summary>
    /// <param name="editorView">
    /// The <see cref="EditorView"/> to activate.
    /// </param>
    /// <param name="editorHasFocus">
    /// A value indicating whether the editor has focus.
    /// </param>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public void ActivateView(EditorView editorView, bool editorHasFocus = true)
    {
        // Check for improper usage
        if (editorView == null)
            throw new ArgumentNullException(nameof(editorView));

        // Ignore if it is already active
        EditorView activeEditorView = editorView.SyntaxEditor.ActiveView as EditorView;
        // Reference comparison; reactivating the current view raises no change event and leaves
        // focus alone.
        if (editorView == activeEditorView)
            return;

        // Deactivate the old if exists
        if (activeEditorView != null)
        {
            activeEditorView.IsActive = false;
            // Focus moves between views only while the editor holds focus; otherwise just the
            // IsActive flags change.
            if (editorView.SyntaxEditor.ContainsFocus)
                activeEditorView.HandleFocusLost();
        }

        editorView.SyntaxEditor.ActiveView = editorView;
        editorView.IsActive = true;

        if (editorView.SyntaxEditor.ContainsFocus)
            editorView.HandleFocusGot();

        // The event carries the previously active view, which is null when no view was active.
        editorView.SyntaxEditor.SendActiveViewChanged(new EditorViewChangedEventArgs(activeEditorView, editorView));
    }

    /// <summary>
    /// Returns the current <see cref="EditorView"/> for the specified placement.
    /// </summary>
    /// <param name="viewPlacement">
    /// A value indicating the desired placement of the view.
    /// </param>
    /// <returns>
    /// An <see cref="EditorView"/>; otherwise, <see langword="null"/> if the view is not opened.
    /// </returns>
    public EditorView GetView(EditorViewPlacement viewPlacement)
    {
        switch (viewPlacement)
        {
            case EditorViewPlacement.Default:
                return defaultView;
            case EditorViewPlacement.Upper:
                return upperView;
            default:
                return null;
        }
    }

    /// <summary>
    /// Gets a value indicating if the editor has horizontal splitter bars.
    /// </summary>
    public bool HasHorizontalSplit => HasView(EditorViewPlacement.Upper);

    /// <summary>
    /// Gets the percentage of the view that should be used for the upper view when
    /// split.
    /// </summary>
    public double HorizontalSplitPercentage
    {
        get => horizontalSplitPercentage;
        // Clamped to the range 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
        private set => horizontalSplitPercentage = Math.Max(0, Math.Min(1, value));
    }

    /// <summary>
    /// Notifies all views of the snapshot replacement.
    /// </summary>
    /// <param name="e">
    /// The <see cref="EditorSnapshotChangedEventArgs"/> instance containing the event data.
    /// </param>
    public void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e)
    {
        // Apply to all of the views
        foreach (EditorView editorView in Views)
            editorView.NotifySnapshotChanged(e);
    }

    /// <summary>
    /// Applies the editor's horizontal split percentage, opening or closing the upper view.
    /// </summary>
    /// <param name="editor">
    /// The <see cref="SyntaxEditor"/> to modify.
    /// </param>
    public void UpdateHorizontalSplit(SyntaxEditor editor)
    {
        // Check for improper usage
        if (editor == null)
            throw new ArgumentNullException(nameof(editor));

        // The clamped copy, not the editor's raw value, decides below whether the split closes.
        HorizontalSplitPercentage = editor.HorizontalSplitPercentage;

        // Nothing is opened here until SynchronizeViews has created the default view.
        if (!HasOpenViews)
            return;

        // Zero is the only value that removes the split; any positive value keeps or creates the
        // upper view.
        if (horizontalSplitPercentage == 0)
        {
            // Close the split view
            CloseView(editor, EditorViewPlacement.Upper);
            editor.SendViewSplitRemoved();
        }
        else
        {
            if (!editor.CanSplitHorizontally)
            {
                // Writing zero back to the editor leaves no split it cannot show, and the early
                // return skips the host update below.
                editor.HorizontalSplitPercentage = 0;
                return;
            }

            if (HasHorizontalSplit)
            {
                editor.SendViewSplitMoved();
            }
            else
            {
                // OpenView also refreshes split availability, which can write zero back to the
                // editor's percentage while this call is running.
                OpenView(editor, EditorViewPlacement.Upper);

                // Sync the top to the bottom
                GetView(EditorViewPlacement.Upper).Scroller.ScrollTo(GetView(EditorViewPlacement.Default).ScrollState);

                // Only runs when the split is newly created; an existing split goes through the
                // R4j call above.
                editor.SendViewSplitAdded();
            }
        }

        EditorViewHost editorViewHost = editor.GetEditorViewHost();
        if (editorViewHost != null)
            editorViewHost.InvalidateSize();
    }

    /// <summary>
    /// Closes the horizontal split view.
    /// </summary>
    /// <param name="editor">
    /// The <see cref="SyntaxEditor"/> to modify.
    /// </param>
    /// <param name="closeUpperView">
    /// <see langword="true"/> to close the upper view; otherwise, <see langword="false"/> to keep the upper view
    /// by making it the default view.
    /// </param>
    public void RemoveHorizontalSplit(SyntaxEditor editor, bool closeUpperView)
    {
        // Check for improper usage
        if (editor == null)
            throw new ArgumentNullException(nameof(editor));

        // With swapping, the former upper view becomes the default view and the old default
        // becomes the upper view, so the view that closes once the split is turned off is the old
        // default.
        if (!closeUpperView)
        {
            // Keep the upper view as the default one
            if (upperView != null)
                SwapViews();
        }

        // Toggle settings
        editor.HasHorizontalSplit = false;
    }

    /// <summary>
    /// Synchronizes the editor with its views.
    /// </summary>
    /// <param name="editor">
    /// The <see cref="SyntaxEditor"/> to synchronize.
    /// </param>
    public void SynchronizeViews(SyntaxEditor editor)
    {
        // Check for improper usage
        if (editor == null)
            throw new ArgumentNullException(nameof(editor));

        // Always open the default view first
        if (!HasOpenViews)
        {
            // A disposed editor gets no new view, and it returns here without closing anything.
            if (!editor.IsDisposed)
                OpenView(editor, EditorViewPlacement.Default);
            return;
        }

        // A live editor that already has views is reduced to the default view alone: resetting its
        // split percentage closes the upper view, so the editor's split state follows.
        if (HasView(EditorViewPlacement.Upper))
        {
            if (editor.IsDisposed)
                CloseView(editor, EditorViewPlacement.Upper);
            else
                editor.HorizontalSplitPercentage = 0;
        }

        // The default view is closed only once the editor is disposed, leaving no open views.
        if (editor.IsDisposed && HasView(EditorViewPlacement.Default))
            CloseView(editor, EditorViewPlacement.Default);
    }

    /// <summary>
    /// Updates whether splitting is available and resets the split when the editor can no longer split.
    /// </summary>
    /// <param name="editor">
    /// The <see cref="SyntaxEditor"/> to synchronize.
    /// </param>
    public void UpdateSplitAvailability(SyntaxEditor editor)
    {
        // The default view offers splitting only for a multi-line editor that allows splitting and
        // has no split open now.
        if (defaultView != null)
            defaultView.CanSplitHorizontally = editor.CanSplitHorizontally && editor.HorizontalSplitPercentage == 0 && editor.IsMultiLine;

        // When splitting is allowed, an open split is left as it is.
        if (editor.CanSplitHorizontally)
            return;

        // Reset the split when the editor can no longer split
        if (HasHorizontalSplit)
            editor.HorizontalSplitPercentage = 0;
    }

    /// <summary>
    /// Gets an <see cref="IEnumerable{T}"/> allowing iteration over the views.
    /// </summary>
    /// <value>
    /// An <see cref="IEnumerable{T}"/> allowing iteration over the views.
    /// </value>
    public IEnumerable<EditorView> Views
    {
        get
        {
            // Upper
            if (upperView != null)
            {
                // Yields upper first then default, so NotifySnapshotChanged reaches the upper view
                // first.
                yield return upperView;
            }
            // Default
            if (defaultView != null)
            {
                yield return defaultView;
            }
        }
    }
}
