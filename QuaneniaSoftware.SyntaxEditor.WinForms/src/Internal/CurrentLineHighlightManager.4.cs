using System;
namespace QuaneniaSoftware.Internal;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Represents an <see cref="AdornmentManagerBase{ViewType}"/> that manages the highlighting for the current line.
/// </summary>
internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView>
{
	private IAdornment adornment;
	
	/// <summary>
	/// Draws the current line highlight.
	/// </summary>
	private void DrawAdornment(TextViewDrawContext context, IAdornment adornment)
	{
		IEditorView view = this.View;
		if (this.IsActive)
		{
			// The highlight follows the line holding the selection end position, which is where
			// the caret sits.
			ITextViewLine viewLine = ((ITextView)view).GetViewLine(view.Selection.EndPosition);
			// Hidden lines, such as those inside collapsed regions, get no highlight.
			if (viewLine.Visibility != TextLineVisibility.Hidden)
			{
				Rectangle bounds = context.TextAreaBounds;
				Rectangle lineBounds = viewLine.TextBounds;
				// The rectangle covers the whole text area width at the line's height and is
				// snapped so a one-pixel border lands on whole pixels.
				Rectangle rect = RectangleHelper.CenterSnap(new Rectangle(bounds.X, bounds.Y + lineBounds.Y, bounds.Width, lineBounds.Height));
				Brush currentLineBackground = context.CurrentLineBackground;
				if (currentLineBackground != null)
					context.FillRectangle(rect, currentLineBackground);
				Pen currentLineBorderPen = context.CurrentLineBorderPen;
				if (currentLineBorderPen != null)
					context.DrawRectangle(rect, currentLineBorderPen);
			}
		}
	}

	
	private void OnView_ViewChanged(object sender, EditorViewChangedEventArgs e)
	{
		this.UpdateIsActive();
	}
	
	private void OnView_TextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
	{
		this.UpdateIsActive();
	}

	/// <summary>
	/// Updates the value of the <see cref="IAdornmentManager.IsActive"/> property.
	/// </summary>
	private void UpdateIsActive()
	{
		IEditorView view = this.View;
		// Only the active view of the editor shows the highlight, so split views do not each
		// highlight a line.
		this.IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
	}

	/// <summary>
	/// Creates a manager for the specified view.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
	public static void Initialize(IEditorView view)
	{
		new CurrentLineHighlightManager(view);
	}
	
	/// <summary>
	/// Called after the value of the <see cref="AdornmentManagerBase{VisualElementType}.IsClosed"/> property has changed to <c>true</c>.
	/// </summary>
	protected override void OnClosed()
	{
		IEditorView view = this.View;
		// Both handlers are detached before adornments are removed so no update runs during
		// teardown.
		view.SyntaxEditor.ActiveViewChanged -= new EventHandler<EditorViewChangedEventArgs>(this.OnView_ViewChanged);
		view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnView_TextAreaLayout);

		if (this.adornment != null)
		{
			this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.adornment);
			this.adornment = null;
		}

		base.OnClosed();
	}

	/// <summary>
	/// Called when the value of the <see cref="IAdornmentManager.IsActive"/> property has changed.
	/// </summary>
	protected override void OnIsActiveChanged()
	{
		// The highlight is painted during rendering, so a change of state needs a full redraw.
		this.View.InvalidateRender();
	}
}
