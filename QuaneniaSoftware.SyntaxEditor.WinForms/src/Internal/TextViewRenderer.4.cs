/*
 * Paints a text view in one pass. It fills the whole area with the plain-text background, then
 * draws the fixed margins, then the scrollable margins (or the printer margins), and finally the
 * layers, clipped to the text area. Margins on each side are stacked inward: the margin collection
 * is walked from last to first while the used width or height per side accumulates. Because of
 * this, the sides already placed shorten the margins placed after them. Every margin, and the
 * layer group, is drawn inside a pushed bounds/clip pair that is popped right after, so the
 * context's stacks stay balanced.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

internal class TextViewRenderer
{
	private TextView view;

	/// <summary>
	/// Shared by every instance; HasNoCurrent and GetCurrent both read this field.
	/// </summary>
	internal static TextViewRenderer current;

	public TextViewRenderer(TextView view)
	{
		this.view = view;
	}

	/// <summary>
	/// Lays out and draws the margins whose placement is one of the four Fixed values, positioned
	/// against the full context bounds.
	/// </summary>
	private void DrawFixedMargins(TextViewDrawContext context)
	{
		Rectangle bounds = context.Bounds;
		// Space already taken on each side. Each new margin starts inside what earlier margins
		// used.
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		if (view is IEditorView editorView && editorView.Margins != null)
		{
			// Walks from the last margin to the first, so the last entry in the collection ends up
			// outermost on its side.
			for (int index = editorView.Margins.Count - 1; index >= 0; index--)
			{
				IEditorViewMargin editorViewMargin = editorView.Margins[index];
				if (editorViewMargin.Visibility != Visibility.Visible)
				{
					continue;
				}
				IUIElement visualElement = editorViewMargin.VisualElement;
				if (visualElement == null)
				{
					continue;
				}
				// Stays null for placements other than the four Fixed ones, so scrollable margins
				// are skipped here.
				Rectangle? rectangle = null;
				switch (editorViewMargin.Placement)
				{
				case EditorViewMarginPlacement.FixedLeft:
					// With bounds (0,0,500,300) and a top margin of height 20 already placed, a
					// left margin 40 wide gets (0,20,40,280) and left becomes 40. Math.Max keeps
					// the size at zero instead of negative when the margins overrun the bounds.
					rectangle = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
					left += visualElement.DesiredSize.Width;
					break;
				case EditorViewMarginPlacement.FixedTop:
					rectangle = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, bounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
					top += visualElement.DesiredSize.Height;
					break;
				case EditorViewMarginPlacement.FixedRight:
					rectangle = new Rectangle(bounds.Right - right - visualElement.DesiredSize.Width, bounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
					right += visualElement.DesiredSize.Width;
					break;
				case EditorViewMarginPlacement.FixedBottom:
					rectangle = new Rectangle(bounds.X + left, bounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, bounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
					bottom += visualElement.DesiredSize.Height;
					break;
				}
				if (rectangle.HasValue)
				{
					// The margin gets its full layout rectangle as bounds, while painting is
					// clipped to the part that lies inside the context bounds.
					Rectangle value = rectangle.Value;
					value.Intersect(bounds);
					context.PushBounds(rectangle.Value);
					context.PushClip(value);
					((ITextViewMargin)editorViewMargin).Draw(context);
					context.PopClip();
					context.PopBounds();
				}
			}
		}
	}

	/// <summary>
	/// Does the same stacking as the fixed margins, but relative to the scrollable content host,
	/// scaled down by the zoom level. Editor views use the Scrollable placements, and printer views
	/// use their own margin collection.
	/// </summary>
	private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel)
	{
		if (view is IEditorView editorView)
		{
			IEditorViewMarginCollection margins = editorView.Margins;
			if (margins != null)
			{
				int left = 0;
				int right = 0;
				int top = 0;
				int bottom = 0;
				Rectangle scrollableContentHostBounds = view.ScrollableContentHostBounds;
				// Converts the host bounds into context coordinates. Each value is integer-divided
				// by zoomLevel, so zoomLevel must be nonzero and odd values truncate: with zoom 2,
				// a host X of 101 becomes 50, offset by the context's X.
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
					case EditorViewMarginPlacement.ScrollableBottom:
						rectangle = new Rectangle(scrollableContentHostBounds.X + left, scrollableContentHostBounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, scrollableContentHostBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
						bottom += visualElement.DesiredSize.Height;
						break;
					case EditorViewMarginPlacement.ScrollableLeft:
						rectangle = new Rectangle(scrollableContentHostBounds.X + left, scrollableContentHostBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - top - bottom));
						left += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableRight:
						rectangle = new Rectangle(scrollableContentHostBounds.Right - right - visualElement.DesiredSize.Width, scrollableContentHostBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - top - bottom));
						right += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableTop:
						rectangle = new Rectangle(scrollableContentHostBounds.X + left, scrollableContentHostBounds.Y + top, Math.Max(0, scrollableContentHostBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
						top += visualElement.DesiredSize.Height;
						break;
					}
					if (rectangle.HasValue)
					{
						Rectangle value = rectangle.Value;
						// Clips to the scaled host rectangle, not the whole context, so these
						// margins cannot paint outside the content host.
						value.Intersect(scrollableContentHostBounds);
						context.PushBounds(rectangle.Value);
						context.PushClip(value);
						((ITextViewMargin)editorViewMargin).Draw(context);
						context.PopClip();
						context.PopBounds();
					}
				}
				return;
			}
		}
		else if (view is IPrinterView printerView)
		{
			// The printer branch has no Visibility check: every printer margin with a visual
			// element is drawn.
			IPrinterViewMarginCollection printerMargins = printerView.Margins;
			if (printerMargins != null)
			{
				int printerLeft = 0;
				int printerRight = 0;
				int printerTop = 0;
				int printerBottom = 0;
				Rectangle printerContentBounds = view.ScrollableContentHostBounds;
				printerContentBounds = new Rectangle(context.Bounds.X + printerContentBounds.X / zoomLevel, context.Bounds.Y + printerContentBounds.Y / zoomLevel, printerContentBounds.Width / zoomLevel, printerContentBounds.Height / zoomLevel);
				for (int printerIndex = printerMargins.Count - 1; printerIndex >= 0; printerIndex--)
				{
					IPrinterViewMargin printerViewMargin = printerMargins[printerIndex];
					// The VisualElement is read through ITextViewMargin, the same interface that
					// is later used to call Draw.
					IUIElement printerVisualElement = ((ITextViewMargin)printerViewMargin).VisualElement;
					if (printerVisualElement == null)
					{
						continue;
					}
					Rectangle? printerRectangle = null;
					switch (printerViewMargin.Placement)
					{
					case PrinterViewMarginPlacement.Bottom:
						printerRectangle = new Rectangle(printerContentBounds.X + printerLeft, printerContentBounds.Bottom - printerBottom - printerVisualElement.DesiredSize.Height, Math.Max(0, printerContentBounds.Width - printerLeft - printerRight), Math.Max(0, printerVisualElement.DesiredSize.Height));
						printerBottom += printerVisualElement.DesiredSize.Height;
						break;
					case PrinterViewMarginPlacement.Left:
						printerRectangle = new Rectangle(printerContentBounds.X + printerLeft, printerContentBounds.Y + printerTop, Math.Max(0, printerVisualElement.DesiredSize.Width), Math.Max(0, printerContentBounds.Height - printerTop - printerBottom));
						printerLeft += printerVisualElement.DesiredSize.Width;
						break;
					case PrinterViewMarginPlacement.Right:
						printerRectangle = new Rectangle(printerContentBounds.Right - printerRight - printerVisualElement.DesiredSize.Width, printerContentBounds.Y + printerTop, Math.Max(0, printerVisualElement.DesiredSize.Width), Math.Max(0, printerContentBounds.Height - printerTop - printerBottom));
						printerRight += printerVisualElement.DesiredSize.Width;
						break;
					case PrinterViewMarginPlacement.Top:
						printerRectangle = new Rectangle(printerContentBounds.X + printerLeft, printerContentBounds.Y + printerTop, Math.Max(0, printerContentBounds.Width - printerLeft - printerRight), Math.Max(0, printerVisualElement.DesiredSize.Height));
						printerTop += printerVisualElement.DesiredSize.Height;
						break;
					}
					if (printerRectangle.HasValue)
					{
						Rectangle printerValue = printerRectangle.Value;
						printerValue.Intersect(printerContentBounds);
						context.PushBounds(printerRectangle.Value);
						context.PushClip(printerValue);
						((ITextViewMargin)printerViewMargin).Draw(context);
						context.PopClip();
						context.PopBounds();
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws each item returned by the layer host, in enumeration order. If there is no host,
	/// nothing is drawn.
	/// </summary>
	private void DrawLayers(TextViewDrawContext context)
	{
		j3 layerHost = view.xeH();
		if (layerHost == null)
		{
			return;
		}
		foreach (sYY item in layerHost.KeZ())
		{
			item.Draw(context);
		}
	}

	/// <summary>
	/// Entry point for a canvas paint. A null argument is ignored and nothing is painted.
	/// </summary>
	internal void Draw(CanvasDrawEventArgs e)
	{
		if (e == null)
		{
			return;
		}
		view.yeu().CXV();
		// The event's context must be a TextViewDrawContext, or this cast throws
		// InvalidCastException.
		TextViewDrawContext textViewDrawContext = (TextViewDrawContext)e.Context;
		Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
		Size textAreaSize = view.TextAreaSize;
		int zoomLevel = view.ZoomLevel;
		_ = view.VisibleViewLines;
		Rectangle bounds = textViewDrawContext.Bounds;
		// The text area origin is the context origin plus the viewport offset minus the Left value
		// from MeM(), divided by the zoom. For example, bounds X 0, viewport X 60, Left 10 and
		// zoom 1 give 50.
		int textAreaX = bounds.X + (textAreaViewportBounds.X - view.MeM().Left) / zoomLevel;
		bounds = textViewDrawContext.Bounds;
		int textAreaY = bounds.Y + (textAreaViewportBounds.Y - view.MeM().Top) / zoomLevel;
		// Width and height come straight from TextAreaSize and are not divided by the zoom level,
		// unlike the origin.
		textViewDrawContext.TextAreaBounds = new Rectangle(textAreaX, textAreaY, textAreaSize.Width, textAreaSize.Height);
		// Stays true for the whole paint and is reset before OnRendered is called.
		textViewDrawContext.IsNativeRendering = true;
		// Paints the background first, so margins and layers draw over it.
		textViewDrawContext.FillRectangle(textViewDrawContext.Bounds, textViewDrawContext.PlainTextBackground);
		// Fixed margins are drawn before scrollable ones. The two use separate accumulators, so
		// the scrollable layout does not account for space taken by fixed margins.
		DrawFixedMargins(textViewDrawContext);
		DrawScrollableMargins(textViewDrawContext, zoomLevel);
		// Layers draw last, inside the text area bounds and clip, so they cannot paint over the
		// margins.
		textViewDrawContext.PushBounds(textViewDrawContext.TextAreaBounds);
		textViewDrawContext.PushClip(textViewDrawContext.TextAreaBounds);
		DrawLayers(textViewDrawContext);
		textViewDrawContext.PopClip();
		textViewDrawContext.PopBounds();
		textViewDrawContext.IsNativeRendering = false;
		// Called only after the flag is cleared and every bounds/clip push has been popped.
		view.OnRendered();
	}

	/// <summary>
	/// True when the shared static field holds no renderer.
	/// </summary>
	internal static bool HasNoCurrent()
	{
		return current == null;
	}

	internal static TextViewRenderer GetCurrent()
	{
		return current;
	}
}
