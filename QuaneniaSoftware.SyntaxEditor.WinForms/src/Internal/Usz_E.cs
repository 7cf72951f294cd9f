using System;
using System.Collections.Generic;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {
	#region IUsz

	/// <summary>
	/// Represents the implementation of <see cref="SyntaxEditor"/>.
	/// </summary>
	internal partial class Usz {
	
		#region Methods

		/// <summary>
		/// Sets the active <see cref="EditorView"/>. 
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void E98(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view, bool e = true) {
			// The editor is taken from the view itself, so a null view cannot be resolved to any
			// editor.
			if (view == null)
				throw new ArgumentNullException("view");

			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView oldView = view.SyntaxEditor.ActiveView as EditorView;
			
			// Check if any change
			if (view == oldView)
				return;
			
			// Deactivate the previously active view
			if (oldView != null) {
				oldView.IsActive = false;
				// Focus moves between views only while the editor holds focus, so activating a
				// view never takes focus from another control.
				if (view.SyntaxEditor.ContainsFocus)
					oldView.F2i();
			}

			// Set the active view
			view.SyntaxEditor.ActiveView = view;
			view.IsActive = true;

			if (view.SyntaxEditor.ContainsFocus)
				view.l2M();

			// Raised only on an actual change, since setting the already active view returns early
			// above.
			view.SyntaxEditor.T4v(new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewChangedEventArgs(oldView, view));
		}

		/// <summary>
		/// Returns the <see cref="EditorView"/> at the specified <see cref="EditorViewPlacement"/> for a <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="placement">The <see cref="EditorViewPlacement"/>.</param>
		/// <returns>A <see cref="EditorView"/> instance.</returns>
		public EditorView T99(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement placement) {
			switch (placement) {
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Default:
					return defaultView;
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper:
					return upperView;
			}
			// Any placement other than Default or Upper yields null, which HasView treats as
			// absent.
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="SyntaxEditor"/> has a horizontal split.
		/// </summary>
		/// <value><c>true</c> if <see cref="SyntaxEditor"/> has a horizontal split; otherwise, <c>false</c>.</value>
		public bool HasHorizontalSplit {
			get {
				return HasView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement.Upper);
			}
		}

		/// <summary>
		/// Gets the last known horizontal split percentage used to render the <see cref="SyntaxEditor"/>.
		/// </summary>
		public double HorizontalSplitPercentage {
			get { return horizontalSplitPercentage; }
			// Example: 1.4 is stored as 1 and -0.2 as 0.
			private set { horizontalSplitPercentage = Math.Max(0, Math.Min(1, value)); }
		}

		/// <summary>
		/// Notifies every view of a snapshot change.
		/// </summary>
		/// <param name="e">The <see cref="EditorSnapshotChangedEventArgs"/>.</param>
		public void i9R(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e) {
			// Order is upper view first, then default, as j9n yields them.
			foreach (EditorView view in j9n())
				view.T28(e);
		}
		
		/// <summary>
		/// Updates the state of the <see cref="SyntaxEditor"/> to account for horizontal splitting.
		/// </summary>
		public void y9O(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor) {
			if (editor == null)
				throw new ArgumentNullException("E");

			// Cache the percentage
			HorizontalSplitPercentage = editor.HorizontalSplitPercentage;

			// Before the default view exists there is nothing to split, so only the percentage is
			// cached.
			if (!HasViews())
				return;

			// Check for removing split
			if (HorizontalSplitPercentage == 0) {
				CloseView(editor, EditorViewPlacement.Upper);
				editor.jFH();
			}
			else {
				// Check if splitting is allowed
				if (!editor.CanSplitHorizontally) {
					// Resetting to 0 rather than closing here lets the split be removed through
					// the zero-percentage path.
					editor.HorizontalSplitPercentage = 0;
					return;
				}

				// Check splitting via creating a new view
				if (!HasHorizontalSplit) {
					CreateView(editor, EditorViewPlacement.Upper);
					// The new upper view starts from the default view's scroll position, so both
					// panes show the same text when the split appears.
					T99(EditorViewPlacement.Upper).PXt(T99(EditorViewPlacement.Default).ScrollState);
					editor.fFx();
				}
				else
					editor.pFd();
			}

			// Update host
			EditorViewHost host = editor.IFO();
			
			if (host != null)
				host.iJn();
		}

		/// <summary>
		/// Updates the state of the <see cref="SyntaxEditor"/> when horizontal splitting is switched.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> to act upon.</param>
		/// <param name="value"><see langword="false"/> to move the upper view to the primary placement before the split is removed.</param>
		public void J9o(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, bool value) {
			if (editor == null)
				throw new ArgumentNullException("E");

			// Swapping occurs automatically when switching from horizontal splitting
			if (!value && upperView != null)
				SwapViews();
			
			// A false value first swaps the views, so the upper view survives as the primary one
			// when the split is removed.
			editor.HasHorizontalSplit = false;
		}

		/// <summary>
		/// Creates the primary view, or closes the views when the <see cref="SyntaxEditor"/> is disposed.
		/// </summary>
		public void o9Z(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor) {
			if (editor == null)
				throw new ArgumentNullException("E");

			// Avoid exceptions during disposal
			if (!HasViews()) {
				// With no views, a disposed editor gets none created; a live editor gets its
				// primary view.
				if (!editor.IsDisposed)
					CreateView(editor, EditorViewPlacement.Default); 

				return;
			}

			CloseView(editor, EditorViewPlacement.Upper);

			// The default view is closed only on disposal; otherwise the editor keeps one view
			// after the split is dropped.
			if (editor.IsDisposed && HasView(EditorViewPlacement.Default))
				CloseView(editor, EditorViewPlacement.Default); 
		}

		/// <summary>
		/// Ensures the <see cref="SyntaxEditor"/> has updated splitting support at the primary view.
		/// </summary>
		public void y9v(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor) {
			// The primary view offers splitting only while no split exists, splitting is allowed
			// and the editor is multi-line.
			if (defaultView != null)
				defaultView.CanSplitHorizontally = editor.CanSplitHorizontally && (editor.HorizontalSplitPercentage == 0) && editor.IsMultiLine;

			if (!editor.CanSplitHorizontally && HasHorizontalSplit)
				editor.HorizontalSplitPercentage = 0;
		}

		/// <summary>
		/// Gets the collection of <see cref="EditorView"/> instances that are part of the <see cref="SyntaxEditor"/>.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public IEnumerable<EditorView> j9n() {
			if (upperView != null)
				yield return upperView;

			if (defaultView != null)
				yield return defaultView;
		}
		#endregion
	}
	#endregion
}
