namespace QuaneniaSoftware.Internal {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	using UI.WinForms.Controls.SyntaxEditor;
	using UI.WinForms.Controls.SyntaxEditor.Primitives;

	/// <summary>
	/// Manages editor views for a <see cref="SyntaxEditor"/>.
	/// </summary>
	internal class ViewManager {

		/// <summary>
		/// Fraction of the editor height given to the upper view, always kept in 0..1 by the
		/// property setter; 0 means no split.
		/// </summary>
		private double horizontalSplitPercentage;

		/// <summary>
		/// The default editor view.
		/// </summary>
		private EditorView defaultView;

		/// <summary>
		/// The upper editor view.
		/// </summary>
		private EditorView upperView;
		
		/// <summary>
		/// Gets whether a horizontal split currently exists.
		/// </summary>
		public bool HasHorizontalSplit {
			get {
				return this.HasView(EditorViewPlacement.Upper);
			}
		}

		/// <summary>
		/// Gets the horizontal split percentage.
		/// </summary>
		/// <value>The horizontal split percentage.</value>
		public double HorizontalSplitPercentage {
			get {
				return this.horizontalSplitPercentage;
			}

			private set {
				// Clamps out-of-range input, so 1.5 is stored as 1 and -0.2 as 0.
				this.horizontalSplitPercentage = Math.Max(0d, Math.Min(1d, value));
			}
		}

		/// <summary>
		/// Closes the view for the specified placement.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="placement">The <see cref="EditorViewPlacement"/> of the view to close.</param>
		private void CloseView(SyntaxEditor editor, EditorViewPlacement placement) {
			if (!this.HasView(placement))
				return;

			// Close the view
			EditorView view = this.GetViewByPlacement(placement);
			// The view is deactivated before the focus moves, so SetActiveView sees an inactive
			// prior view and never leaves two views active.
			view.IsActive = false;
			// Closing the upper view hands activity and focus back to the default view; closing
			// the default view leaves the editor with no active view.
			if (view.Placement != EditorViewPlacement.Default)
				this.SetActiveView(this.defaultView, true);
			else
				editor.ActiveView = null;
			view.Close();

			// Nullify the view
			if (placement == EditorViewPlacement.Default)
				this.defaultView = null;
			else if (placement == EditorViewPlacement.Upper)
				this.upperView = null;

			// Margin primitives and view links are refreshed only after the field is nulled, so
			// the host no longer sees the closed view.
			EditorViewHost viewHost = editor.GetViewHost();
			if (viewHost != null)
				viewHost.UpdatePrimitives(editor, false);
			this.UpdateViewLinks(editor);
		}
		
		/// <summary>
		/// Gets whether a view is created for the specified placement.
		/// </summary>
		/// <param name="placement">The <see cref="EditorViewPlacement"/> of the view to examine.</param>
		/// <returns>true if a view is created; else, false.</returns>
		private bool HasView(EditorViewPlacement placement) {
			return (this.GetViewByPlacement(placement) != null);
		}
		
		/// <summary>
		/// Creates a new view for the specified placement.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="placement">The <see cref="EditorViewPlacement"/> of the view to create.</param>
		private void CreateView(SyntaxEditor editor, EditorViewPlacement placement) {
			if (this.HasView(placement))
				return;

			// Create the view
			EditorView newView = new EditorView(editor, placement);

			// Make the view active if it is the first one
			if (!this.HasViews) {
				// Only the first view created becomes active; an upper view created later leaves
				// the current active view unchanged.
				editor.ActiveView = newView;
				newView.IsActive = true;
			}

			// The field is assigned before the host update and the created event, so handlers
			// already see the new view through GetViewByPlacement and Views.
			if (placement == EditorViewPlacement.Default)
				this.defaultView = newView;
			else if (placement == EditorViewPlacement.Upper)
				this.upperView = newView;

			// Force the host to create margin primitives for all views
			EditorViewHost viewHost = editor.GetViewHost();
			if (viewHost != null)
				viewHost.UpdatePrimitives(editor, false);
			this.UpdateViewLinks(editor);

			// Fire the create event
			editor.OnViewCreated(new TextViewEventArgs(newView));
		}

		/// <summary>
		/// Gets the <see cref="EditorView"/> for the specified placement.
		/// </summary>
		/// <param name="placement">The <see cref="EditorViewPlacement"/> of the view to return.</param>
		/// <returns>The <see cref="EditorView"/> for the specified placement.</returns>
		public EditorView GetViewByPlacement(EditorViewPlacement placement) {
			switch (placement) {
				case EditorViewPlacement.Default:
					return this.defaultView;
				case EditorViewPlacement.Upper:
					return this.upperView;
			}
			// Any other placement has no view, and HasView reports false for it.
			return null;
		}

		/// <summary>
		/// Gets whether any view is created.
		/// </summary>
		/// <value>true if any view is created; otherwise, false.</value>
		private bool HasViews {
			get {
				return ((this.defaultView != null) || (this.upperView != null));
			}
		}

		/// <summary>
		/// Gets an enumeration of view objects.
		/// </summary>
		/// <value>An enumeration of view objects.</value>
		public IEnumerable<EditorView> Views {
			get {
				// Yields the upper view first, then the default view; missing views are skipped,
				// so the sequence is empty when no view exists.
				if (this.upperView != null)
					yield return this.upperView;

				if (this.defaultView != null)
					yield return this.defaultView;
			}
		}

		/// <summary>
		/// Notifies the manager when a change is made to the <see cref="EditorSnapshot"/>.
		/// </summary>
		/// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		public void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e) {
			foreach (EditorView view in this.Views)
				view.NotifySnapshotChanged(e);
		}

		/// <summary>
		/// Resets the views using the specified <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		public void Reset(SyntaxEditor editor) {
			if (editor == null) 
				throw new ArgumentNullException("editor");

			// With views present, a live editor keeps only its default view; a disposed editor
			// loses both. With no views, a live editor gets a default view and a disposed one gets
			// nothing.
			if (this.HasViews) {
				// Close the upper view, and the default view too when the editor is disposed
				if (this.HasView(EditorViewPlacement.Upper))
					this.CloseView(editor, EditorViewPlacement.Upper);
				if ((editor.IsDisposed) && (this.HasView(EditorViewPlacement.Default)))
					this.CloseView(editor, EditorViewPlacement.Default);
			}
			else if (!editor.IsDisposed) {
				this.CreateView(editor, EditorViewPlacement.Default);
			}
		}

		/// <summary>
		/// Sets the active <see cref="EditorView"/>.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/> to make active.</param>
		/// <param name="focusDefaultView">Whether to focus the view.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="view"/> is <see langword="null"/>.
		/// </exception>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void SetActiveView(EditorView view, bool focusDefaultView = true) {
			if (view == null)
				throw new ArgumentNullException("view");
			
			// The prior view is read from the editor, so activity is tracked there rather than in
			// this manager.
			EditorView priorActiveView = view.SyntaxEditor.ActiveView as EditorView;

			if (view == priorActiveView)
				return;

			if (priorActiveView != null) {
				priorActiveView.IsActive = false;

				// Focus is first moved to the host and only later to the new view, and only when
				// the editor already holds focus, so activation never takes focus from another
				// control.
				if (view.SyntaxEditor.ContainsFocus)
					priorActiveView.FocusParentViewHost();
			}

			view.SyntaxEditor.ActiveView = view;
			view.IsActive = true;

			if (view.SyntaxEditor.ContainsFocus)
				view.Focus();

			// The event fires last, after activity and focus are settled; the prior view can be
			// null.
			view.SyntaxEditor.OnActiveViewChanged(new EditorViewChangedEventArgs(priorActiveView, view));
		}
			
		/// <summary>
		/// Sets up the splits using the specified <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> to ensure splitting behavior for.</param>
		public void SetupSplit(SyntaxEditor editor) {
			if (editor == null) 
				throw new ArgumentNullException("editor");
			this.HorizontalSplitPercentage = editor.HorizontalSplitPercentage;

			if (!this.HasViews)
				return;

			// With no views, the percentage is still stored but nothing is split or unsplit.
			if (this.horizontalSplitPercentage == 0) {
				// Remove the split
				this.CloseView(editor, EditorViewPlacement.Upper);
				editor.NotifyHorizontalSplitRemoved();
			}
			else if (editor.CanSplitHorizontally) {
				if (!this.HasHorizontalSplit) {
					// Create the upper view, scrolled like the default view
					this.CreateView(editor, EditorViewPlacement.Upper);
					// Depends on the default view existing, which HasViews ensures here because
					// the default view is created first.
					this.GetViewByPlacement(EditorViewPlacement.Upper).CopyScrollState(this.GetViewByPlacement(EditorViewPlacement.Default).ScrollState);
					editor.NotifyHorizontalSplitCreated();
				}
				else {
					editor.NotifyHorizontalSplitChanged();
				}
			}
			else {
				// Writes 0 back to the editor when it cannot split; the early return skips the
				// layout pass here.
				editor.HorizontalSplitPercentage = 0;
				return;
			}

			// Update the layout of the view host
			EditorViewHost viewHost = editor.GetViewHost();
			if (viewHost != null)
				viewHost.RecalculateLayout();
		}

		/// <summary>
		/// Unsplit the views.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="discardUpperView">true to discard the upper view; false to retain the upper view.</param>
		public void UnsplitHorizontal(SyntaxEditor editor, bool discardUpperView) {
			if (editor == null) 
				throw new ArgumentNullException("editor");
			
			// Keeping the upper view swaps it into the default slot, so the old default view is
			// the one removed when the split is cleared.
			if (!discardUpperView && this.upperView != null)
				this.SwapViews();

			editor.HasHorizontalSplit = false;
		}

		/// <summary>
		/// Updates the available view actions for the specified editor.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		public void UpdateViewLinks(SyntaxEditor editor) {
			if (this.defaultView != null)
				this.defaultView.CanSplitHorizontally = editor.CanSplitHorizontally && (editor.HorizontalSplitPercentage == 0) && editor.IsMultiLine;

			// An existing split is removed once splitting becomes disallowed.
			if (!editor.CanSplitHorizontally && this.HasHorizontalSplit)
				editor.HorizontalSplitPercentage = 0;
		}

		/// <summary>
		/// Swaps the default and upper views, updating their placements.
		/// </summary>
		private void SwapViews() {
			EditorView view = this.upperView;
			this.upperView = this.defaultView;
			this.defaultView = view;

			// Placements are rewritten after the swap so each view's Placement matches the field
			// holding it; a null side is skipped.
			if (this.upperView != null)
				this.upperView.Placement = EditorViewPlacement.Upper;
			if (this.defaultView != null)
				this.defaultView.Placement = EditorViewPlacement.Default;
		}
	}

}
