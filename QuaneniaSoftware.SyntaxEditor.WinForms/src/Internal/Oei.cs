/*
 * Paints a text view's content into a canvas draw context. The view is held from construction, and
 * tjR is the entry point. tjR works out the text area rectangle from the viewport, padding and
 * zoom, then fills the whole background. Next it draws the fixed margins, then the scrollable
 * margins (or the printer margins), and then the adornment layers clipped to the text area. Last
 * it calls OnRendered. Every draw is wrapped in matching PushBounds/PushClip and PopClip/PopBounds
 * calls, so the context's stacks are back at their starting depth when each step returns.
 */
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

internal class Oei
{
	/// <summary>
	/// The view whose margins, adornment layers and geometry are read on every paint; set once by
	/// the constructor.
	/// </summary>
	private TextView view;

	public Oei(TextView view)
	{
		this.view = view;
	}

	/// <summary>
	/// Lays fixed margins inward from the edges of the context bounds and draws each one; does
	/// nothing when the view is not an IEditorView or has no margin collection.
	/// </summary>
	private void DrawFixedMargins(TextViewDrawContext context)
	{
		IEditorView editorView = view as IEditorView;
		if (editorView == null)
		{
			return;
		}
		IEditorViewMarginCollection margins = editorView.Margins;
		if (margins == null)
		{
			return;
		}
		// Running insets from each edge. A margin placed later is pushed inward by every margin
		// already placed, and side margins shrink by the top and bottom space used so far.
		int leftOffset = 0;
		int topOffset = 0;
		int rightOffset = 0;
		int bottomOffset = 0;
		Rectangle bounds = context.Bounds;
		// Walking from the last index to the first makes the last margin in the collection the
		// outermost. With left widths 20 then 30 at indexes 1 and 0, index 1 sits at X+0 and index
		// 0 at X+20.
		for (int index = margins.Count - 1; index >= 0; index--)
		{
			IEditorViewMargin editorViewMargin = margins[index];
			if (editorViewMargin.Visibility != Visibility.Visible)
			{
				continue;
			}
			IUIElement visualElement = editorViewMargin.VisualElement;
			if (visualElement == null)
			{
				continue;
			}
			// Placements that are not fixed (the scrollable ones) leave this null, so those
			// margins are skipped here.
			Rectangle? rectangle = null;
			switch (editorViewMargin.Placement)
			{
			case EditorViewMarginPlacement.FixedLeft:
				// Width and height are clamped at zero, so a margin wider or taller than the space
				// left gets an empty size rather than a negative one.
				rectangle = new Rectangle(bounds.X + leftOffset, bounds.Y + topOffset, System.Math.Max(0, visualElement.DesiredSize.Width), System.Math.Max(0, bounds.Height - topOffset - bottomOffset));
				leftOffset += visualElement.DesiredSize.Width;
				break;
			case EditorViewMarginPlacement.FixedRight:
				// Right margins grow leftward from bounds.Right. For example, Right=500 with
				// rightOffset=16 and width 20 gives X=464.
				rectangle = new Rectangle(bounds.Right - rightOffset - visualElement.DesiredSize.Width, bounds.Y + topOffset, System.Math.Max(0, visualElement.DesiredSize.Width), System.Math.Max(0, bounds.Height - topOffset - bottomOffset));
				rightOffset += visualElement.DesiredSize.Width;
				break;
			case EditorViewMarginPlacement.FixedTop:
				rectangle = new Rectangle(bounds.X + leftOffset, bounds.Y + topOffset, System.Math.Max(0, bounds.Width - leftOffset - rightOffset), System.Math.Max(0, visualElement.DesiredSize.Height));
				topOffset += visualElement.DesiredSize.Height;
				break;
			case EditorViewMarginPlacement.FixedBottom:
				rectangle = new Rectangle(bounds.X + leftOffset, bounds.Bottom - bottomOffset - visualElement.DesiredSize.Height, System.Math.Max(0, bounds.Width - leftOffset - rightOffset), System.Math.Max(0, visualElement.DesiredSize.Height));
				bottomOffset += visualElement.DesiredSize.Height;
				break;
			}
			if (rectangle.HasValue)
			{
				// The pushed bounds keep the margin's full, unclipped rectangle. The clip is the
				// part inside the region (Rectangle.Empty when nothing overlaps), so only the
				// visible part is painted.
				Rectangle value = rectangle.Value;
				value.Intersect(bounds);
				context.PushBounds(rectangle.Value);
				context.PushClip(value);
				editorViewMargin.Draw(context);
				context.PopClip();
				context.PopBounds();
			}
		}
	}

	/// <summary>
	/// Uses the same stacking rules as the fixed margins, but inside the scrollable content host
	/// rectangle. The editor view path handles the Scrollable* placements, and the printer path is
	/// taken only when the view is not an IEditorView.
	/// </summary>
	private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel)
	{
		IEditorView editorView = view as IEditorView;
		if (editorView != null)
		{
			IEditorViewMarginCollection margins = editorView.Margins;
			if (margins != null)
			{
				int leftOffset = 0;
				int topOffset = 0;
				int rightOffset = 0;
				int bottomOffset = 0;
				Rectangle scrollableContentHostBounds = view.ScrollableContentHostBounds;
				// Host bounds are divided by zoomLevel with integer division, which truncates. For
				// example, X=101 at zoom 2 gives 50. A zoomLevel of 0 would throw
				// DivideByZeroException.
				scrollableContentHostBounds = new Rectangle(context.Bounds.X + scrollableContentHostBounds.X / zoomLevel, context.Bounds.Y + scrollableContentHostBounds.Y / zoomLevel, scrollableContentHostBounds.Width / zoomLevel, scrollableContentHostBounds.Height / zoomLevel);
				for (int index = margins.Count - 1; index >= 0; index--)
				{
					IEditorViewMargin editorViewMargin = margins[index];
					if (editorViewMargin.Visibility != Visibility.Visible)
					{
						continue;
					}
					IUIElement visualElement = editorViewMargin.VisualElement;
					if (visualElement == null)
					{
						continue;
					}
					Rectangle? rectangle = null;
					switch (editorViewMargin.Placement)
					{
					case EditorViewMarginPlacement.ScrollableLeft:
						rectangle = new Rectangle(scrollableContentHostBounds.X + leftOffset, scrollableContentHostBounds.Y + topOffset, System.Math.Max(0, visualElement.DesiredSize.Width), System.Math.Max(0, scrollableContentHostBounds.Height - topOffset - bottomOffset));
						leftOffset += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableRight:
						rectangle = new Rectangle(scrollableContentHostBounds.Right - rightOffset - visualElement.DesiredSize.Width, scrollableContentHostBounds.Y + topOffset, System.Math.Max(0, visualElement.DesiredSize.Width), System.Math.Max(0, scrollableContentHostBounds.Height - topOffset - bottomOffset));
						rightOffset += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableTop:
						rectangle = new Rectangle(scrollableContentHostBounds.X + leftOffset, scrollableContentHostBounds.Y + topOffset, System.Math.Max(0, scrollableContentHostBounds.Width - leftOffset - rightOffset), System.Math.Max(0, visualElement.DesiredSize.Height));
						topOffset += visualElement.DesiredSize.Height;
						break;
					case EditorViewMarginPlacement.ScrollableBottom:
						rectangle = new Rectangle(scrollableContentHostBounds.X + leftOffset, scrollableContentHostBounds.Bottom - bottomOffset - visualElement.DesiredSize.Height, System.Math.Max(0, scrollableContentHostBounds.Width - leftOffset - rightOffset), System.Math.Max(0, visualElement.DesiredSize.Height));
						bottomOffset += visualElement.DesiredSize.Height;
						break;
					}
					if (rectangle.HasValue)
					{
						Rectangle value = rectangle.Value;
						value.Intersect(scrollableContentHostBounds);
						context.PushBounds(rectangle.Value);
						context.PushClip(value);
						editorViewMargin.Draw(context);
						context.PopClip();
						context.PopBounds();
					}
				}
			}
			// Returning here keeps an editor view out of the printer path, even when its margin
			// collection is null.
			return;
		}
		IPrinterView printerView = view as IPrinterView;
		if (printerView == null)
		{
			return;
		}
		IPrinterViewMarginCollection printerMargins = printerView.Margins;
		if (printerMargins == null)
		{
			return;
		}
		int printerLeftOffset = 0;
		int printerTopOffset = 0;
		int printerRightOffset = 0;
		int printerBottomOffset = 0;
		// The printer path reads the host rectangle from ScrollableContentHostBounds too, and
		// scales it the same way.
		Rectangle printerContentBounds = view.ScrollableContentHostBounds;
		printerContentBounds = new Rectangle(context.Bounds.X + printerContentBounds.X / zoomLevel, context.Bounds.Y + printerContentBounds.Y / zoomLevel, printerContentBounds.Width / zoomLevel, printerContentBounds.Height / zoomLevel);
		for (int index = printerMargins.Count - 1; index >= 0; index--)
		{
			IPrinterViewMargin printerViewMargin = printerMargins[index];
			// Printer margins are not checked for visibility; only a null visual element skips
			// one.
			IUIElement printerVisualElement = printerViewMargin.VisualElement;
			if (printerVisualElement == null)
			{
				continue;
			}
			Rectangle? printerRectangle = null;
			PrinterViewMarginPlacement placement = printerViewMargin.Placement;
			switch (placement)
			{
			case PrinterViewMarginPlacement.Left:
				printerRectangle = new Rectangle(printerContentBounds.X + printerLeftOffset, printerContentBounds.Y + printerTopOffset, System.Math.Max(0, printerVisualElement.DesiredSize.Width), System.Math.Max(0, printerContentBounds.Height - printerTopOffset - printerBottomOffset));
				printerLeftOffset += printerVisualElement.DesiredSize.Width;
				break;
			case PrinterViewMarginPlacement.Right:
				printerRectangle = new Rectangle(printerContentBounds.Right - printerRightOffset - printerVisualElement.DesiredSize.Width, printerContentBounds.Y + printerTopOffset, System.Math.Max(0, printerVisualElement.DesiredSize.Width), System.Math.Max(0, printerContentBounds.Height - printerTopOffset - printerBottomOffset));
				printerRightOffset += printerVisualElement.DesiredSize.Width;
				break;
			case PrinterViewMarginPlacement.Top:
				printerRectangle = new Rectangle(printerContentBounds.X + printerLeftOffset, printerContentBounds.Y + printerTopOffset, System.Math.Max(0, printerContentBounds.Width - printerLeftOffset - printerRightOffset), System.Math.Max(0, printerVisualElement.DesiredSize.Height));
				printerTopOffset += printerVisualElement.DesiredSize.Height;
				break;
			case PrinterViewMarginPlacement.Bottom:
				printerRectangle = new Rectangle(printerContentBounds.X + printerLeftOffset, printerContentBounds.Bottom - printerBottomOffset - printerVisualElement.DesiredSize.Height, System.Math.Max(0, printerContentBounds.Width - printerLeftOffset - printerRightOffset), System.Math.Max(0, printerVisualElement.DesiredSize.Height));
				printerBottomOffset += printerVisualElement.DesiredSize.Height;
				break;
			}
			if (printerRectangle.HasValue)
			{
				Rectangle printerClip = printerRectangle.Value;
				printerClip.Intersect(printerContentBounds);
				context.PushBounds(printerRectangle.Value);
				context.PushClip(printerClip);
				printerViewMargin.Draw(context);
				context.PopClip();
				context.PopBounds();
			}
		}
	}

	/// <summary>
	/// Draws every item returned by G8U on the layer object from T84, in the order returned. It
	/// relies on the caller having already pushed the text-area bounds and clip.
	/// </summary>
	private void DrawAdornmentLayers(TextViewDrawContext context)
	{
		var layers = view.T84();
		if (layers == null)
		{
			return;
		}
		foreach (var item in layers.G8U())
		{
			item.Draw(context);
		}
	}

	/// <summary>
	/// A null argument paints nothing and skips OnRendered.
	/// </summary>
	internal void tjR(CanvasDrawEventArgs e)
	{
		if (e == null)
		{
			return;
		}
		view.h8O().X4A();
		// The context must be a TextViewDrawContext; any other type makes this cast throw
		// InvalidCastException.
		TextViewDrawContext textViewDrawContext = (TextViewDrawContext)e.Context;
		Rectangle rectangle = view.TextAreaViewportBounds;
		Size size = view.TextAreaSize;
		int zoomLevel = view.ZoomLevel;
		_ = view.VisibleViewLines;
		Rectangle bounds = textViewDrawContext.Bounds;
		Padding padding = view.u8G();
		// For example, context X=10, viewport X=60, padding Left=4 and zoom 1 give a text area X
		// of 66. The size below is taken as is and is not divided by zoom.
		int textAreaX = bounds.X + (rectangle.X - padding.Left) / zoomLevel;
		bounds = textViewDrawContext.Bounds;
		padding = view.u8G();
		int textAreaY = bounds.Y + (rectangle.Y - padding.Top) / zoomLevel;
		textViewDrawContext.TextAreaBounds = new Rectangle(textAreaX, textAreaY, size.Width, size.Height);
		// Stays true for every margin and layer draw below, and is reset to false just before
		// OnRendered.
		textViewDrawContext.IsNativeRendering = true;
		// Clears the whole context area first, so margins and layers paint over the plain text
		// background.
		textViewDrawContext.FillRectangle(textViewDrawContext.Bounds, textViewDrawContext.PlainTextBackground);
		// Fixed margins are drawn before scrollable ones, and both before adornments, so later
		// draws cover earlier ones where they overlap.
		DrawFixedMargins(textViewDrawContext);
		DrawScrollableMargins(textViewDrawContext, zoomLevel);
		// Adornment layers are confined to the text area and cannot paint over the margins.
		textViewDrawContext.PushBounds(textViewDrawContext.TextAreaBounds);
		textViewDrawContext.PushClip(textViewDrawContext.TextAreaBounds);
		DrawAdornmentLayers(textViewDrawContext);
		textViewDrawContext.PopClip();
		textViewDrawContext.PopBounds();
		textViewDrawContext.IsNativeRendering = false;
		view.OnRendered();
	}
}
