/*
 * Draws a band behind the line that holds the selection's end position. The band spans the full
 * width of the text area and uses the draw context's current-line brush and pen. Drawing happens
 * only while IsActive is true, and UpdateIsActive recomputes that flag whenever the editor's
 * active view changes or the text area is laid out. Each change of IsActive forces a re-render, so
 * the band appears or vanishes at once. Closing unhooks both events and removes any held
 * adornment.
 */
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView>
{
	/// <summary>
	/// Null means there is nothing in the adornment layer to remove; OnClosed removes a non-null
	/// value and then clears it.
	/// </summary>
	private IAdornment currentLineAdornment;

	private void DrawCurrentLine(TextViewDrawContext context, IAdornment adornment)
	{
		if (!IsActive)
		{
			return;
		}
		IEditorView view = base.View;
		ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
		// When the line's visibility equals the enum's default value, nothing is drawn.
		if (viewLine.Visibility == default(TextViewLineVisibility))
		{
			return;
		}
		Rectangle textAreaBounds = context.TextAreaBounds;
		Rectangle textBounds = viewLine.TextBounds;
		// X and width come from the text area, and Y is the text area top plus the line top. For
		// example, a line at TextBounds.Y 32 in a text area starting at Y 4 gives a band at Y 36.
		Rectangle bounds = gez.Ddf(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
		Brush currentLineBackground = context.CurrentLineBackground;
		if (currentLineBackground != null)
		{
			// The fill comes before the border, so the outline is painted over the background.
			context.FillRectangle(bounds, currentLineBackground);
		}
		Pen currentLineBorderPen = context.CurrentLineBorderPen;
		if (currentLineBorderPen != null)
		{
			context.DrawRectangle(bounds, currentLineBorderPen);
		}
	}

	private void OnActiveViewChanged(object sender, EditorViewChangedEventArgs e)
	{
		UpdateIsActive();
	}

	private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
	{
		UpdateIsActive();
	}

	private void UpdateIsActive()
	{
		IEditorView view = base.View;
		// Both conditions must hold: with highlighting enabled but this view inactive, IsActive is
		// false.
		IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
	}

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
	public static void Attach(IEditorView view)
	{
		new CurrentLineHighlightManager(view);
	}

	protected override void OnClosed()
	{
		IEditorView view = base.View;
		view.SyntaxEditor.ActiveViewChanged -= OnActiveViewChanged;
		view.TextAreaLayout -= OnTextAreaLayout;
		if (currentLineAdornment != null)
		{
			base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, currentLineAdornment);
			currentLineAdornment = null;
		}
		base.OnClosed();
	}

	protected override void OnIsActiveChanged()
	{
		base.View.InvalidateRender();
	}
}
