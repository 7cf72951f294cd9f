#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

    /// <summary>
    /// Represents a manager for multiple views within a text view.
    /// </summary>
    internal class MultipleViewsManager {

        private double horizontalSplitPercentage;
        private EditorView primaryView;
        private EditorView secondaryView;

        /// <summary>
        /// Creates a new view.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="viewPlacement">The view placement.</param>
        private void CreateView(SyntaxEditor parentControl, EditorViewPlacement viewPlacement) {
            if (this.ViewExists(viewPlacement))
                return;

            EditorView newView = new EditorView(parentControl, viewPlacement);

            // The first view that is created becomes the active view
            if (!this.AnyViewExists) {
                // The active view is set before the view is stored in its field, so at this point
                // AnyViewExists still reflects the state before creation.
                parentControl.ActiveView = newView;
                newView.IsActive = true;
            }

            if (viewPlacement == EditorViewPlacement.Default) {
                this.primaryView = newView;
            }
            else if (viewPlacement == EditorViewPlacement.Upper) {
                this.secondaryView = newView;
            }

            EditorViewHost viewHost = parentControl.ViewHost;
            if (viewHost != null) {
                // Metrics for every view are recomputed, because adding or removing a pane changes
                // how much space each remaining pane gets.
                viewHost.UpdateMetricsForAllEditorViews(parentControl, false);
            }
            this.UpdateCanSplit(parentControl);

            parentControl.OnViewAdded(new TextViewEventArgs(newView));
        }

        /// <summary>
        /// Removes an existing view.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="viewPlacement">The view placement.</param>
        private void RemoveView(SyntaxEditor parentControl, EditorViewPlacement viewPlacement) {
            if (!this.ViewExists(viewPlacement))
                return;

            EditorView editorView = this.GetView(viewPlacement);
            editorView.IsActive = false;

            // Removing the upper view hands activation back to the primary view, which keeps an
            // active view in place; removing the primary view leaves the control with no active
            // view.
            if (editorView.Placement != EditorViewPlacement.Default) {
                // ActivateView returns early if the primary view is already active; in either case
                // the primary view is set active after the removed view was switched off.
                this.ActivateView(this.primaryView, true);
            }
            else {
                parentControl.ActiveView = null;
            }
            editorView.Close();

            if (viewPlacement == EditorViewPlacement.Default) {
                this.primaryView = null;
            }
            else if (viewPlacement == EditorViewPlacement.Upper) {
                this.secondaryView = null;
            }

            EditorViewHost viewHost = parentControl.ViewHost;
            if (viewHost != null) {
                viewHost.UpdateMetricsForAllEditorViews(parentControl, false);
            }
            this.UpdateCanSplit(parentControl);
        }

        /// <summary>
        /// Returns a value indicating if a view exists for the specified placement.
        /// </summary>
        /// <returns>A value indicating if a view exists for the specified placement.</returns>
        private bool ViewExists(EditorViewPlacement viewPlacement) {
            return this.GetView(viewPlacement) != null;
        }

        /// <summary>
        /// Gets a value indicating if a horizontal split exists.
        /// </summary>
        public bool HasHorizontalSplit {
            get {
                return this.ViewExists(EditorViewPlacement.Upper);
            }
        }

        /// <summary>
        /// Gets a value indicating whether any view exists.
        /// </summary>
        private bool AnyViewExists {
            get {
                if (this.primaryView != null)
                    return true;
                return this.secondaryView != null;
            }
        }

        /// <summary>
        /// Swaps the primary and secondary views and updates their placements.
        /// </summary>
        private void SwapViews() {
            // After swapping, each view's Placement is rewritten so that GetView and the fields
            // stay consistent; a null secondary view simply turns into a null primary view.
            EditorView newPrimaryView = this.secondaryView;
            this.secondaryView = this.primaryView;
            this.primaryView = newPrimaryView;

            if (this.secondaryView != null) {
                this.secondaryView.Placement = EditorViewPlacement.Upper;
            }
            if (this.primaryView != null) {
                this.primaryView.Placement = EditorViewPlacement.Default;
            }
        }

        /// <summary>
        /// Notifies all views that the snapshot has changed.
        /// </summary>
        /// <param name="e">The <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
        public void ChangePresentation(EditorSnapshotChangedEventArgs e) {
            foreach (EditorView textView in this.Views) {
                textView.ChangePresentation(e);
            }
        }

        /// <summary>
        /// Refreshes the views to match the split percentage of the parent control.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        public void RefreshSplit(SyntaxEditor parentControl) {
            if (parentControl == null) throw new ArgumentNullException(nameof(parentControl));
            // The parent's value is copied through the clamping setter first, so the zero test
            // below sees the clamped value rather than the raw one.
            this.HorizontalSplitPercentage = parentControl.HorizontalSplitPercentage;

            if (!this.AnyViewExists)
                return;

            // Check if the user has requested the secondary view be removed (split percentage of zero)
            if (this.horizontalSplitPercentage == 0) {
                this.RemoveView(parentControl, EditorViewPlacement.Upper);
                parentControl.OnViewsReduced();
            }

            else {
                if (!parentControl.CanSplitHorizontally) {
                    // Setting the parent's percentage back to zero is expected to return through
                    // this method and take the removal branch, so this call returns without
                    // refreshing the host.
                    parentControl.HorizontalSplitPercentage = 0;
                    return;
                }

                if (!this.HasHorizontalSplit) {

                    // Add the secondary view
                    this.CreateView(parentControl, EditorViewPlacement.Upper);

                    // Match split view's scroll state to the primary view's (before the split was done)
                    this.GetView(EditorViewPlacement.Upper).SyncScroll(this.GetView(EditorViewPlacement.Default).ScrollState);

                    // Fire the events
                    parentControl.OnViewsIncreased();
                }

                else {
                    // Existing split view
                    parentControl.OnViewSizeChanged();
                }
            }

            // Refresh the view host
            EditorViewHost viewHost = parentControl.ViewHost;
            if (viewHost != null) viewHost.RefreshHost();
        }

        /// <summary>
        /// Removes the horizontal split from the parent control.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="keepPrimaryView">Indicates if the primary view should be kept; otherwise the secondary view takes its place.</param>
        public void RemoveSplit(SyntaxEditor parentControl, bool keepPrimaryView) {
            if (parentControl == null) throw new ArgumentNullException(nameof(parentControl));

            // The swap comes before the split flag is cleared, so the pane removed afterwards is
            // the former primary one, now in the upper slot.
            if (!keepPrimaryView && (this.secondaryView != null)) {
                this.SwapViews();
            }

            parentControl.HasHorizontalSplit = false;
        }

        /// <summary>
        /// Creates or removes views to match the state of the parent control.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        public void RefreshViews(SyntaxEditor parentControl) {
            if (parentControl == null) throw new ArgumentNullException(nameof(parentControl));

            // With no views at all, only the primary view is created, and only when the control is
            // not disposed; this call never creates a split.
            if (!this.AnyViewExists) {
                if (!parentControl.IsDisposed) {
                    this.CreateView(parentControl, EditorViewPlacement.Default);
                }
                return;
            }

            // The upper view is always removed here, and the primary view is removed only once the
            // control is disposed.
            if (this.ViewExists(EditorViewPlacement.Upper)) {
                this.RemoveView(parentControl, EditorViewPlacement.Upper);
            }

            if (parentControl.IsDisposed && this.ViewExists(EditorViewPlacement.Default)) {
                this.RemoveView(parentControl, EditorViewPlacement.Default);
            }
        }

        /// <summary>
        /// Updates whether the views may be split and removes a split that is no longer allowed.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        public void UpdateCanSplit(SyntaxEditor parentControl) {
            if (this.primaryView != null) {
                // Only the primary view is offered a split, and only while no split exists and the
                // control is multi-line; a second split is never offered.
                this.primaryView.CanSplitHorizontally = parentControl.CanSplitHorizontally && (parentControl.HorizontalSplitPercentage == 0) && parentControl.IsMultiLine;
            }

            // When splitting is no longer allowed, an existing split is removed through the
            // parent's percentage rather than by removing the view directly here.
            if (!parentControl.CanSplitHorizontally && this.HasHorizontalSplit) {
                parentControl.HorizontalSplitPercentage = 0;
            }
        }

        /// <summary>
        /// Activates the specified view.
        /// </summary>
        /// <param name="view">The view to activate.</param>
        /// <param name="refreshDisplay">Indicates if the display should be refreshed.</param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void ActivateView(EditorView view, bool refreshDisplay = true) {
            if (view == null) {
                throw new ArgumentNullException(nameof(view));
            }

            // Checking for the same view makes repeated activation a no-op, so no caret change or
            // view-changed event is raised a second time.
            EditorView oldView = view.SyntaxEditor.ActiveView as EditorView;
            if (view == oldView) {
                return;
            }

            if (oldView != null) {
                oldView.IsActive = false;

                // The caret is hidden or shown only while the editor holds focus, which keeps
                // caret visibility tied to focus.
                if (view.SyntaxEditor.ContainsFocus) {
                    oldView.HideCaret();
                }
            }
            view.SyntaxEditor.ActiveView = view;
            view.IsActive = true;

            if (view.SyntaxEditor.ContainsFocus) {
                view.ShowCaret();
            }

            view.SyntaxEditor.OnViewChanged(new EditorViewChangedEventArgs(oldView, view));
        }

        /// <summary>
        /// Returns the specified view.
        /// </summary>
        /// <returns>The specified view.</returns>
        public EditorView GetView(EditorViewPlacement viewPlacement) {
            if (viewPlacement == EditorViewPlacement.Default) return this.primaryView;
            if (viewPlacement == EditorViewPlacement.Upper) return this.secondaryView;
            // Any placement other than Default or Upper has no view, so it counts as not existing.
            return null;
        }

        /// <summary>
        /// Gets all existing views.
        /// </summary>
        /// <value>All existing views.</value>
        public IEnumerable<EditorView> Views {
            get {
                // The upper view is yielded before the primary one, so callers process panes from
                // top to bottom.
                if (this.secondaryView != null) yield return this.secondaryView;
                if (this.primaryView != null) yield return this.primaryView;
            }
        }

        /// <summary>
        /// Gets or sets the split percentage.
        /// </summary>
        /// <value>The split percentage.</value>
        public double HorizontalSplitPercentage {
            get {
                return this.horizontalSplitPercentage;
            }
            private set {
                // Clamped to 0..1, so 1.7 becomes 1.0 and -0.2 becomes 0.0; a value of exactly 0
                // means there is no split.
                this.horizontalSplitPercentage = Math.Max(0.0, Math.Min(1.0, value));
            }
        }
    }
}
