/*
 * Paints a band behind the line that holds the selection end, spanning the full text area width,
 * with an optional fill and an optional border. It is active only while current line highlighting
 * is enabled and this view is the active one. That state is re-evaluated on active view changes
 * and layouts, and any change forces a re-render. Closing unhooks both events and removes the
 * adornment.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView> {
		/// <summary>
		/// Lines still in PreRender are skipped. The band takes its height and its Y offset from
		/// the line's TextBounds, relative to the text area, before passing through zlE.XYG. Fill
		/// is drawn before border so the border stays on top.
		/// </summary>
		private void DrawCurrentLineHighlight(TextViewDrawContext context, IAdornment adornment) {
			IEditorView view = base.View;
			if (base.IsActive) {
				ITextViewLine line = ((ITextView)view).GetViewLine(view.Selection.EndPosition);
				if (line.Visibility != TextViewLineVisibility.PreRender) {
					Rectangle textAreaBounds = context.TextAreaBounds;
					Rectangle lineBounds = line.TextBounds;
					Rectangle bounds = zlE.XYG(new Rectangle(textAreaBounds.X, textAreaBounds.Y + lineBounds.Y, textAreaBounds.Width, lineBounds.Height));
					Brush background = context.CurrentLineBackground;
					if (background != null)
						context.FillRectangle(bounds, background);
					Pen borderPen = context.CurrentLineBorderPen;
					if (borderPen != null)
						context.DrawRectangle(bounds, borderPen);
				}
			}
		}
		
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void Attach(IEditorView view) {
			new CurrentLineHighlightManager(view);
		}
		
		private IAdornment adornment;

		private void OnActiveViewChanged(object sender, EditorViewChangedEventArgs e) => this.UpdateIsActive();

		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) => this.UpdateIsActive();

		private void UpdateIsActive() {
			IEditorView view = base.View;
			this.IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
		}

		/// <summary>
		/// Both event handlers are removed before the adornment, so no late event re-evaluates
		/// state for a closed manager.
		/// </summary>
		protected override void OnClosed() {
			IEditorView view = base.View;
			view.SyntaxEditor.ActiveViewChanged -= new EventHandler<EditorViewChangedEventArgs>(this.OnActiveViewChanged);
			view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);
			if (this.adornment != null) {
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.adornment);
				this.adornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged() => base.View.InvalidateRender();
	}
}
