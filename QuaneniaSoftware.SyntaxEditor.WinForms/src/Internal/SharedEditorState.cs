using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents shared state for the SyntaxEditor.
	/// </summary>
	internal class SharedEditorState {
		private double horizontalSplitPercentage;
		private EditorView upperView;
		private EditorView view;

		/////////////////////////////////////////////////////////////////////////////////////////////
		#region Public Members

		/// <summary>
		/// Gets a value indicating whether there is a horizontal split.
		/// </summary>
		/// <value><see langword="true"/> if there is a horizontal split; otherwise, <see langword="false"/>.</value>
		public bool HasHorizontalSplit {
			get { return this.GetView(EditorViewPlacement.Upper) != null; }
		}

		/// <summary>
		/// Gets or sets the horizontal split percentage.
		/// </summary>
		/// <value>The horizontal split percentage.</value>
		public double HorizontalSplitPercentage {
			get { return this.horizontalSplitPercentage; }
			private set {
				// The equality check runs before clamping, so a value above 1 or below 0 is still
				// compared and clamped on every set. For example, 1.5 is stored as 1 and -0.2 as
				// 0.
				if (this.horizontalSplitPercentage == value) return;
				this.horizontalSplitPercentage = Math.Max(0, Math.Min(1, value));
			}
		}

		/// <summary>
		/// Notifies that the current snapshot has changed.
		/// </summary>
		/// <param name="e">A <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		public void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e) {
			foreach (var view in this.GetViews())
				view.NotifySnapshotChanged(e);
		}

		/// <summary>
		/// Refreshes the view splitter(s).
		/// </summary>
		/// <param name="editor">The syntax editor.</param>
		public void RefreshViewSplitter(SyntaxEditor editor) {
			if (editor == null) throw new ArgumentNullException(nameof(editor));

			// The editor's percentage is copied in first because everything below branches on the
			// clamped local value rather than the editor's.
			this.HorizontalSplitPercentage = editor.HorizontalSplitPercentage;

			// With no views at all there is nothing to split or unsplit, so the layout refresh is
			// skipped as well.
			if (!this.HasPrimaryView())
				return;

			// Handle split percentage
			if (this.HorizontalSplitPercentage == 0) {
				this.CloseSecondaryView(editor, EditorViewPlacement.Upper);
				editor.OnHorizontalSplitRemoved();
			}
			else {
				if (!editor.CanSplitHorizontally) {
					// Writing zero back to the editor rejects the requested split. This returns
					// before the layout refresh.
					editor.HorizontalSplitPercentage = 0;
					return;
				}
				else if (!this.HasHorizontalSplit) {
					this.InitializeSecondaryView(editor, EditorViewPlacement.Upper);
					// The new upper view starts at the default view's scroll position, so both
					// panes show the same place when the split opens.
					this.GetView(EditorViewPlacement.Upper).ApplyScrollState(this.GetView(EditorViewPlacement.Default).ScrollState);
					editor.OnHorizontalSplitAdded();
				}
				else
					editor.UpdateHorizontalSplitBar();
			}

			var hostControl = editor.GetHostControl();
			if (hostControl != null)
				hostControl.RefreshLayout();
		}

		/// <summary>
		/// Removes the horizontal split.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="keepDefaultView">Whether the default view is kept; otherwise the upper view replaces it.</param>
		public void RemoveHorizontalSplit(SyntaxEditor editor, bool keepDefaultView) {
			if (editor == null) throw new ArgumentNullException(nameof(editor));

			// Swapping first moves the upper view into the default slot, so the view that was on
			// top survives as the sole default view after the split is removed.
			if (!keepDefaultView && (this.upperView != null))
				this.SynchronizeReplacementPlacements();

			editor.HasHorizontalSplit = false;
		}

		/// <summary>
		/// Closes the upper view, and creates or closes the default view depending on whether the editor is disposed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		public void ResetViews(SyntaxEditor editor) {
			if (editor == null) throw new ArgumentNullException(nameof(editor));

			if (this.HasPrimaryView()) {
				// The upper view is closed before the default one, so the default view is still
				// there to take activation when the upper view goes.
				if (this.IsPlacementValid(EditorViewPlacement.Upper))
					this.CloseSecondaryView(editor, EditorViewPlacement.Upper);

				// The default view is closed only while the editor is disposing. Otherwise it
				// stays as the single remaining view.
				if (editor.IsDisposed && this.IsPlacementValid(EditorViewPlacement.Default))
					this.CloseSecondaryView(editor, EditorViewPlacement.Default);
			}
			else if (!editor.IsDisposed)
				this.InitializeSecondaryView(editor, EditorViewPlacement.Default);
		}

		/// <summary>
		/// Sets the active <see cref="EditorView"/>.
		/// </summary>
		/// <param name="editorView">The <see cref="EditorView"/> to set as the active view.</param>
		/// <param name="isFocused"><see langword="true"/> if the attached <see cref="SyntaxEditor"/> was focused.</param>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void SetActiveView(EditorView editorView, bool isFocused = true) {
			if (editorView == null)
				throw new ArgumentNullException(nameof(editorView));

			var oldActiveView = editorView.SyntaxEditor.ActiveView as EditorView;
			if (editorView == oldActiveView)
				return;

			// Deactivate any existing
			if (oldActiveView != null) {
				// IsActive is cleared even without focus, but deactivation handling only runs
				// while the editor contains focus.
				oldActiveView.IsActive = false;
				if (editorView.SyntaxEditor.ContainsFocus)
					oldActiveView.EnsureDeactivated();
			}

			// Activate this one
			editorView.SyntaxEditor.ActiveView = editorView;
			editorView.IsActive = true;
			if (editorView.SyntaxEditor.ContainsFocus)
				editorView.EnsureActivated();

			editorView.SyntaxEditor.OnActiveViewChanged(new EditorViewChangedEventArgs(oldActiveView, editorView));
		}

		/// <summary>
		/// Gets the <see cref="EditorView"/> for the specified placement.
		/// </summary>
		public EditorView GetView(EditorViewPlacement placement) {
			switch (placement) {
				case EditorViewPlacement.Default:
					return this.view;
				case EditorViewPlacement.Upper:
					return this.upperView;
				default:
					return null;
			}
		}

		/// <summary>
		/// Updates whether the views and the editor may be split horizontally.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		public void UpdateSplitCapabilities(SyntaxEditor editor) {
			if (this.view != null)
				this.view.CanSplitHorizontally = editor.CanSplitHorizontally && editor.HorizontalSplitPercentage == 0 && editor.IsMultiLine;

			// Turning off the capability while a split exists forces the percentage back to zero,
			// which closes the upper view through the editor.
			if (!editor.CanSplitHorizontally && this.HasHorizontalSplit)
				editor.HorizontalSplitPercentage = 0;
		}

		#endregion

		/////////////////////////////////////////////////////////////////////////////////////////////
		#region Helper Functions

		/// <summary>
		/// Initializes the view for the specified placement if there is none yet.
		/// </summary>
		/// <param name="editor">The primary <see cref="SyntaxEditor"/>.</param>
		/// <param name="placement">The <see cref="EditorViewPlacement"/> of the view.</param>
		private void InitializeSecondaryView(SyntaxEditor editor, EditorViewPlacement placement) {
			// Calling this for a placement that already has a view does nothing, so repeated calls
			// never create a second view.
			if (this.IsPlacementValid(placement))
				return;

			var secondaryView = new EditorView(editor, placement);

			// Set the new view as active if there is no other view
			if (!this.HasPrimaryView()) {
				editor.ActiveView = secondaryView;
				secondaryView.IsActive = true;
			}

			switch (placement) {
				case EditorViewPlacement.Default:
					this.view = secondaryView;
					break;
				case EditorViewPlacement.Upper:
					this.upperView = secondaryView;
					break;
			}

			// Ensure the host controls are updated
			var hostControl = editor.GetHostControl();
			if (hostControl != null)
				hostControl.UpdateHostControl(editor, false);

			this.UpdateSplitCapabilities(editor);

			editor.OnViewInitialized(new TextViewEventArgs(secondaryView));
		}

		private void CloseSecondaryView(SyntaxEditor editor, EditorViewPlacement placement) {
			if (!this.IsPlacementValid(placement))
				return;

			var view = this.GetView(placement);
			// The closing view is marked inactive first. The default view then takes activation,
			// or with no views left the editor has no active view.
			view.IsActive = false;

			// Activate the standard view if the closed view is not the standard one
			if (view.Placement != EditorViewPlacement.Default)
				this.SetActiveView(this.view, isFocused: true);
			else
				editor.ActiveView = null;

			view.Close();
			switch (placement) {
				case EditorViewPlacement.Default:
					this.view = null;
					break;
				case EditorViewPlacement.Upper:
					this.upperView = null;
					break;
			}

			// Ensure the host controls are updated
			var hostControl = editor.GetHostControl();
			if (hostControl != null)
				hostControl.UpdateHostControl(editor, false);

			this.UpdateSplitCapabilities(editor);
		}

		private bool HasPrimaryView() {
			return (this.view != null) || (this.upperView != null);
		}

		private bool IsPlacementValid(EditorViewPlacement placement) {
			return this.GetView(placement) != null;
		}

		/// <summary>
		/// Swaps the default and upper views and updates their placements.
		/// </summary>
		private void SynchronizeReplacementPlacements() {
			// Each view's Placement is rewritten after the swap so it matches the slot that now
			// holds it. Either slot may be null.
			var oldUpperView = this.upperView;
			this.upperView = this.view;
			this.view = oldUpperView;

			if (this.upperView != null)
				this.upperView.Placement = EditorViewPlacement.Upper;

			if (this.view != null)
				this.view.Placement = EditorViewPlacement.Default;
		}

		/// <summary>
		/// Gets an enumeration of all views.
		/// </summary>
		public IEnumerable<EditorView> GetViews() {
			// The upper view is yielded before the default view, so snapshot notifications reach
			// the upper pane first.
			if (this.upperView != null)
				yield return this.upperView;

			if (this.view != null)
				yield return this.view;
		}

		#endregion
	}
}
