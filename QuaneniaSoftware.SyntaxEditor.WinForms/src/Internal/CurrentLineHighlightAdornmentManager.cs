/*
 * Highlights the line holding the selection's end position while the editor has current-line
 * highlighting enabled and this view is active. IsActive is recomputed on active-view changes and
 * on text-area layout, and each change invalidates the render. On each draw,
 * DrawCurrentLineHighlight paints a full-width band with the context's background brush and border
 * pen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal partial class CurrentLineHighlightAdornmentManager : AdornmentManagerBase<IEditorView>
	{
		private IAdornment adornment;

		private void DrawCurrentLineHighlight(TextViewDrawContext context, IAdornment drawnAdornment)
		{
			IEditorView view = base.View;
			if (!IsActive)
			{
				return;
			}
			// The line is the one at Selection.EndPosition; a hidden line draws nothing.
			ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
			if (viewLine.Visibility == TextViewLineVisibility.Hidden)
			{
				return;
			}
			Rectangle textAreaBounds = context.TextAreaBounds;
			Rectangle textBounds = viewLine.TextBounds;
			// The band spans the full text-area width at the line's Y and height, and passes
			// through rXs.UNf before painting.
			Rectangle rectangle = rXs.UNf(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
			Brush currentLineBackground = context.CurrentLineBackground;
			// Fill and border are independent, and either may be null and is then skipped; the
			// fill is drawn first so the border sits on top.
			if (currentLineBackground != null)
			{
				context.FillRectangle(rectangle, currentLineBackground);
			}
			Pen currentLineBorderPen = context.CurrentLineBorderPen;
			if (currentLineBorderPen != null)
			{
				context.DrawRectangle(rectangle, currentLineBorderPen);
			}
		}

		private void OnSyntaxEditorActiveViewChanged(object sender, EditorViewChangedEventArgs e)
		{
			UpdateIsActive();
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsActive();
		}

		private void UpdateIsActive()
		{
			IEditorView view = base.View;
			// Both conditions must hold, so only the active view of an editor with highlighting
			// enabled shows the band.
			IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
		}

		/// <summary>
		/// Only constructs the manager; the instance is not kept here.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void Attach(IEditorView view)
		{
			new CurrentLineHighlightAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			// Unsubscribes both event handlers and removes the adornment, if one is held, before
			// the base closes.
			IEditorView view = base.View;
			view.SyntaxEditor.ActiveViewChanged -= OnSyntaxEditorActiveViewChanged;
			view.TextAreaLayout -= OnViewTextAreaLayout;
			if (adornment != null)
			{
				base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
				adornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			base.View.InvalidateRender();
		}
	}
}
