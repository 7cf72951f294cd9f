#define CODE_ANALYSIS

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
    internal class SyntaxEditorSplitManager
    {
        private double horizontalSplitPercentage;
        private EditorView defaultEditorView;
        private EditorView upperEditorView;

        /// <summary>
        /// Creates a default view when there is none, otherwise closes the upper view (and the default view once the editor is disposed).
        /// </summary>
        /// <param name="editor">The editor.</param>
        public void ResetViews(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            if (this.HasAnyView)
            {
                if (this.HasViewAtPlacement(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper))
                    this.CloseView(editor, EditorViewPlacement.Upper);

                // A reset keeps the default view while the editor is alive. It is closed only once
                // the editor is disposed.
                if (editor.IsDisposed && this.HasViewAtPlacement(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default))
                    this.CloseView(editor, EditorViewPlacement.Default);
            }
            else
                this.OpenView(editor, EditorViewPlacement.Default);
        }

        /// <summary>
        /// Creates an <see cref="EditorView"/> with the specified <see cref="EditorViewPlacement"/>.
        /// </summary>
        /// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
        /// <param name="placement">The <see cref="EditorViewPlacement"/> of the view to create.</param>
        private void OpenView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, EditorViewPlacement placement)
        {
            // An occupied placement is never replaced. Opening it again does nothing.
            if (this.HasViewAtPlacement(placement))
                return;

            EditorView view = new EditorView(editor, placement);

            // Only the first view opened becomes active. Views opened later do not take
            // activation.
            if (!this.HasAnyView)
            {
                editor.ActiveView = view;
                view.IsActive = true;
            }

            switch (placement)
            {
                case EditorViewPlacement.Default:
                    this.defaultEditorView = view;
                    break;
                case EditorViewPlacement.Upper:
                    this.upperEditorView = view;
                    break;
            }

            EditorViewHost editorViewHost = editor.GetEditorViewHost();
            if (editorViewHost != null)
                editorViewHost.UpdateViews(editor, false);

            // CanSplitHorizontally is re-evaluated each time the set of views changes.
            this.UpdateCanSplitHorizontallyStatusOnDefaultEditorView(editor);

            editor.OnViewOpened(new TextViewEventArgs(view));
        }

        /// <summary>
        /// Gets whether there is a view with the specified placement.
        /// </summary>
        /// <param name="placement">The <see cref="EditorViewPlacement"/> the view must have.</param>
        /// <returns><c>true</c> if there is a view with the specified placement; otherwise, <c>false</c>.</returns>
        private bool HasViewAtPlacement(EditorViewPlacement placement)
        {
            return this.GetViewByPlacement(placement) != null;
        }

        /// <summary>
        /// Gets whether there is any view.
        /// </summary>
        private bool HasAnyView
        {
            get { return (this.defaultEditorView != null) || (this.upperEditorView != null); }
        }

        /// <summary>
        /// Swaps the default and the upper views.
        /// </summary>
        private void SwapViews()
        {
            EditorView view = this.upperEditorView;
            this.upperEditorView = this.defaultEditorView;
            this.defaultEditorView = view;

            // Placement is rewritten so each view's Placement matches the field that now holds it.
            if (this.upperEditorView != null)
                this.upperEditorView.Placement = EditorViewPlacement.Upper;

            if (this.defaultEditorView != null)
                this.defaultEditorView.Placement = EditorViewPlacement.Default;
        }

        /// <summary>
        /// Notifies all views that a text snapshot has changed.
        /// </summary>
        /// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
        public void OnEditorSnapshotChanged(EditorSnapshotChangedEventArgs e)
        {
            foreach (EditorView view in this.Views)
                view.NotifyEditorSnapshotChanged(e);
        }

        /// <summary>
        /// Removes the <see cref="EditorView"/> with the specified <see cref="EditorViewPlacement"/>.
        /// </summary>
        /// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
        /// <param name="placement">The <see cref="EditorViewPlacement"/> of the view to remove.</param>
        private void CloseView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, EditorViewPlacement placement)
        {
            if (!this.HasViewAtPlacement(placement))
                return;

            EditorView view = this.GetViewByPlacement(placement);
            view.IsActive = false;

            // Closing the upper view hands activation back to the default view. Closing the
            // default view leaves the editor with no active view.
            if (view.Placement != EditorViewPlacement.Default)
                this.SetActiveView(this.defaultEditorView, true);
            else
                editor.ActiveView = null;

            // Activation is moved off the view before Close is called. The field is cleared only
            // afterwards.
            view.Close();

            switch (placement)
            {
                case EditorViewPlacement.Default:
                    this.defaultEditorView = null;
                    break;
                case EditorViewPlacement.Upper:
                    this.upperEditorView = null;
                    break;
            }

            EditorViewHost editorViewHost = editor.GetEditorViewHost();
            if (editorViewHost != null)
                editorViewHost.UpdateViews(editor, false);

            this.UpdateCanSplitHorizontallyStatusOnDefaultEditorView(editor);
        }

        #region Public Methods

        /// <summary>
        /// Sets a specified <see cref="EditorView"/> as the active <see cref="EditorView"/>.
        /// </summary>
        /// <param name="editorView">The <see cref="EditorView"/> to set as the active <see cref="EditorView"/>.</param>
        /// <param name="focusEditor">Whether to focus the editor.</param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void SetActiveView(EditorView editorView, bool focusEditor = true)
        {
            if (editorView == null)
                throw new ArgumentNullException("editorView");

            // If the current active view is not an EditorView, it is treated as null, so no old
            // view is deactivated.
            EditorView oldEditorView = editorView.SyntaxEditor.ActiveView as EditorView;

            // Activating the view that is already active does nothing and raises no change event.
            if (object.ReferenceEquals(editorView, oldEditorView))
                return;

            if (oldEditorView != null)
            {
                oldEditorView.IsActive = false;

                // Focus events are raised only while the editor contains focus. The IsActive flags
                // change either way.
                if (editorView.SyntaxEditor.ContainsFocus == true)
                    oldEditorView.RaiseLostFocus();
            }

            editorView.SyntaxEditor.ActiveView = editorView;
            editorView.IsActive = true;

            if (editorView.SyntaxEditor.ContainsFocus == true)
                editorView.RaiseGotFocus();

            // Raised after both flags are updated. The old view may be null.
            editorView.SyntaxEditor.OnEditorViewChanged(new EditorViewChangedEventArgs(oldEditorView, editorView));
        }

        /// <summary>
        /// Gets a specified <see cref="EditorView"/>, based on its <see cref="EditorViewPlacement"/>.
        /// </summary>
        /// <param name="placement">The <see cref="EditorViewPlacement"/> of the <see cref="EditorView"/> to retrieve.</param>
        /// <returns>An <see cref="EditorView"/>.</returns>
        public EditorView GetViewByPlacement(EditorViewPlacement placement)
        {
            switch (placement)
            {
                case EditorViewPlacement.Default:
                    return this.defaultEditorView;

                case EditorViewPlacement.Upper:
                    return this.upperEditorView;

                default:
                    // Unknown placements yield null, so HasViewAtPlacement reports false for them.
                    return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether there is a split.
        /// </summary>
        /// <value>
        /// <c>true</c> if there is a split; otherwise, <c>false</c>.
        /// </value>
        public bool HasHorizontalSplit => this.HasViewAtPlacement(EditorViewPlacement.Upper);

        /// <summary>
        /// Gets the horizontal split percentage.
        /// </summary>
        /// <value>The horizontal split percentage.</value>
        public double HorizontalSplitPercentage
        {
            get { return this.horizontalSplitPercentage; }
            // Values are clamped to the range 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
            private set { this.horizontalSplitPercentage = Math.Max(0, Math.Min(1, value)); }
        }

        /// <summary>
        /// Gets the views, the upper one first.
        /// </summary>
        public IEnumerable<EditorView> Views
        {
            get
            {
                // The upper view is listed first, so snapshot changes reach it before the default
                // view.
                if (this.upperEditorView != null)
                    yield return this.upperEditorView;

                if (this.defaultEditorView != null)
                    yield return this.defaultEditorView;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Unsplits the view.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="keepLowerView">Whether the lower view is kept; otherwise the upper view is kept.</param>
        public void UnsplitView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, bool keepLowerView)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            // When the upper view is the one to keep, swapping moves it into the default slot
            // first.
            if (!keepLowerView && (this.upperEditorView != null))
                this.SwapViews();

            editor.HasHorizontalSplit = false;
        }

        /// <summary>
        /// Splits or unsplits the views based on current settings.
        /// </summary>
        /// <param name="editor">The editor.</param>
        public void UpdateViewsFromSettings(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            this.HorizontalSplitPercentage = editor.HorizontalSplitPercentage;

            if (!this.HasAnyView)
                return;

            // This tests the clamped field, not the editor's own value. An editor value of -0.3 is
            // stored as 0, so it takes the unsplit branch.
            if (this.horizontalSplitPercentage != 0)
            {
                if (!editor.CanSplitHorizontally)
                {
                    // Clears the requested split and returns early, so the split layout update at
                    // the end is skipped.
                    editor.HorizontalSplitPercentage = 0;
                    return;
                }

                if (this.HasHorizontalSplit)
                    editor.OnSplitChanged();
                else
                {
                    this.OpenView(editor, EditorViewPlacement.Upper);
                    // Runs after OpenView, because the upper slot is empty until then. Having no
                    // upper view while HasAnyView is true means the default view exists, so the
                    // default lookup is not null here. The new pane starts at the default pane's
                    // scroll position.
                    this.GetViewByPlacement(EditorViewPlacement.Upper).SetScrollState(this.GetViewByPlacement(EditorViewPlacement.Default).ScrollState);
                    editor.OnViewSplit();
                }
            }
            else
            {
                this.CloseView(editor, EditorViewPlacement.Upper);
                editor.OnViewUnsplit();
            }

            // The layout is refreshed after both a split and an unsplit, but not after the early
            // returns above.
            EditorViewHost editorViewHost = editor.GetEditorViewHost();
            if (editorViewHost != null)
                editorViewHost.UpdateSplitLayout();
        }

        /// <summary>
        /// Updates the <see cref="EditorView.CanSplitHorizontally"/> property of the <see cref="defaultEditorView"/>
        /// and clears the split percentage when splitting is not allowed.
        /// </summary>
        /// <param name="editor">The editor.</param>
        public void UpdateCanSplitHorizontallyStatusOnDefaultEditorView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor)
        {
            if (this.defaultEditorView != null)
            {
                // Only a default view that isn't already split may split. For example, with a
                // percentage of 0.5 this is false even when the editor allows splitting and is
                // multiline.
                this.defaultEditorView.CanSplitHorizontally = (
                    (editor.CanSplitHorizontally) &&
                    (editor.HorizontalSplitPercentage == 0) &&
                    (editor.IsMultiLine)
                );
            }

            // If splitting becomes disallowed while an upper view is open, the requested split is
            // cleared.
            if (!editor.CanSplitHorizontally && this.HasHorizontalSplit)
                editor.HorizontalSplitPercentage = 0;
        }

        #endregion Internal Methods

    }
}
