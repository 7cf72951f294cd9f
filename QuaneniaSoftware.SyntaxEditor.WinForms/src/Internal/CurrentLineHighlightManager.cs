namespace QuaneniaSoftware.Internal {
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Manages the current line highlighting adornment for a view.
	/// </summary>
	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView> {

		private IAdornment currentLineHighlightAdornment;

		/// <summary>
		/// Draws the highlight of the line that contains the caret.
		/// </summary>
		/// <param name="graphicsContext">The <see cref="TextViewDrawContext"/> to use.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> being drawn.</param>
		private void DrawCurrentLineHighlight(TextViewDrawContext graphicsContext, IAdornment adornment) {
			// The caret line is taken from the selection's end position, so with a multi-line
			// selection the highlight follows the end the caret sits on.
			var view = this.View;
			if (this.IsActive) {
				var line = view.GetViewLine(view.Selection.EndPosition);
				// Lines that are collapsed away get no highlight, since their bounds do not
				// describe a visible row.
				if (line.Visibility != TextViewLineVisibility.Gone) {
					var textAreaBounds = graphicsContext.TextAreaBounds;
					var textBounds = line.TextBounds;
					// The rectangle spans the full text area width but takes its vertical extent
					// from the line, offset into the text area's coordinates.
					var rectangle = DrawingHelper.CalculatePixelAlignedRectangle(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
					
					// Draw background
					var backgroundBrush = graphicsContext.CurrentLineBackground;
					// Background and border are each optional; a null brush or pen skips only that
					// part, so either can be drawn without the other.
					if (backgroundBrush != null)
						graphicsContext.FillRectangle(rectangle, backgroundBrush);
					// Draw border
					var borderPen = graphicsContext.CurrentLineBorderPen;
					if (borderPen != null)
						graphicsContext.DrawRectangle(rectangle, borderPen);
				}
			}
		}

		/// <summary>
		/// Called when the active view changes.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">An <see cref="EditorViewChangedEventArgs"/> that contains the event data.</param>
		private void syntaxEditor_ActiveViewChanged(object? sender, EditorViewChangedEventArgs e) {
			// Switching the active view changes whether this view should highlight, so the active
			// state is recomputed.
			this.OnIsActiveChangedInternal();
		}

		/// <summary>
		/// Called when a view's text area layout has changed.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">A <see cref="TextViewTextAreaLayoutEventArgs"/> that contains the event data.</param>
		private void view_TextAreaLayout(object? sender, TextViewTextAreaLayoutEventArgs e) {
			this.OnIsActiveChangedInternal();
		}

		/// <summary>
		/// Updates the value of the <see cref="AdornmentManagerBase{StoredViewType}.IsActive"/> property.
		/// </summary>
		private void OnIsActiveChangedInternal() {
			var view = this.View;
			// Highlighting shows only when the editor enables it and this view is the active one;
			// both are rechecked on every layout pass.
			this.IsActive = (view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive);
		}

		/// <summary>
		/// Initializes a manager for the specified view.
		/// </summary>
		/// <param name="view">The view to manage.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void InitializeForView(IEditorView view) {
			// The instance is not kept here; its lifetime is tied to the view it attaches to.
			new CurrentLineHighlightManager(view);
		}

		/// <inheritdoc/>
		protected override void OnClosed() {
			var view = this.View!;
			// Handlers are detached before the adornment is removed so no further layout or view
			// change can reactivate a closing manager.
			view.SyntaxEditor.ActiveViewChanged -= this.syntaxEditor_ActiveViewChanged;
			view.TextAreaLayout -= this.view_TextAreaLayout;
			if (this.currentLineHighlightAdornment != null) {
				this.AdornmentLayer!.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.currentLineHighlightAdornment);
				this.currentLineHighlightAdornment = null;
			}
			base.OnClosed();
		}

		/// <inheritdoc/>
		protected override void OnIsActiveChanged() {
			// A change in the active state only needs a repaint; the adornment itself stays in the
			// layer.
			this.View!.InvalidateRender();
		}

	}
	
}
