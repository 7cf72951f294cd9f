/*
 * Paints a band across the text area behind the line that holds the selection's end position,
 * using the context's current-line brush and border pen when they are set. IsActive is true only
 * while the SyntaxEditor enables current-line highlighting and this view is active. It is
 * recomputed on active-view changes and on text-area layout, and each change invalidates the view
 * so the band appears or disappears. OnClosed unsubscribes both handlers and removes the adornment
 * if one is held.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView>
	{
		private IAdornment adornment;

		private void DrawCurrentLine(TextViewDrawContext context, IAdornment drawnAdornment)
		{
			IEditorView view = this.View;
			if (!this.IsActive)
			{
				return;
			}
			ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
			if (viewLine.Visibility == 0)
			{
				return;
			}
			Rectangle textAreaBounds = context.TextAreaBounds;
			Rectangle lineBounds = viewLine.TextBounds;
			// The band spans the full text area width at the line's vertical extent and is passed
			// through Rgz.Mnj before drawing.
			Rectangle rect = Rgz.Mnj(new Rectangle(textAreaBounds.X, textAreaBounds.Y + lineBounds.Y, textAreaBounds.Width, lineBounds.Height));
			Brush currentLineBackground = context.CurrentLineBackground;
			if (currentLineBackground != null)
			{
				context.FillRectangle(rect, currentLineBackground);
			}
			Pen currentLineBorderPen = context.CurrentLineBorderPen;
			if (currentLineBorderPen != null)
			{
				context.DrawRectangle(rect, currentLineBorderPen);
			}
		}

		private void OnActiveViewChanged(object sender, EditorViewChangedEventArgs e)
		{
			this.UpdateIsActive();
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			this.UpdateIsActive();
		}

		private void UpdateIsActive()
		{
			IEditorView activeView = this.View;
			// Highlighting disabled in the editor overrides view activity.
			bool isActive = activeView.SyntaxEditor.IsCurrentLineHighlightingEnabled ? activeView.IsActive : false;
			this.IsActive = isActive;
		}

		/// <summary>
		/// Only the construction is needed, so the new instance is not stored here.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void Attach(IEditorView view)
		{
			new CurrentLineHighlightManager(view);
		}

		protected override void OnClosed()
		{
			IEditorView view = base.View;
			view.SyntaxEditor.ActiveViewChanged -= this.OnActiveViewChanged;
			view.TextAreaLayout -= this.OnViewTextAreaLayout;
			if (this.adornment != null)
			{
				base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.adornment);
				this.adornment = null;
			}
			base.OnClosed();
		}

		/// <summary>
		/// Repaints so the band follows every IsActive change.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			base.View.InvalidateRender();
		}
	}
}
