/*
 * Paints a text view onto a drawing context. ADG fills the background, then lays out and draws the
 * fixed margins around the whole bounds. Next it draws the scrollable or printer margins around
 * the scaled scrollable content host, and finally the text-area layers inside a pushed bounds and
 * clip. Each margin pass walks its collection from the last index to the first and keeps a running
 * offset per side, so each margin stacks inward from the edges already taken. Every draw call is
 * bracketed by PushBounds/PushClip and the matching PopClip/PopBounds, so the context's stacks
 * return to their prior state.
 */
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// The only state is the view passed to the constructor, and ADG is the one non-private entry
/// point.
/// </summary>
internal class e2Q
{
	/// <summary>
	/// The view whose margins, layers and geometry are read on each render; it is assigned only in
	/// the constructor.
	/// </summary>
	private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.TextView textView;

	public e2Q(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.TextView textView)
	{
		this.textView = textView;
	}

	/// <summary>
	///     Draws the fixed margins of an editor view.
	/// </summary>
	/// <param name="context">The associated drawing context.</param>
	private void DrawFixedMargins(TextViewDrawContext context)
	{
		// These hold the thickness already used on each side. Each placed margin adds its size, so
		// the next margin on that side sits further inward and margins on the other axis shrink to
		// fit between them.
		var top = 0;
		var right = 0;
		var bottom = 0;
		var left = 0;
		Rectangle bounds = context.Bounds;

		// Draw the visible margins
		if (textView is IEditorView editorView)
		{
			IEditorViewMarginCollection margins = editorView.Margins;

			if (margins != null)
			{
				// Walking from the last index down lets higher-index margins claim the outer edge
				// first. For example, FixedLeft margins at index 2 (width 20) and index 1 (width
				// 30) land at X+0 and X+20.
				for (var i = margins.Count - 1; i >= 0; i--)
				{
					IEditorViewMargin iEditorViewMargin = margins[i];
					if (iEditorViewMargin.Visibility != Visibility.Visible) continue;
					IUIElement visualElement = iEditorViewMargin.VisualElement;
					if (visualElement == null) continue;
					Rectangle? drawRegion = null;
					switch (iEditorViewMargin.Placement)
					{
						case EditorViewMarginPlacement.FixedLeft:
							// Height excludes the top and bottom space already taken and is
							// clamped at zero. With a bounds height of 400 and a 20-pixel top
							// margin placed earlier, this margin is 380 tall and starts 20 below
							// the top.
							drawRegion = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
							left += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.FixedTop:
							drawRegion = new Rectangle(bounds.X + left, bounds.Y + top, Math.Max(0, bounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
							top += visualElement.DesiredSize.Height;
							break;
						case EditorViewMarginPlacement.FixedRight:
							// Measured back from the right edge: with bounds.Right 500, nothing
							// yet on the right and a width of 16, X is 484 and right becomes 16.
							drawRegion = new Rectangle(bounds.Right - right - visualElement.DesiredSize.Width, bounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, bounds.Height - top - bottom));
							right += visualElement.DesiredSize.Width;
							break;
						case EditorViewMarginPlacement.FixedBottom:
							drawRegion = new Rectangle(bounds.X + left, bounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, bounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
							bottom += visualElement.DesiredSize.Height;
							break;
					}
					// Placements other than the four fixed ones leave the region null, so
					// scrollable margins are skipped here and drawn by DrawScrollableMargins.
					if (drawRegion == null) continue;
					var cliprectangle = drawRegion.Value;
					// Rectangle is a value type, so intersecting this copy leaves drawRegion
					// untouched. The margin keeps its full bounds while drawing is clipped to the
					// view, and a region wholly outside the view gives an empty clip.
					cliprectangle.Intersect(bounds);
					// Bounds and clip are popped in the reverse of their push order, which
					// restores the context for the next margin.
					context.PushBounds(drawRegion.Value);
					context.PushClip(cliprectangle);
					iEditorViewMargin.Draw(context);
					context.PopClip();
					context.PopBounds();
				}
			}
		}
	}

	/// <summary>
	///     Draws the scrollable margins of an editor view, or the margins of a printer view.
	/// </summary>
	/// <param name="context">The associated drawing context.</param>
	/// <param name="zoomLevel">The current zoom level.</param>
	private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel)
	{
		IEditorView editorView = textView as IEditorView;
		IEditorViewMarginCollection editorViewMargins = editorView?.Margins;
		// Editor views use their margin collection and return without reaching the printer branch,
		// even when that collection is null.
		if (editorView != null)
		{
			if (editorViewMargins == null) return;
			var num = 0;
			var num2 = 0;
			var num3 = 0;
			var num4 = 0;
			Rectangle scrollableContentHostBounds = textView.ScrollableContentHostBounds;
			// Host bounds are integer-divided by the zoom level and offset by the context origin,
			// so zoomLevel must be nonzero. For example, X 150 at zoom 2 with context X 10 gives
			// 85.
			scrollableContentHostBounds = new Rectangle(context.Bounds.X + scrollableContentHostBounds.X / zoomLevel, context.Bounds.Y + scrollableContentHostBounds.Y / zoomLevel, scrollableContentHostBounds.Width / zoomLevel, scrollableContentHostBounds.Height / zoomLevel);
			// This uses the same last-to-first stacking as the fixed pass, with num, num2, num3
			// and num4 tracking the left, right, top and bottom space used inside the host area.
			for (var i = editorViewMargins.Count - 1; i >= 0; i--)
			{
				IEditorViewMargin iEditorViewMargin = editorViewMargins[i];
				if (iEditorViewMargin.Visibility != Visibility.Visible) continue;
				IUIElement visualElement = iEditorViewMargin.VisualElement;
				if (visualElement == null) continue;
				Rectangle? drawRegion = null;
				switch (iEditorViewMargin.Placement)
				{
					case EditorViewMarginPlacement.ScrollableBottom:
						drawRegion = new Rectangle(scrollableContentHostBounds.X + num, scrollableContentHostBounds.Bottom - num4 - visualElement.DesiredSize.Height, Math.Max(0, scrollableContentHostBounds.Width - num - num2), Math.Max(0, visualElement.DesiredSize.Height));
						num4 += visualElement.DesiredSize.Height;
						break;
					case EditorViewMarginPlacement.ScrollableLeft:
						drawRegion = new Rectangle(scrollableContentHostBounds.X + num, scrollableContentHostBounds.Y + num3, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - num3 - num4));
						num += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableRight:
						drawRegion = new Rectangle(scrollableContentHostBounds.Right - num2 - visualElement.DesiredSize.Width, scrollableContentHostBounds.Y + num3, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds.Height - num3 - num4));
						num2 += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableTop:
						drawRegion = new Rectangle(scrollableContentHostBounds.X + num, scrollableContentHostBounds.Y + num3, Math.Max(0, scrollableContentHostBounds.Width - num - num2), Math.Max(0, visualElement.DesiredSize.Height));
						num3 += visualElement.DesiredSize.Height;
						break;
				}
				// Fixed placements fall through the switch with no region and are left to
				// DrawFixedMargins.
				if (drawRegion == null) continue;
				var cliprectangle = drawRegion.Value;
				// Clipped to the scaled host area rather than to the whole context bounds.
				cliprectangle.Intersect(scrollableContentHostBounds);
				context.PushBounds(drawRegion.Value);
				context.PushClip(cliprectangle);
				iEditorViewMargin.Draw(context);
				context.PopClip();
				context.PopBounds();
			}
			return;
		}
		IPrinterView printerView = textView as IPrinterView;
		IPrinterViewMarginCollection printerViewMargins = printerView?.Margins;
		// A view that is neither an editor view nor a printer view with margins draws nothing
		// here.
		if (printerViewMargins == null) return;
		var num5 = 0;
		var num6 = 0;
		var num7 = 0;
		var num8 = 0;
		Rectangle scrollableContentHostBounds2 = textView.ScrollableContentHostBounds;
		scrollableContentHostBounds2 = new Rectangle(context.Bounds.X + scrollableContentHostBounds2.X / zoomLevel, context.Bounds.Y + scrollableContentHostBounds2.Y / zoomLevel, scrollableContentHostBounds2.Width / zoomLevel, scrollableContentHostBounds2.Height / zoomLevel);
		// Printer margins have no visibility check; only a missing visual element skips one. num5
		// to num8 track the left, top, right and bottom space used.
		for (var j = printerViewMargins.Count - 1; j >= 0; j--)
		{
			IPrinterViewMargin iPrinterViewMargin = printerViewMargins[j];
			IUIElement visualElement2 = iPrinterViewMargin.VisualElement;
			if (visualElement2 == null) continue;
			Rectangle? drawRegion2 = null;
			switch (iPrinterViewMargin.Placement)
			{
				case PrinterViewMarginPlacement.Bottom:
					drawRegion2 = new Rectangle(scrollableContentHostBounds2.X + num5, scrollableContentHostBounds2.Bottom - num8 - visualElement2.DesiredSize.Height, Math.Max(0, scrollableContentHostBounds2.Width - num5 - num7), Math.Max(0, visualElement2.DesiredSize.Height));
					num8 += visualElement2.DesiredSize.Height;
					break;
				case PrinterViewMarginPlacement.Left:
					drawRegion2 = new Rectangle(scrollableContentHostBounds2.X + num5, scrollableContentHostBounds2.Y + num6, Math.Max(0, visualElement2.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds2.Height - num6 - num8));
					num5 += visualElement2.DesiredSize.Width;
					break;
				case PrinterViewMarginPlacement.Right:
					drawRegion2 = new Rectangle(scrollableContentHostBounds2.Right - num7 - visualElement2.DesiredSize.Width, scrollableContentHostBounds2.Y + num6, Math.Max(0, visualElement2.DesiredSize.Width), Math.Max(0, scrollableContentHostBounds2.Height - num6 - num8));
					num7 += visualElement2.DesiredSize.Width;
					break;
				case PrinterViewMarginPlacement.Top:
					drawRegion2 = new Rectangle(scrollableContentHostBounds2.X + num5, scrollableContentHostBounds2.Y + num6, Math.Max(0, scrollableContentHostBounds2.Width - num5 - num7), Math.Max(0, visualElement2.DesiredSize.Height));
					num6 += visualElement2.DesiredSize.Height;
					break;
			}
			if (drawRegion2 == null) continue;
			var cliprectangle2 = drawRegion2.Value;
			cliprectangle2.Intersect(scrollableContentHostBounds2);
			context.PushBounds(drawRegion2.Value);
			context.PushClip(cliprectangle2);
			iPrinterViewMargin.Draw(context);
			context.PopClip();
			context.PopBounds();
		}
	}

	/// <summary>
	///     Draws the layers of the text area.
	/// </summary>
	/// <param name="context">The associated drawing context.</param>
	private void DrawTextArea(TextViewDrawContext context)
	{
		var layers = textView.hmv();
		// A null layer source means nothing is drawn. Otherwise each layer from avG is drawn in
		// enumeration order, so later layers paint over earlier ones.
		if (layers == null) return;
		foreach (var layer in layers.avG())
			layer.Draw(context);
	}

	/// <summary>
	/// Renders the TextView on the specified surface.
	/// </summary>
	/// <param name="context">The rendering context.</param>
	internal void ADG(CanvasDrawEventArgs context)
	{
		// A null argument skips the whole render, including the OnRendered call at the end.
		if (context == null) return;
		textView.RmP().TTT();
		// The cast throws InvalidCastException if the event carries a different context type.
		TextViewDrawContext textViewDrawContext = (TextViewDrawContext)context.Context;
		Rectangle textAreaViewportBounds = textView.TextAreaViewportBounds;
		Size textAreaSize = textView.TextAreaSize;
		int zoomLevel = textView.ZoomLevel;
		_ = textView.VisibleViewLines;
		Rectangle bounds = textViewDrawContext.Bounds;
		// The text-area origin is the viewport position minus qmh's left/top, divided by the zoom
		// level, plus the context origin. With viewport X 60, qmh().Left 10, zoom 1 and bounds X
		// 0, it lands at X 50. Width and height come from TextAreaSize unchanged.
		textViewDrawContext.TextAreaBounds = new Rectangle(bounds.X + (textAreaViewportBounds.X - textView.qmh().Left) / zoomLevel, bounds.Y + (textAreaViewportBounds.Y - textView.qmh().Top) / zoomLevel, textAreaSize.Width, textAreaSize.Height);
		textViewDrawContext.IsNativeRendering = true;
		// Order matters: the background comes first, then fixed margins, scrollable margins and
		// the text area, each painting over what came before.
		textViewDrawContext.FillRectangle(textViewDrawContext.Bounds, textViewDrawContext.PlainTextBackground);
		DrawFixedMargins(textViewDrawContext);
		DrawScrollableMargins(textViewDrawContext, zoomLevel);
		textViewDrawContext.PushBounds(textViewDrawContext.TextAreaBounds);
		// Unlike the margins, the text-area clip also intersects the context's current clip, so
		// layers never draw outside either one.
		textViewDrawContext.PushClip(Rectangle.Intersect(textViewDrawContext.ClipBounds, textViewDrawContext.TextAreaBounds));
		DrawTextArea(textViewDrawContext);
		textViewDrawContext.PopClip();
		textViewDrawContext.PopBounds();
		// Native rendering is flagged only from the background fill up to this line, and
		// OnRendered is called once drawing has finished.
		textViewDrawContext.IsNativeRendering = false;
		textView.OnRendered();
	}
}
