using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

using CultureInfo = System.Globalization.CultureInfo;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal {
	#region Usz

	/// <summary>
	/// Represents the implementation of <see cref="SyntaxEditor"/>.
	/// </summary>
	internal partial class Usz {

		#region Fields

		/// <summary>
		/// Always clamped to the range 0 to 1 by the HorizontalSplitPercentage setter; 0 means no
		/// upper view should exist.
		/// </summary>
		private double horizontalSplitPercentage;
		private EditorView defaultView;
		private EditorView upperView;

		#endregion
	
		#region Methods

		/// <summary>
		/// Creates the view at the indicated placement if it does not exist yet.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> to act upon.</param>
		/// <param name="placement">The <see cref="EditorViewPlacement"/>.</param>
		private void CreateView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, EditorViewPlacement placement) {
			// Creating is idempotent: an existing view at this placement is kept, and no host
			// update or event is raised.
			if (HasView(placement))
				return;

			// Initialize the view
			EditorView view = new EditorView(editor, placement);

			// Make it active if it is the first view
			if (!HasViews()) {
				// Only the first view becomes active here; a second view added later leaves the
				// current active view unchanged.
				editor.ActiveView = view;
				view.IsActive = true;
			}

			switch (placement) {
				case EditorViewPlacement.Default:
					defaultView = view; break;
				case EditorViewPlacement.Upper:
					upperView = view; break;
			}

			// The host is refreshed only after the field is assigned, so it sees the new view
			// through T99.
			EditorViewHost host = editor.IFO();
			
			if (host != null)
				host.NJS(editor, false);
			y9v(editor);

			// Raised last, once the view is stored and splitting support is updated, so handlers
			// see a consistent state.
			editor.O4C(new TextViewEventArgs(view));
		}

		/// <summary>
		/// Removes a view from the <see cref="SyntaxEditor"/> view collection.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> to act upon.</param>
		/// <param name="placement">The <see cref="EditorViewPlacement"/>.</param>
		private void CloseView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, EditorViewPlacement placement) {
			// Remove the view
			if (!HasView(placement))
				return;

			// Close the view

			EditorView view = T99(placement);
			// Closing a non-default view hands activation back to the default view; closing the
			// default view leaves no active view.
			view.IsActive = false;
			if (view.Placement != EditorViewPlacement.Default)
				E98(defaultView, true);
			else
				editor.ActiveView = null;

			// The field is cleared only after Close, so T99 still finds the view while it shuts
			// down.
			view.Close();
			switch (placement) {
				case EditorViewPlacement.Default:
					defaultView = null; break;
				case EditorViewPlacement.Upper:
					upperView = null; break;
			}

			EditorViewHost host = editor.IFO();
			
			if (host != null)
				host.NJS(editor, false);
			y9v(editor);
		}

		/// <summary>
		/// Gets a value indicating whether any view of the <see cref="SyntaxEditor"/> has been created.
		/// </summary>
		/// <returns><c>true</c> if at least one view exists; otherwise, <c>false</c>.</returns>
		[System.Runtime.CompilerServices.SpecialName]
		private bool HasViews() {
			return (defaultView != null) || (upperView != null);
		}

		/// <summary>
		/// Swaps the primary and the upper view and updates their placements.
		/// </summary>
		private void SwapViews() {
			// After the swap each view's Placement must match the field holding it, otherwise T99
			// and HasView would disagree with the view itself.
			EditorView view;

			view = upperView;
			upperView = defaultView;
			defaultView = view;
			if (upperView != null)
				upperView.Placement = EditorViewPlacement.Upper;
			if (defaultView != null)
				defaultView.Placement = EditorViewPlacement.Default;
		}

		/// <summary>
		/// Returns whether the indicated view placement has already been initialized for the <see cref="SyntaxEditor"/>.
		/// </summary>
		/// <param name="placement">The <see cref="EditorViewPlacement"/>.</param>
		/// <returns><c>true</c> if the view for the indicated placement has already been initialized; otherwise, <c>false</c>.</returns>
		private bool HasView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewPlacement placement) {
			return T99(placement) != null;
		}
		#endregion
	}
	#endregion
}
