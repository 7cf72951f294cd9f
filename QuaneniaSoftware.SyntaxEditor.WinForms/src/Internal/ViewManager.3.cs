#define CODE_ANALYSIS

using System;
using System.Collections.Generic; 
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a view manager for the <see cref="SyntaxEditor"/> control.
	/// This is for internal infrastructure purposes only and is not intended to be used externally.
	/// </summary>
	internal class ViewManager {
		
		/// <summary>
		/// Kept between 0.0 and 1.0 by the property setter. A value of 0 means there is no
		/// horizontal split.
		/// </summary>
		private double horizontalSplitPercentage;
		private EditorView defaultView;
		private EditorView upperView;

		private void Add(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement forPlacement) {
			// Quit if there is already a view matching the placement
			if (HasView(forPlacement))
				return;

			// Create a new view
			EditorView editorView = new EditorView(syntaxEditor, forPlacement);

			// The first view becomes the active one
			if (!HasAnyView) {
				// Only the first view created is made active. A later split view stays inactive
				// until SetActiveView is called.
				syntaxEditor.ActiveView = editorView;
				editorView.IsActive = true;
			}

			// Only the Default and Upper placements are stored. A view for any other placement is
			// created and announced but never tracked.
			switch (forPlacement) {
				case UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default:
					defaultView = editorView;
					break;
				
				case UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper:
					upperView = editorView;
					break;
			}

			// Update the editor host
			EditorViewHost editorViewHost = syntaxEditor.EditorViewHost;
			// The host may not exist yet. In that case, the child view update is skipped.
			if (editorViewHost != null)
				editorViewHost.SetChildView(syntaxEditor, false);

			RefreshCanSplitHorizontally(syntaxEditor);

			syntaxEditor.OnViewCreated(new UI.WinForms.Controls.SyntaxEditor.TextViewEventArgs(editorView));
		}

		private void Remove(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement forPlacement) {
			// Check for an existing view matching the placement
			if (!HasView(forPlacement))
				return;

			// Get the view as a member
			EditorView editorView = GetView(forPlacement);

			// Set it to be inactive
			editorView.IsActive = false;

			// Update the active view 
			if (editorView.Placement != UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default) {
				// Make the default view the active one
				this.SetActiveView(defaultView, true);
			} else {
				// This is the default view, so clear the active view
				syntaxEditor.ActiveView = null;
			}

			// Close the view
			editorView.Close();

			// Set the reference of the closed view to null
			switch (forPlacement) {
				case UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default:
					defaultView = null;
					break;
				case UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper:
					upperView = null;
					break;
			}

			// Update the editor host
			EditorViewHost editorViewHost = syntaxEditor.EditorViewHost;
			if (editorViewHost != null)
				editorViewHost.SetChildView(syntaxEditor, false);
			
			this.RefreshCanSplitHorizontally(syntaxEditor);
		}

		private bool HasAnyView {
			get {
				return (this.defaultView != null) || (this.upperView != null);
			}
		}

		private void SwapViews() {
			EditorView oldUpperView = this.upperView;
			this.upperView = this.defaultView;
			this.defaultView = oldUpperView;

			// Placement is rewritten after the swap so each view's own Placement matches the slot
			// it now sits in. The null checks cover a swap where only one slot is filled.
			if (this.upperView != null)
				this.upperView.Placement = UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper;
			if (this.defaultView != null)
				this.defaultView.Placement = UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default;
		}

		private bool HasView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement viewPlacement) {
			return GetView(viewPlacement) != null;
		}

		/// <summary>
		/// Sets a view to be the active one.
		/// </summary>
		/// <param name="editorView">A reference to the <see cref="EditorView"/> to be active.</param>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void SetActiveView(EditorView editorView, bool mustHaveFocus = true) {
			if (editorView == null)
				throw new ArgumentNullException("editorView");

			// This is null when there is no active view or when it is not an EditorView. In that
			// case nothing is deactivated, and the event gets a null old view.
			EditorView activeView = editorView.SyntaxEditor.ActiveView as EditorView;

			// Check if we're already the active view
			if (editorView == activeView)
				return;

			// Deactivate the previous view before setting ourself as active, otherwise we'll have multiple active views
			if (activeView != null) {
				// The old view must be deactivated before the new one is set, so that at most one
				// view reports IsActive at a time. Focus events are raised only while the editor
				// holds focus.
				activeView.IsActive = false;
				if (editorView.SyntaxEditor.ContainsFocus)
					activeView.RaiseLostFocus();
			}

			// Set it to active
			editorView.SyntaxEditor.ActiveView = editorView;
			editorView.IsActive = true;
			if (editorView.SyntaxEditor.ContainsFocus)
				editorView.RaiseGotFocus();

			// Raise the event
			editorView.SyntaxEditor.OnActiveViewChanged(new UI.WinForms.Controls.SyntaxEditor.EditorViewChangedEventArgs(activeView, editorView));
		}

		/// <summary>
		/// Gets a reference to the <see cref="EditorView"/> with the specified <see cref="EditorViewPlacement"/> value.
		/// </summary>
		/// <param name="viewPlacement">A <see cref="EditorViewPlacement"/> referring to the <see cref="EditorView"/> to retrieve.</param>
		/// <returns>A reference to the <see cref="EditorView"/> with the specified <see cref="EditorViewPlacement"/> value.</returns>
		public EditorView GetView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement viewPlacement) {
			switch (viewPlacement) {
				case UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default:
					return defaultView;
				case UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper:
					return upperView;
				// Any other placement has no view, so HasView returns false for it.
				default:
					return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether there is a horizontal split.
		/// </summary>
		public bool HasHorizontalSplit {
			get {
				return HasView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);
			}
		}

		/// <summary>
		/// Gets the horizontal split percentage, which is clamped to be between 0.0 and 1.0.
		/// </summary>
		public double HorizontalSplitPercentage {
			get {
				return this.horizontalSplitPercentage;
			}
			private set {
				// Clamps to the 0.0 to 1.0 range, so 1.5 is stored as 1.0 and -0.2 as 0.0.
				this.horizontalSplitPercentage = Math.Max(0.0, Math.Min(1.0, value));
			}
		}

		/// <summary>
		/// Notifies that a snapshot has changed.
		/// </summary>
		/// <param name="e">A <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		public void NotifySnapshotChanged(UI.WinForms.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e) {
			foreach (EditorView editorView in Views)
				editorView.OnSnapshotChanged(e);
		}

		/// <summary>
		/// Refreshes the horizontal split.
		/// </summary>
		/// <param name="syntaxEditor">The target <see cref="SyntaxEditor"/>.</param>
		public void RefreshHorizontalSplit(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("syntaxEditor");

			// Update the horizontal split percentage
			this.HorizontalSplitPercentage = syntaxEditor.HorizontalSplitPercentage;

			// Quit if there are no views yet
			if (!HasAnyView)
				return;

			// Check for 0%
			if (this.HorizontalSplitPercentage == 0) {
				// Remove any horizontal split if we're at 0%
				Remove(syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);
				// The upper view is removed before the editor is notified, so handlers already see
				// a single view.
				syntaxEditor.NotifyHorizontalSplitRemoved();
			} else if (!syntaxEditor.CanSplitHorizontally) {
				// Splitting is not allowed
				syntaxEditor.HorizontalSplitPercentage = 0;
				return;
			} else if (HasHorizontalSplit) {
				syntaxEditor.NotifyHorizontalSplitMoved();
			} else {
				// Make sure we have 2 views
				Add(syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);

				// Sync up horizontal scroll states
				this.GetView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper).SetScrollState(this.GetView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default).ScrollState);

				syntaxEditor.NotifyHorizontalSplitAdded();
			}

			// Update the editor host
			EditorViewHost editorViewHost = syntaxEditor.EditorViewHost;
			if (editorViewHost != null)
				editorViewHost.RefreshLayout();
		}

		/// <summary>
		/// Removes the horizontal split.
		/// </summary>
		/// <param name="syntaxEditor">The target <see cref="SyntaxEditor"/>.</param>
		/// <param name="keepDefaultView">Indicates whether the default view is kept; otherwise the upper view is kept.</param>
		public void RefreshHasHorizontalSplit(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, bool keepDefaultView) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("syntaxEditor");

			// Swapping first puts the view to keep in the Default slot, so the view in the Upper
			// slot is the one that goes away when the split is cleared. Without an upper view
			// there is nothing to swap.
			if ((keepDefaultView == false) && (upperView != null))
				this.SwapViews();

			syntaxEditor.HasHorizontalSplit = false;
		}

		/// <summary>
		/// Refreshes whether or not it's possible to split the <see cref="SyntaxEditor"/> horizontally.
		/// </summary>
		/// <param name="syntaxEditor">The target <see cref="SyntaxEditor"/>.</param>
		public void RefreshCanSplitHorizontally(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
			if (defaultView != null)
				defaultView.CanSplitHorizontally = syntaxEditor.CanSplitHorizontally && (syntaxEditor.HorizontalSplitPercentage == 0) && syntaxEditor.IsMultiLine;

			// If splitting has been turned off while a split exists, the split is closed by
			// resetting the editor's percentage to 0.
			if (!syntaxEditor.CanSplitHorizontally) {
				if (HasHorizontalSplit)
					syntaxEditor.HorizontalSplitPercentage = 0;
			}
		}

		/// <summary>
		/// Updates the views for the current state of the parent <see cref="SyntaxEditor"/>, removing them when it has been disposed.
		/// </summary>
		/// <param name="syntaxEditor">The target <see cref="SyntaxEditor"/>.</param>
		public void SyntaxEditorDisposed(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("syntaxEditor");

			// With no views yet, this only creates the default view and returns. The rest applies
			// only once views exist.
			if (!HasAnyView) {
				this.Add(syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default);
				return;
			}

			if (HasView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper))
				this.Remove(syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);

			// The upper view is always dropped, but the default view is removed only once the
			// editor is actually disposed.
			if (syntaxEditor.IsDisposed && HasView(UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default))
				this.Remove(syntaxEditor, UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default);
		}

		/// <summary>
		/// Gets an enumerable of <see cref="EditorView"/> objects.
		/// </summary>
		public IEnumerable<EditorView> Views {
			get {
				// The upper view is yielded before the default one, so snapshot changes reach the
				// views in that order.
				if (this.upperView != null)
					yield return this.upperView;
				if (this.defaultView != null)
					yield return this.defaultView;
			}
		}

	}

}
