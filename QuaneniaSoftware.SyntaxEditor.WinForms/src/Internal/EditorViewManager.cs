namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using Controls = QuaneniaSoftware.UI.WinForms.Controls;
    using Primitives = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
    
    /// <summary>
    /// Manages a set of editor "views," where each view is a division of available space within a parent container.
    /// </summary>
    internal class EditorViewManager
    {
        private double horizontalSplitPercentage = 0;
        private Primitives.EditorView primaryEditorView;
        private Primitives.EditorView splitEditorView;

        /// <summary>
        /// Adds and activates a view in a specified placement location.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="Controls.SyntaxEditor.SyntaxEditor"/> that owns the <see cref="EditorViewManager"/>.</param>
        /// <param name="placement">An <see cref="Controls.SyntaxEditor.EditorViewPlacement"/> value indicating where the activated view should be placed.</param>
        private void ActivateView(Controls.SyntaxEditor.SyntaxEditor syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement placement) {
            if (GetViewExists(placement))
                return;

            // The new view becomes the active one only when it is the first view; adding the upper
            // split beside an existing primary view leaves the current active view unchanged.
            Primitives.EditorView view = new Primitives.EditorView(syntaxEditor, placement);
            if (!HasAnyView) {
                syntaxEditor.ActiveView = view;
                view.IsActive = true;
            }

            if (placement == Controls.SyntaxEditor.EditorViewPlacement.Default) primaryEditorView = view;
            else if (placement == Controls.SyntaxEditor.EditorViewPlacement.Upper) splitEditorView = view;

            // Any open host attached to the editor is closed whenever the set of views changes.
            Primitives.EditorViewHost host = syntaxEditor.GetEditorViewHost();
            if (host != null)
                host.Close(syntaxEditor, false);

            UpdateViewSettings(syntaxEditor);
            syntaxEditor.OnViewActivated(new Controls.SyntaxEditor.TextViewEventArgs(view));
        }

        private void DeactivateView(Controls.SyntaxEditor.SyntaxEditor syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement placement) {
            if (!GetViewExists(placement))
                return;

            // Dispose the view
            Primitives.EditorView view = GetView(placement);
            view.IsActive = false;
            // Focus moves back to the primary view before the upper view is closed, so the editor
            // never keeps an ActiveView pointing at a closed view. If the primary view itself is
            // removed, ActiveView is cleared instead.
            if (view.Placement != Controls.SyntaxEditor.EditorViewPlacement.Default)
                FocusView(primaryEditorView, true);
            else
                syntaxEditor.ActiveView = null;
            view.Close();

            // Release the correct view
            if (placement == Controls.SyntaxEditor.EditorViewPlacement.Default) primaryEditorView = null;
            else if (placement == Controls.SyntaxEditor.EditorViewPlacement.Upper) splitEditorView = null;

            // Close the host if it exists
            Primitives.EditorViewHost host = syntaxEditor.GetEditorViewHost();
            if (host != null)
                host.Close(syntaxEditor, false);

            UpdateViewSettings(syntaxEditor);
        }

        /// <summary>
        /// Gets a value specifying if any view is created.
        /// </summary>
        private bool HasAnyView {
            get {
                return ((primaryEditorView != null) || (splitEditorView != null));
            }
        }

        /// <summary>
        /// Swaps both the fields and each view's Placement, so that GetView and view.Placement keep
        /// agreeing. Either field may be null.
        /// </summary>
        private void SwapViews() {
            Primitives.EditorView skView = splitEditorView;
            splitEditorView = primaryEditorView;
            primaryEditorView = skView;
            if (splitEditorView != null)
                splitEditorView.Placement = Controls.SyntaxEditor.EditorViewPlacement.Upper;
            if (primaryEditorView != null)
                primaryEditorView.Placement = Controls.SyntaxEditor.EditorViewPlacement.Default;
        }

        /// <summary>
        /// Gets a value specifying if a horizontal split view is created.
        /// </summary>
        public bool HasHorizontalSplit {
            get {
                return GetViewExists(Controls.SyntaxEditor.EditorViewPlacement.Upper);
            }
        }

        /// <summary>
        /// Gets the horizontal split percentage.
        /// </summary>
        /// <remarks>This value ranges from 0.0 to 1.0.</remarks>
        public double HorizontalSplitPercentage {
            get {
                return horizontalSplitPercentage;
            }
            private set {
                // Out-of-range values are clamped rather than rejected, e.g. 1.4 becomes 1 and
                // -0.2 becomes 0.
                horizontalSplitPercentage = Math.Max(0, Math.Min(1, value));
            }
        }

        /// <summary>
        /// Occurs after the document attached to the editor has been updated.
        /// </summary>
        /// <param name="snapshotEventArgs">An <see cref="Controls.SyntaxEditor.EditorSnapshotChangedEventArgs"/> containing event data.</param>
        public void NotifyDocumentUpdated(Controls.SyntaxEditor.EditorSnapshotChangedEventArgs snapshotEventArgs) {
            foreach (Primitives.EditorView view in EnumerateAllViews())
                view.NotifyDocumentUpdated(snapshotEventArgs);
        }

        /// <summary>
        /// Updates view settings from the specified editor.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="Controls.SyntaxEditor.SyntaxEditor"/> to read settings from.</param>
        public void UpdateViewSettings(Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
            // Update view settings from the SyntaxEditor
            if (primaryEditorView != null)
                primaryEditorView.CanSplitHorizontally = syntaxEditor.CanSplitHorizontally && (syntaxEditor.HorizontalSplitPercentage == 0) && syntaxEditor.IsMultiLine;

            // Turning off CanSplitHorizontally while a split is open forces the percentage to
            // zero, which removes the upper view.
            if ((!syntaxEditor.CanSplitHorizontally) && (HasHorizontalSplit))
                syntaxEditor.HorizontalSplitPercentage = 0;
        }

        /// <summary>
        /// Removes the horizontal split.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="Controls.SyntaxEditor.SyntaxEditor"/> related to this call.</param>
        /// <param name="keepPrimaryView">Whether the primary view is kept; otherwise the upper view takes its place.</param>
        public void RemoveHorizontalSplit(Controls.SyntaxEditor.SyntaxEditor syntaxEditor, bool keepPrimaryView) {
            if (syntaxEditor == null) throw new ArgumentNullException(nameof(syntaxEditor));

            // When the primary view is not kept, the two views first trade places, so the upper
            // view becomes Default and the old primary is the one removed when the split closes.
            if ((!keepPrimaryView) && (splitEditorView != null))
                SwapViews();

            syntaxEditor.HasHorizontalSplit = false;
        }

        /// <summary>
        /// Gets the view at the specified placement location.
        /// </summary>
        /// <param name="placement">The placement location to retrieve the view from.</param>
        /// <returns>An <see cref="Primitives.EditorView">EditorView</see>, or <see langword="null"/> if the view doesn't exist.</returns>
        public Primitives.EditorView GetView(Controls.SyntaxEditor.EditorViewPlacement placement) {
            switch (placement) {
                case Controls.SyntaxEditor.EditorViewPlacement.Default:
                    return primaryEditorView;

                case Controls.SyntaxEditor.EditorViewPlacement.Upper:
                    return splitEditorView;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Determines whether a view exists at the specified placement location.
        /// </summary>
        /// <param name="placement">The placement location to check.</param>
        /// <returns>
        /// <see langword="true"/> if the view exists; otherwise, <see langword="false"/>.
        /// </returns>
        private bool GetViewExists(Controls.SyntaxEditor.EditorViewPlacement placement) {
            return (this.GetView(placement) != null);
        }

        /// <summary>
        /// Indicates that the document view layout has changed.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="Controls.SyntaxEditor.SyntaxEditor"/> related to this event.</param>
        public void OnDocumentViewLayoutChanged(Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
            if (syntaxEditor == null) throw new ArgumentNullException(nameof(syntaxEditor));

            // The percentage is copied before the HasAnyView check, so it stays in step with the
            // editor even while no view exists.
            HorizontalSplitPercentage = syntaxEditor.HorizontalSplitPercentage;
            if (!HasAnyView)
                return;

            // Zero means no split. Deactivating the upper view returns without effect if none
            // exists, yet OnHorizontalSplitRemoved is still raised on every zero update.
            if (horizontalSplitPercentage == 0) {
                // Deactivate all extra views
                DeactivateView(syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement.Upper);
                syntaxEditor.OnHorizontalSplitRemoved();
            }
            else {
                // A nonzero percentage on an editor that forbids splitting is reset to zero and
                // nothing else is done here. The host layout update below is skipped on this path.
                if (!syntaxEditor.CanSplitHorizontally) {
                    syntaxEditor.HorizontalSplitPercentage = 0;
                    return;
                }

                // An existing split only needs its bar refreshed. A missing one is created and
                // announced.
                if (HasHorizontalSplit)
                    syntaxEditor.UpdateSplitBarData();
                else {
                    // Activate the upper view
                    ActivateView(syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement.Upper);
                    // The new upper view starts at the primary view's scroll position, so the
                    // split opens on the same text. This assumes a Default view exists, which the
                    // HasAnyView check above ensures only when the existing view is the primary
                    // one.
                    GetView(Controls.SyntaxEditor.EditorViewPlacement.Upper).UpdateScrollState(GetView(Controls.SyntaxEditor.EditorViewPlacement.Default).ScrollState);
                    syntaxEditor.OnHorizontalSplitCreated();
                }
            }

            Primitives.EditorViewHost host = syntaxEditor.GetEditorViewHost();
            if (host != null)
                host.UpdateViewLayout();
        }
        
        /// <summary>
        /// Creates the primary view for a live editor, or removes the views of a disposed one.
        /// </summary>
        /// <param name="syntaxEditor">The <see cref="Controls.SyntaxEditor.SyntaxEditor">SyntaxEditor</see> whose views are reset.</param>
        public void ResetViews(Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
            if (syntaxEditor == null) throw new ArgumentNullException(nameof(syntaxEditor));

            // With no views, a live editor gets its primary view and a disposed one gets nothing.
            // Otherwise the upper view is always removed, and the primary view is removed only if
            // the editor is disposed.
            if (!HasAnyView) {
                if (!syntaxEditor.IsDisposed)
                    this.ActivateView(syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement.Default);
                return;
            }

            // Deactivate all extra views
            if (GetViewExists(Controls.SyntaxEditor.EditorViewPlacement.Upper))
                this.DeactivateView(syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement.Upper);

            if (syntaxEditor.IsDisposed && GetViewExists(Controls.SyntaxEditor.EditorViewPlacement.Default))
                this.DeactivateView(syntaxEditor, Controls.SyntaxEditor.EditorViewPlacement.Default);
        }

        /// <summary>
        /// Returns an enumerable that can iterate through all <see cref="Primitives.EditorView">EditorView</see> instances.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}">IEnumerable</see> that can be used to iterate through all <see cref="Primitives.EditorView">EditorView</see> instances.</returns>
        public IEnumerable<Primitives.EditorView> EnumerateAllViews() {
            // The upper view comes before the primary view, so document updates reach it first.
            if (splitEditorView != null)
                yield return splitEditorView;
            if (primaryEditorView != null)
                yield return primaryEditorView;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void FocusView(Primitives.EditorView view, bool focusView = true) {
            if (view == null)
                throw new ArgumentNullException(nameof(view));

            // ActiveView is cast with as, so an active view of another type counts as none and is
            // not deactivated.
            var oldView = view.SyntaxEditor.ActiveView as Primitives.EditorView;
            // Refocusing the view that is already active does nothing and raises no event.
            if (view == oldView)
                return;

            if (oldView != null) {
                oldView.IsActive = false;
                // Lost-focus and Focus calls are made only while the editor holds keyboard focus.
                // Otherwise only the active flags change, so focus is not taken from another
                // control.
                if (view.SyntaxEditor.ContainsFocus)
                    oldView.NotifyLostFocus();
            }

            view.SyntaxEditor.ActiveView = view;
            view.IsActive = true;
            if (view.SyntaxEditor.ContainsFocus)
                view.Focus();

            view.SyntaxEditor.OnActiveViewChanged(new Controls.SyntaxEditor.EditorViewChangedEventArgs(oldView, view));
        }

    }
}
