/*
 * Paints a band behind the line that holds the selection's end position, spanning the full
 * text-area width, while current-line highlighting is enabled and the view is the active one. JPJ
 * is the draw callback; fPd recomputes IsActive and runs whenever the editor's active view changes
 * or the text area is laid out. A change of IsActive invalidates the render so the band is drawn
 * or cleared. Closing detaches both handlers and removes the held adornment if one exists.
 */
#define CODE_ANALYSIS
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	internal partial class r9O : AdornmentManagerBase<IEditorView>
	{
		private IAdornment VP8;

		private static r9O instance;

		private void JPJ(TextViewDrawContext drawContext, IAdornment adornment)
		{
			IEditorView iEditorView = View;
			if (!IsActive)
			{
				return;
			}
			// The highlighted line is the one containing the selection's end position, not its
			// start.
			ITextViewLine viewLine = ((ITextView)iEditorView).GetViewLine(iEditorView.Selection.EndPosition);
			// Lines not rendered have no usable bounds, so nothing is painted for them.
			if (viewLine.Visibility == TextViewVisibility.NotRendered)
			{
				return;
			}
			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			Rectangle textBounds = viewLine.TextBounds;
			// Horizontal extent comes from the text area, vertical extent from the line's text
			// bounds offset by the text area's top. Example: text area (30,10,500,…), line Y=48
			// H=16 gives (30,58,500,16) before W9r.ms2 is applied.
			Rectangle rectangle = W9r.ms2(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
			Brush currentLineBackground = drawContext.CurrentLineBackground;
			// Fill and border are optional and independent: either, both, or neither may be drawn
			// depending on which of brush and pen is set.
			if (currentLineBackground != null)
			{
				drawContext.FillRectangle(rectangle, currentLineBackground);
			}
			Pen currentLineBorderPen = drawContext.CurrentLineBorderPen;
			if (currentLineBorderPen != null)
			{
				drawContext.DrawRectangle(rectangle, currentLineBorderPen);
			}
		}

		private void YPj(object sender, EditorViewChangedEventArgs e)
		{
			fPd();
		}

		private void oPT(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			fPd();
		}

		private void fPd()
		{
			IEditorView view = View;
			// Both conditions are needed, so inactive views in a split editor show no highlight.
			IsActive = (view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void SPr(IEditorView view)
		{
			new r9O(view);
		}

		protected override void OnClosed()
		{
			IEditorView view = View;
			view.SyntaxEditor.ActiveViewChanged -= YPj;
			view.TextAreaLayout -= oPT;
			if (VP8 != null)
			{
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, VP8);
				VP8 = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			View.InvalidateRender();
		}

		internal static bool VHx()
		{
			return instance == null;
		}

		internal static r9O aHd()
		{
			return instance;
		}
	}
}
