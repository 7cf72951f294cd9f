using System;
using System.Security.Permissions;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Resources;

#pragma warning disable 1591
namespace QuaneniaSoftware.Internal {
	/// <devdoc>
	/// Provides an adornment manager that highlights the view line where the cursor is located.
	/// </devdoc>
	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView> {

		/// <summary>
		/// Single whole-line adornment for this view; cleared on close so the layer is not left
		/// holding it.
		/// </summary>
		private IAdornment currentLineHighlightAdornment;

		/// <summary>
		/// Paints the adornment.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> that manages state during rendering.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> being rendered.</param>
		private void OnPaint(TextViewDrawContext context, IAdornment adornment) {
			// The layer may still call back while the manager is inactive, so the active check is
			// made here on every paint rather than relying on removal.
			IEditorView view = this.View;
			if (!this.IsActive)
				return;

			// The caret line is the line holding the selection's end position, so with a selection
			// it follows the moving end, not the anchor.
			ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
			// Nothing to draw when that line is scrolled out of view or otherwise hidden.
			if (viewLine.Visibility == ViewLineVisibility.Invisible)
				return;

			Rectangle textAreaBounds = context.TextAreaBounds;
			Rectangle textBounds = viewLine.TextBounds;
			// Spans the full text area width but takes its vertical extent from the line, so the
			// band reaches past short text; the view line's Y is relative to the text area and is
			// shifted by its top.
			Rectangle rect = XYi.elG(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));

			// Do the fill
			Brush brush = context.CurrentLineBackground;
			// Fill and border are independent; either may be null to turn that part off.
			if (brush != null)
				context.FillRectangle(rect, brush);

			// Do the border
			Pen pen = context.CurrentLineBorderPen;
			if (pen != null)
				context.DrawRectangle(rect, pen);
		}

		/// <summary>
		/// Called after the active view of the editor changes.
		/// </summary>
		private void OnViewChanged(object sender, EditorViewChangedEventArgs e) {
			// The highlight shows only in the active view, so switching views has to recompute the
			// flag for this one.
			this.VerifyIsActive();
		}

		/// <summary>
		/// Called after the <see cref="ITextView.TextAreaLayout"/> event is fired.
		/// </summary>
		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			// Layout also runs after the editor's highlighting option changes, so the flag is
			// refreshed here as well.
			this.VerifyIsActive();
		}

		/// <summary>
		/// Sets the IsActive property to True if the view's current line highlighting is enabled and the view is the active view.
		/// </summary>
		private void VerifyIsActive() {
			IEditorView view = this.View;
			// Both conditions must hold; a split view that lost focus shows no current line.
			this.IsActive = (view.SyntaxEditor.IsCurrentLineHighlightingEnabled &&
				view.IsActive);
		}

		/// <summary>
		/// Creates a new instance of the adornment manager for the specified view.
		/// </summary>
		/// <param name="view">The editor view this manager should handle adornments for.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void Create(IEditorView view) {
			// The instance is kept alive by the event subscriptions and layer registration its
			// constructor makes, so the result is deliberately dropped.
			new CurrentLineHighlightManager(view);
		}

		/// <summary>
		/// Called when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			// Unsubscribe from events
			IEditorView view = this.View;
			// Handlers must be detached before the adornment is removed or a late event could
			// reactivate a closed manager.
			view.SyntaxEditor.ActiveViewChanged -= new EventHandler<EditorViewChangedEventArgs>(this.OnViewChanged);
			view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);

			// Check if there is an adornment to remove
			if (this.currentLineHighlightAdornment != null) {

				// Remove the adornment and set the property to null
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.currentLineHighlightAdornment);
				// Cleared so a second close does not try to remove the same adornment again.
				this.currentLineHighlightAdornment = null;
			}

			// Call the inherited handler
			base.OnClosed();
		}

		/// <summary>
		/// Called when the IsActive property is reset with a new value.
		/// </summary>
		protected override void OnIsActiveChanged() {
			// Refresh the view
			this.View.InvalidateRender();
		}
	}
}
#pragma warning restore 1591
