using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Manages the active view and split behavior for the owning document.
	/// </summary>
	internal class EditorViewSplitter
	{
		private double horizontalSplitPercentage;
		private EditorView primaryView;
		private EditorView secondaryView;

		/// <summary>
		/// Splits the editor window.
		/// </summary>
		/// <param name="editor">The editor to split.</param>
		/// <param name="placement">The placement of the window being split.</param>
		private void splitView(SyntaxEditor editor, EditorViewPlacement placement)
		{
			if (hasEditorView(placement))
				return;

			// Adding a view is a no-op when its placement is already filled, so each placement
			// holds at most one view.
			EditorView newView = new EditorView(editor, placement);

			// Make the new view the active view when it is the first one
			if (!hasEditorView())
			{
				// The first view created becomes active at once, so the editor always has an
				// active view while any view exists.
				editor.ActiveView = newView;
				newView.IsActive = true;
			}

			switch (placement)
			{
				case EditorViewPlacement.Default:
					this.primaryView = newView;
					break;
				case EditorViewPlacement.Upper:
					this.secondaryView = newView;
					break;
			}

			// Ensure any editor host relayouts
			EditorViewHost host = editor.GetEditorViewHost();
			if (host != null)
				host.RelayoutHost(editor, false);

			// Runs after the relayout so the primary view's split flag matches the new split
			// state.
			this.updatePrimaryViewOnHorizontalSplitStateChange(editor);

			// Fire the event
			editor.OnViewSplit(new TextViewEventArgs(newView));
		}

		/// <summary>
		/// Unsplits the editor window.
		/// </summary>
		/// <param name="editor">The editor to unsplit.</param>
		/// <param name="placement">The placement of the window being removed.</param>
		private void unsplitView(SyntaxEditor editor, EditorViewPlacement placement)
		{
			if (!hasEditorView(placement))
				return;

			// Remove the split
			EditorView view = getEditorView(placement);
			// The closing view is marked inactive before another view is activated, so no two
			// views are ever active at once.
			view.IsActive = false;

			// Get another view to be active first
			if (view.Placement == EditorViewPlacement.Default)
				editor.ActiveView = null;
			else
				this.activateEditorView(this.primaryView, true);

			view.Close();

			switch (placement)
			{
				case EditorViewPlacement.Default:
					this.primaryView = null;
					break;
				case EditorViewPlacement.Upper:
					this.secondaryView = null;
					break;
			}

			EditorViewHost host = editor.GetEditorViewHost();
			if (host != null)
				host.RelayoutHost(editor, false);

			this.updatePrimaryViewOnHorizontalSplitStateChange(editor);
		}

		/// <summary>
		/// Gets a value indicating whether any editor view exists.
		/// </summary>
		/// <value><see langword="true"/> if at least one editor view exists; otherwise, <see langword="false"/>.</value>
		private bool hasEditorView()
		{
			return ((this.primaryView != null) || (this.secondaryView != null));
		}

		/// <summary>
		/// Swaps the primary and secondary views.
		/// </summary>
		private void swapEditorViews()
		{
			// After the swap each view's Placement is reset to match its new slot, so
			// getEditorView and the stored placements stay in agreement.
			EditorView tempView = this.secondaryView;

			// Swap the primary and secondary windows
			this.secondaryView = this.primaryView;
			this.primaryView = tempView;

			// Swap the placements
			if (this.secondaryView != null)
				this.secondaryView.Placement = EditorViewPlacement.Upper;
			if (this.primaryView != null)
				this.primaryView.Placement = EditorViewPlacement.Default;
		}

		/// <summary>
		/// Returns a value indicating whether editor view is set based
		/// on the placement.
		/// </summary>
		/// <param name="placement">The placement to check.</param>
		/// <returns>
		/// <see langword="true"/> if the view for the specified placement exists;
		/// otherwise, <see langword="false"/>.
		/// </returns>
		private bool hasEditorView(EditorViewPlacement placement)
		{
			return (this.getEditorView(placement) != null);
		}

		/// <summary>
		/// Activates the specified <see cref="EditorView"/>.
		/// </summary>
		/// <param name="view">The <see cref="EditorView"/> to activate.</param>
		/// <param name="forceUpdate">Not used.</param>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void activateEditorView(EditorView view, bool forceUpdate = true)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// Activating the view that is already active does nothing and raises no change event.
			EditorView oldView = view.SyntaxEditor.ActiveView as EditorView;
			if (view == oldView)
				return;

			// Set the active view and make sure the other knows it's not active
			if (oldView != null)
			{
				oldView.IsActive = false;
				// Focus moves between views only when the editor already holds focus, so
				// activating a view never takes focus from another control.
				if (view.SyntaxEditor.ContainsFocus)
					oldView.ReleaseFocus();
			}

			view.SyntaxEditor.ActiveView = view;
			view.IsActive = true;

			if (view.SyntaxEditor.ContainsFocus)
				view.AcquireFocus();

			view.SyntaxEditor.OnActiveViewChanged(new EditorViewChangedEventArgs(oldView, view));
		}

		/// <summary>
		/// Gets the <see cref="EditorView"/> for a specified placement.
		/// </summary>
		/// <param name="placement">The placement to check.</param>
		/// <returns>The <see cref="EditorView"/> for the placement; otherwise, <see langword="null"/>.</returns>
		public EditorView getEditorView(EditorViewPlacement placement)
		{
			switch (placement)
			{
				case EditorViewPlacement.Default:
					return this.primaryView;
				case EditorViewPlacement.Upper:
					return this.secondaryView;
			}
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether the horizontal split is enabled.
		/// </summary>
		/// <value><see langword="true"/> if the horizontal split is enabled; otherwise, <see langword="false"/>.</value>
		/// <returns><see langword="true"/> if the horizontal split is enabled; otherwise, <see langword="false"/>.</returns>
		public bool HasHorizontalSplit
		{
			get
			{
				return this.hasEditorView(EditorViewPlacement.Upper);
			}
		}

		/// <summary>
		/// Gets the <see cref="IEnumerable{T}"/> of <see cref="EditorView"/> instances that
		/// are owned by the splitter.
		/// </summary>
		/// <value>The <see cref="IEnumerable{T}"/> of owned <see cref="EditorView"/> instances.</value>
		/// <returns>An <see cref="IEnumerable{T}"/> of <see cref="EditorView"/> instances.</returns>
		public IEnumerable<EditorView> views
		{
			get
			{
				// The upper view is yielded before the default view, so snapshot changes reach the
				// upper pane first.
				if (this.secondaryView != null)
					yield return this.secondaryView;
				if (this.primaryView != null)
					yield return this.primaryView;
			}
		}

		/// <summary>
		/// Gets the percentage of the horizontal split utilization.
		/// </summary>
		public double HorizontalSplitPercentage
		{
			get => this.horizontalSplitPercentage;
			// Clamped to the range 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
			private set => this.horizontalSplitPercentage = Math.Max(0d, Math.Min(1d, value));
		}

		/// <summary>
		/// Signals that the text snapshot has changed for the editor.
		/// </summary>
		/// <param name="e">A <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
		public void OnSnapshotChanged(EditorSnapshotChangedEventArgs e)
		{
			foreach (EditorView window in this.views)
				window.OnSnapshotChanged(e);
		}

		/// <summary>
		/// Updates the horizontal split percentage.
		/// </summary>
		public void UpdateHorizontalSplitPercentage(SyntaxEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));

			// The clamped value is stored even when no view exists yet, so a later split uses the
			// current ratio.
			this.HorizontalSplitPercentage = editor.HorizontalSplitPercentage;

			if (!this.hasEditorView())
				return;

			// A percentage of zero means no split; any nonzero value either creates the upper view
			// or reports a new ratio for the existing one.
			if (this.horizontalSplitPercentage != 0)
			{
				if (!editor.CanSplitHorizontally)
				{
					// Undo split
					editor.HorizontalSplitPercentage = 0;
					return;
				}

				if (this.HasHorizontalSplit)
					editor.OnHorizontalSplitPercentageChanged();
				else
				{
					// Split
					this.splitView(editor, EditorViewPlacement.Upper);
					// The new upper view starts with the default view's scroll state, so both
					// panes show the same region right after the split; this relies on the default
					// view existing, which the early return on no views guarantees.
					this.getEditorView(EditorViewPlacement.Upper).SetScrollState(this.getEditorView(EditorViewPlacement.Default).ScrollState);
					editor.OnHorizontalSplit();
				}
			}
			else
			{
				this.unsplitView(editor, EditorViewPlacement.Upper);
				editor.OnHorizontalUnsplit();
			}

			EditorViewHost host = editor.GetEditorViewHost();
			if (host != null)
				host.RefreshLayout();
		}

		/// <summary>
		/// Unsplits the window horizontally.
		/// </summary>
		public void UnsplitHorizontal(SyntaxEditor editor, bool closeView)
		{
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));

			if (!closeView && this.secondaryView != null)
			{
				// Move existing Upper window to Default
				this.swapEditorViews();
			}

			editor.HasHorizontalSplit = false;
		}

		/// <summary>
		/// Ensures the default view exists and removes the upper view, closing the default view
		/// as well once the editor is disposed.
		/// </summary>
		/// <param name="editor">The editor that owns the views.</param>
		public void UnsplitView(SyntaxEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));

			// With no views, this call creates the default view instead of removing any.
			if (!this.hasEditorView())
			{
				this.splitView(editor, EditorViewPlacement.Default);
				return;
			}

			if (this.hasEditorView(EditorViewPlacement.Upper))
				this.unsplitView(editor, EditorViewPlacement.Upper);

			// The default view is closed only once the editor is disposed; otherwise one view
			// always remains.
			if (editor.IsDisposed && this.hasEditorView(EditorViewPlacement.Default))
				this.unsplitView(editor, EditorViewPlacement.Default);
		}

		/// <summary>
		/// Synchronizes the primary view when the horizontal split state changes.
		/// </summary>
		/// <param name="editor">The editor that owns this view provider instance.</param>
		public void updatePrimaryViewOnHorizontalSplitStateChange(SyntaxEditor editor)
		{
			if (this.primaryView != null)
			{
				// The primary view may offer a split only while the editor allows splitting, is
				// multi-line and is not yet split.
				this.primaryView.CanSplitHorizontally = (
					(editor.CanSplitHorizontally) && (editor.HorizontalSplitPercentage == 0) && (
					editor.IsMultiLine));
			}

			// If splitting is no longer allowed, an existing split is removed by resetting the
			// ratio to zero.
			if (!editor.CanSplitHorizontally && this.HasHorizontalSplit)
				editor.HorizontalSplitPercentage = 0;
		}
	}
}
