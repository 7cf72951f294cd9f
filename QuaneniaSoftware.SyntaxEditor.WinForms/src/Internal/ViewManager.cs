/*
 * Keeps at most two editor views for a SyntaxEditor, one in the Default (bottom) slot and one in
 * the Upper (top) slot, and opens, closes, swaps and activates them. OpenTopView turns the
 * editor's split percentage into opening the upper view, moving the splitter or closing it, while
 * EnsureProperViewOpen makes sure a default view exists and removes the upper one. OpenView and
 * CloseView each refresh the host layout and then call ResetView. The active view is stored on the
 * SyntaxEditor itself, so ActivateView switches it there and raises ActiveViewChanged. Defining
 * CODE_ANALYSIS keeps the conditional SuppressMessage attribute in the compiled assembly.
 */
#define CODE_ANALYSIS

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Manages the views in a <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor"/>.
	/// </summary>
	internal class ViewManager {
		/// <summary>
		/// Fraction kept between 0 and 1 by the property setter, so 1.5 is stored as 1 and -0.2 as
		/// 0; a value of 0 means there is no split.
		/// </summary>
		private double horizontalSplitPercentage;
		/// <summary>
		/// View in the Default slot; GetView returns it for Default, and SwapViews resets its
		/// Placement to Default.
		/// </summary>
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView bottomView;
		/// <summary>
		/// View in the Upper slot; HasHorizontalSplit is true exactly when this is not null.
		/// </summary>
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView topView;

		/// <summary>
		/// Does nothing if the slot is already filled.
		/// </summary>
		private void OpenView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement placement) {
			if (this.HasView(placement))
				return;

			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView(syntaxEditor, placement);

			// Only the first view opened becomes active here, and it is set directly rather than
			// through ActivateView, so no ActiveViewChanged event is raised and focus does not
			// move.
			if (!this.HasAnyView) {
				syntaxEditor.ActiveView = view;
				view.IsActive = true;
			}

			switch (placement) {
				case EditorViewPlacement.Default:
					this.bottomView = view;
					break;
				case EditorViewPlacement.Upper:
					this.topView = view;
					break;
			}

			var host = syntaxEditor.EditorViewHost;

			if (host != null)
				host.UpdateLayout(syntaxEditor, false);

			// Runs after the layout update so the bottom view's CanSplitHorizontally reflects the
			// views now open.
			this.ResetView(syntaxEditor);
			syntaxEditor.RaiseViewOpening(new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewEventArgs(view));
		}

		private void CloseView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, EditorViewPlacement placement) {
			if (!HasView(placement))
				return;

			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view = this.GetView(placement);

			// Closing the upper view hands activation to the bottom view through ActivateView,
			// which raises ActiveViewChanged; closing the default view just clears ActiveView.
			view.IsActive = false;
			if (view.Placement != QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default)
				this.ActivateView(this.bottomView, true);
			else
				syntaxEditor.ActiveView = null;
			view.Close();

			// The slot is cleared after Close so HasView and GetView report the view as gone
			// before layout and ResetView run.
			switch (placement) {
				case EditorViewPlacement.Default:
					this.bottomView = null;
					break;
				case EditorViewPlacement.Upper:
					this.topView = null;
					break;
			}

			var host = syntaxEditor.EditorViewHost;
			if (host != null)
				host.UpdateLayout(syntaxEditor, false);

			this.ResetView(syntaxEditor);
		}

		/// <summary>
		/// Gets whether there is at least one open view.
		/// </summary>
		/// <value>
		/// <c>true</c> if there is at least one open view; otherwise, <c>false</c>.
		/// </value>
		private bool HasAnyView {
			get { return ((this.bottomView != null) || (this.topView != null)); }
		}

		/// <summary>
		/// Swaps the top and bottom views and updates their placements.
		/// </summary>
		private void SwapViews() {
			// The Placement values are rewritten after the exchange so each view's Placement
			// matches its new slot; if only a bottom view exists, it moves to the top and the
			// bottom slot becomes empty.
			var view = this.topView;
			this.topView = this.bottomView;
			this.bottomView = view;

			if (this.topView != null)
				this.topView.Placement = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper;
			if (this.bottomView != null)
				this.bottomView.Placement = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default;
		}

		/// <summary>
		/// Determines whether there is a view with the specified placement.
		/// </summary>
		/// <param name="placement">The <see cref="EditorViewPlacement"/> of the view.</param>
		/// <returns>
		/// <c>true</c> if there is a view with the specified placement; otherwise, <c>false</c>.
		/// </returns>
		private bool HasView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement placement) {
			return (this.GetView(placement) != null);
		}

		/// <summary>
		/// The method touches no instance fields, since the active view lives on the editor.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void ActivateView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, bool senseHasFocus = true) {
			if (view == null)
				throw new ArgumentNullException("view");

			// If the current active view is not an EditorView, the cast yields null and no view is
			// deactivated.
			var oldView = (view.SyntaxEditor.ActiveView as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView);
			if (view == oldView)
				return;

			// Focus moves between views only when the editor already contains focus, so activating
			// a view never pulls focus into the editor.
			if (oldView != null) {
				oldView.IsActive = false;
				if (view.SyntaxEditor.ContainsFocus)
					oldView.UnfocusEditor();
			}

			view.SyntaxEditor.ActiveView = view;
			view.IsActive = true;

			if (view.SyntaxEditor.ContainsFocus)
				view.FocusEditor();

			view.SyntaxEditor.RaiseActiveViewChanged(new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewChangedEventArgs(oldView, view));
		}

		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView GetView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement placement) {
			// Any other placement value yields null, so HasView reports false for it.
			switch (placement) {
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default:
					return this.bottomView;
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper:
					return this.topView;
			}
			return null;
		}

		public bool HasHorizontalSplit {
			get { return HasView(EditorViewPlacement.Upper); }
		}

		public double HorizontalSplitPercentage {
			get { return this.horizontalSplitPercentage; }
			private set {
				this.horizontalSplitPercentage = Math.Max(0d, Math.Min(1d, value));
			}
		}

		public void OnActiveTransactionChanged(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e) {
			foreach (var view in this.Views)
				view.OnActiveTransactionChanged(e);
		}

		/// <summary>
		/// Copies the editor's percentage first, then acts only when a view is open. A percentage
		/// of 0 closes the upper view; a nonzero one either repositions the splitter or opens the
		/// upper view with the bottom view's scroll state, so both start at the same position.
		/// </summary>
		public void OpenTopView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("view");

			this.HorizontalSplitPercentage = syntaxEditor.HorizontalSplitPercentage;
			if (!this.HasAnyView)
				return;

			if (this.horizontalSplitPercentage == 0d) {
				this.CloseView(syntaxEditor, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);
				syntaxEditor.OnSplitViewClosed();
			}
			else if (syntaxEditor.CanSplitHorizontally) {
				if (this.HasHorizontalSplit) {
					syntaxEditor.UpdateSplitterPosition();
				}
				else {
					this.OpenView(syntaxEditor, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);
					this.GetView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper).CopyScrollState(this.GetView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default).ScrollState);
					syntaxEditor.UpdateAndRecalcViewRegions();
				}
			}
			else {
				// When splitting is not allowed, the editor's percentage is reset to 0 and the
				// method returns without the host's split layout update.
				syntaxEditor.HorizontalSplitPercentage = 0d;
				return;
			}

			var host = syntaxEditor.EditorViewHost;
			if (host != null)
				host.UpdateSplitLayout();
		}

		public void CloseTopView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor, bool keepFirst) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("view");

			// With keepFirst false, the swap moves the former top view into the Default slot and
			// the former bottom view into the Upper slot before the split flag is cleared.
			if (!keepFirst) {
				if (this.topView != null)
					this.SwapViews();
			}
			syntaxEditor.HasHorizontalSplit = false;
		}

		public void EnsureProperViewOpen(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("view");

			// With no views open, a default view is opened unless the editor is disposed.
			if (!this.HasAnyView) {
				if (!syntaxEditor.IsDisposed)
					this.OpenView(syntaxEditor, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default);
				return;
			}

			if (this.HasView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper))
				this.CloseView(syntaxEditor, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);

			// Once the editor is disposed, the default view is closed too, leaving no views.
			if (syntaxEditor.IsDisposed && this.HasView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default))
				this.CloseView(syntaxEditor, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default);
		}

		public void ResetView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) {
			if (this.bottomView != null)
				this.bottomView.CanSplitHorizontally = syntaxEditor.CanSplitHorizontally && syntaxEditor.HorizontalSplitPercentage == 0 && syntaxEditor.IsMultiLine;

			// If splitting is not allowed while an upper view is open, the editor's percentage is
			// reset to 0.
			if (!syntaxEditor.CanSplitHorizontally) {
				if (this.HasHorizontalSplit)
					syntaxEditor.HorizontalSplitPercentage = 0;
			}
		}

		/// <summary>
		/// Gets the open views, the top view first.
		/// </summary>
		public IEnumerable<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView> Views {
			// The iterator reads the fields each time it is enumerated, so it reflects the views
			// open at that moment.
			get {
				if (this.topView != null)
					yield return this.topView;
				if (this.bottomView != null)
					yield return this.bottomView;
			}
		}
	}
}
