/*
 * Paints a TextView onto a TextViewDrawContext in layers. Render places the text area from the
 * viewport, border offset and zoom, fills the background, then draws fixed margins, scrollable or
 * printer margins, and last the renderer collection clipped to the text area. Each margin draw
 * sits inside a matched PushBounds/PushClip and PopClip/PopBounds pair, so the context's stacks
 * are back where they started when Render calls OnRendered.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Drawing;

internal class TextViewRenderer
{
	private TextView view;

	public TextViewRenderer(TextView textView)
	{
		view = textView;
	}

	/// <summary>
	/// Walks margins from last to first, so later entries sit at the outer edges and take the
	/// corners. Running offsets grow inward per side, and side margins lose the height already used
	/// by top and bottom ones. With bounds (0,0,200,100), a FixedTop of height 20 met first gets
	/// (0,0,200,20); a FixedLeft of width 30 met next gets (0,20,30,80).
	/// </summary>
	private void DrawFixedMargins(TextViewDrawContext context)
	{
		if (view is not IEditorView editorView
		    || editorView.Margins is not { } margins)
			return;

		var num = 0;
		var num2 = 0;
		var num3 = 0;
		var num4 = 0;
		for (var i = margins.Count - 1; i >= 0; i--)
		{
			var textViewMargin = margins[i];
			if (textViewMargin.Visibility == Visibility.Visible)
			{
				var visualElement = textViewMargin.VisualElement;
				if (visualElement == null)
					continue;
				// Stays null for any non-fixed placement, so scrollable margins are skipped here.
				Rectangle? rectangle = null;
				switch (textViewMargin.Placement)
				{
					case EditorViewMarginPlacement.FixedLeft:
						// Math.Max keeps sizes at zero or above once earlier margins use up the
						// bounds.
						rectangle = new Rectangle(context.Bounds.X + num, context.Bounds.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, context.Bounds.Height - num2 - num4));
						num += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.FixedTop:
						rectangle = new Rectangle(context.Bounds.X + num, context.Bounds.Y + num2, Math.Max(0, context.Bounds.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height));
						num2 += visualElement.DesiredSize.Height;
						break;
					case EditorViewMarginPlacement.FixedRight:
						rectangle = new Rectangle(context.Bounds.Right - num3 - visualElement.DesiredSize.Width, context.Bounds.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, context.Bounds.Height - num2 - num4));
						num3 += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.FixedBottom:
						rectangle = new Rectangle(context.Bounds.X + num, context.Bounds.Bottom - num4 - visualElement.DesiredSize.Height, Math.Max(0, context.Bounds.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height));
						num4 += visualElement.DesiredSize.Height;
						break;
				}

				if (!rectangle.HasValue)
					continue;
				var rectangleValue = rectangle.Value;
				var rectangle2 = rectangleValue;
				// The margin keeps its full rectangle as bounds, so its coordinates don't shift,
				// while the clip trims it to the canvas.
				rectangle2.Intersect(context.Bounds);
				context.PushBounds(rectangleValue);
				context.PushClip(rectangle2);
				textViewMargin.Draw(context);
				context.PopClip();
				context.PopBounds();
			}
		}
	}

	/// <summary>
	/// Uses the same stacking inside the scrollable content host area scaled by zoomLevel. Editor
	/// views use the Scrollable placements and skip hidden margins; printer views use
	/// Left/Top/Right/Bottom and have no visibility test.
	/// </summary>
	private void DrawScrollableMargins(TextViewDrawContext context, int zoomLevel)
	{
		if (view is IEditorView editorView)
		{
			if (editorView.Margins is not { } editorMargins)
				return;

			var left = 0;
			var top = 0;
			var right = 0;
			var bottom = 0;
			var contentBounds = view.ScrollableContentHostBounds;
			var bounds = context.Bounds;
			// Integer division by zoomLevel, which must not be zero: host bounds (60,0,400,300) at
			// zoom 2 in a context at (10,10) become (40,10,200,150).
			contentBounds = new Rectangle(bounds.X + contentBounds.X / zoomLevel, bounds.Y + contentBounds.Y / zoomLevel, contentBounds.Width / zoomLevel, contentBounds.Height / zoomLevel);
			for (var i = editorMargins.Count - 1; i >= 0; i--)
			{
				var editorViewMargin = editorMargins[i];
				if (editorViewMargin.Visibility != Visibility.Visible)
					continue;
				var visualElement = editorViewMargin.VisualElement;
				if (visualElement == null)
					continue;

				Rectangle? rectangle = null;
				switch (editorViewMargin.Placement)
				{
					case EditorViewMarginPlacement.ScrollableLeft:
						rectangle = new Rectangle(contentBounds.X + left, contentBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, contentBounds.Height - top - bottom));
						left += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableTop:
						rectangle = new Rectangle(contentBounds.X + left, contentBounds.Y + top, Math.Max(0, contentBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
						top += visualElement.DesiredSize.Height;
						break;
					case EditorViewMarginPlacement.ScrollableRight:
						rectangle = new Rectangle(contentBounds.Right - right - visualElement.DesiredSize.Width, contentBounds.Y + top, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, contentBounds.Height - top - bottom));
						right += visualElement.DesiredSize.Width;
						break;
					case EditorViewMarginPlacement.ScrollableBottom:
						rectangle = new Rectangle(contentBounds.X + left, contentBounds.Bottom - bottom - visualElement.DesiredSize.Height, Math.Max(0, contentBounds.Width - left - right), Math.Max(0, visualElement.DesiredSize.Height));
						bottom += visualElement.DesiredSize.Height;
						break;
				}

				if (!rectangle.HasValue)
					continue;
				var clip = rectangle.Value;
				// Clipped to the scaled content area, so nothing a scrollable margin draws falls
				// outside it.
				clip.Intersect(contentBounds);
				context.PushBounds(rectangle.Value);
				context.PushClip(clip);
				editorViewMargin.Draw(context);
				context.PopClip();
				context.PopBounds();
			}
			// Views that are not IEditorView are the only ones to reach the printer branch below.
			return;
		}

		if (view is not IPrinterView printerView
		    || printerView.Margins is not { } printerMargins)
			return;

		var num = 0;
		var num2 = 0;
		var num3 = 0;
		var num4 = 0;
		var pageBounds = view.ScrollableContentHostBounds;
		var outerBounds = context.Bounds;
		pageBounds = new Rectangle(outerBounds.X + pageBounds.X / zoomLevel, outerBounds.Y + pageBounds.Y / zoomLevel, pageBounds.Width / zoomLevel, pageBounds.Height / zoomLevel);
		for (var i = printerMargins.Count - 1; i >= 0; i--)
		{
			var printerViewMargin = printerMargins[i];
			var visualElement = printerViewMargin.VisualElement;
			if (visualElement == null)
				continue;

			Rectangle? rectangle = null;
			switch (printerViewMargin.Placement)
			{
				case PrinterViewMarginPlacement.Left:
					rectangle = new Rectangle(pageBounds.X + num, pageBounds.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, pageBounds.Height - num2 - num4));
					num += visualElement.DesiredSize.Width;
					break;
				case PrinterViewMarginPlacement.Top:
					rectangle = new Rectangle(pageBounds.X + num, pageBounds.Y + num2, Math.Max(0, pageBounds.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height));
					num2 += visualElement.DesiredSize.Height;
					break;
				case PrinterViewMarginPlacement.Right:
					rectangle = new Rectangle(pageBounds.Right - num3 - visualElement.DesiredSize.Width, pageBounds.Y + num2, Math.Max(0, visualElement.DesiredSize.Width), Math.Max(0, pageBounds.Height - num2 - num4));
					num3 += visualElement.DesiredSize.Width;
					break;
				case PrinterViewMarginPlacement.Bottom:
					rectangle = new Rectangle(pageBounds.X + num, pageBounds.Bottom - num4 - visualElement.DesiredSize.Height, Math.Max(0, pageBounds.Width - num - num3), Math.Max(0, visualElement.DesiredSize.Height));
					num4 += visualElement.DesiredSize.Height;
					break;
			}

			if (!rectangle.HasValue)
				continue;
			var rectangleValue = rectangle.Value;
			rectangleValue.Intersect(pageBounds);
			context.PushBounds(rectangle.Value);
			context.PushClip(rectangleValue);
			printerViewMargin.Draw(context);
			context.PopClip();
			context.PopBounds();
		}
	}

	/// <summary>
	/// Draws each item of view.IOj().KOF() in enumeration order; nothing is drawn when IOj()
	/// returns null.
	/// </summary>
	private void DrawRenderers(TextViewDrawContext context)
	{
		if (view.IOj() is not { } editorViewRendererCollection)
			return;

		var enumerator = editorViewRendererCollection.KOF().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Draw(context);
			}
		}
		finally
		{
			// Disposes the enumerator even when a Draw call throws.
			enumerator?.Dispose();
		}
	}

	/// <summary>
	/// e.Context must be a TextViewDrawContext, like the one
	/// TextViewCanvasControl.CreateDrawContext builds; another type makes the cast throw.
	/// </summary>
	internal void Render(CanvasDrawEventArgs e)
	{
		if (e == null)
			return;

		// Runs before any of the view's bounds are read.
		view.pOe().Nkr();
		var context = (TextViewDrawContext)e.Context;
		var viewportBounds = view.TextAreaViewportBounds;
		var textAreaSize = view.TextAreaSize;
		var zoomLevel = view.ZoomLevel;
		_ = view.VisibleViewLines;
		var b = context.Bounds;
		// Viewport offset less JOU().Left, scaled by zoom, plus the context origin: context X 10,
		// viewport X 40, Left 4, zoom 2 gives 10 + 36 / 2 = 28. Y follows the same rule with Top.
		var x = b.X + (viewportBounds.X - view.JOU().Left) / zoomLevel;
		b = context.Bounds;
		var y = b.Y + (viewportBounds.Y - view.JOU().Top) / zoomLevel;
		// Position is zoom-scaled but the size is TextAreaSize unchanged.
		context.TextAreaBounds = new Rectangle(x, y, textAreaSize.Width, textAreaSize.Height);
		context.IsNativeRendering = true;
		// Filled first so margins and renderers paint over it.
		context.FillRectangle(context.Bounds, context.PlainTextBackground);
		DrawFixedMargins(context);
		DrawScrollableMargins(context, zoomLevel);
		context.PushBounds(context.TextAreaBounds);
		// Renderers can paint only where the text area and the current clip overlap.
		context.PushClip(Rectangle.Intersect(context.ClipBounds, context.TextAreaBounds));
		DrawRenderers(context);
		context.PopClip();
		context.PopBounds();
		context.IsNativeRendering = false;
		view.OnRendered();
	}
}
